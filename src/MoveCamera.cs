using System.Collections;
using UnityEngine;

public class MoveCamera : MonoBehaviour
{
	private void Start()
	{
		transform.localPosition = new Vector3(-42.66f, -21.19f, -1.5f);
		StartCoroutine(moveDown());
	}

	private void Update()
	{
	}

	private IEnumerator moveDown()
	{
		// Holds the start view for 1 s before gliding in.
		yield return new WaitForSeconds(1f);
		float speed = 0.01f;
		float time = 0f;
		Vector3 destination = new Vector3(-42.66f, -21.19f, -0.325f);
		// Runs until the camera is at its destination. The Slerp factor speed * time grows every
		// frame, e.g. 0.01 after 1 s, so the glide speeds up.
		while (transform.localPosition != destination)
		{
			transform.localPosition = Vector3.Slerp(transform.localPosition, destination, speed * time);
			yield return null;
			time += Time.deltaTime;
		}
		yield return null;
	}
}
