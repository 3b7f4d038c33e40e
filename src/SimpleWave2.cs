/*
 * Swings the object about its x axis along a sine of real time, amplitude degrees either side.
 */
using UnityEngine;
 
public class SimpleWave2 : MonoBehaviour {
    public float speed = 1f;
    public float amplitude = 2f;
 
    void Update () {
        transform.rotation = Quaternion.Euler(Mathf.Sin(Time.realtimeSinceStartup * speed) * amplitude, 0,0);
    }
 
}
