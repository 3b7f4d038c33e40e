/*
 * Swings the object about its y axis along a sine of real time, amplitude degrees either side.
 */
using UnityEngine;
 
public class SimpleWave : MonoBehaviour {
    public float speed = 1f;
    public float amplitude = 2f;
 
    void Update () {
        transform.rotation = Quaternion.Euler(0, Mathf.Sin(Time.realtimeSinceStartup * speed) * amplitude, 0);
    }
 
}
