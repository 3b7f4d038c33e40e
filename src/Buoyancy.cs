/*
 * Rocks the object each frame with a sine of real time, which ignores time scale.
 */
using UnityEngine;

public class Buoyancy : MonoBehaviour {

	public float speed = 2.0f;
    public float amplitude = 2.0f;

    void Update()
    {
        transform.rotation = Quaternion.Euler( Mathf.Sin( Time.realtimeSinceStartup * speed) * amplitude, -3 + Mathf.Sin(Time.realtimeSinceStartup * speed) * amplitude,80);
    }

}
