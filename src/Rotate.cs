/*
 * Spins the object about z, setting its angle each frame to elapsed time times rotateSpeed.
 */
using UnityEngine;

public class Rotate : MonoBehaviour {

    public int rotateSpeed = 0;

	void Update () {
        transform.eulerAngles = new Vector3(0, 0, Time.time * rotateSpeed);
	}
}
