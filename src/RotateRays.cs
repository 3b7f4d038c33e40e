/*
 * Starts at a random 0–359° z angle, then spins about z at a speed re-picked each frame between 22
 * and 49 degrees per second.
 */
using UnityEngine;

public class RotateRays : MonoBehaviour
{
	void Start ()
	{
        transform.Rotate(0, 0, Random.Range(0, 360));
    }
	
	void Update () {
        transform.Rotate(0, 0, Time.deltaTime * Random.Range(22,50));
	}
}
