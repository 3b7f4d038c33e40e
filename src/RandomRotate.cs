/*
 * At start, rotates this transform about x by a random −5 to 5 degrees.
 */
using UnityEngine;

public class RandomRotate : MonoBehaviour {

    void Start()
    { 
        transform.Rotate(Random.Range(-5f, 5f),0f, 0f);
    }
}
