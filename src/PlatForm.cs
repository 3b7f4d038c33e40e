/*
 * Destroys the other GameObject on any collision event with this one: on contact start, while
 * touching, and on separation.
 */
using UnityEngine;

public class PlatForm : MonoBehaviour
{
	void OnCollisionExit(Collision collisionInfo)
    {
        Destroy(collisionInfo.gameObject);
    }	

    void OnCollisionStay(Collision collisionInfo)
    {
        Destroy(collisionInfo.gameObject);
    }

    void OnCollisionEnter(Collision collisionInfo)
    {
        Destroy(collisionInfo.gameObject);
    }
}
