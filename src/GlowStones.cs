/*
 * Pulses this object's emission colour every frame. Emission runs from 0.5 to 1.0 and back every
 * quarter second, and is converted to gamma space before it scales color.
 */
using UnityEngine;

public class GlowStones : MonoBehaviour
{
	public Color color;
	public static bool clear = false;
	private float emission;
	private float start = 0.5f;
	private float speed = 4.0f;
	private float difference = 0.5f;

	void Update ()
	{
		Renderer renderer = GetComponent<Renderer> ();
		emission = start + Mathf.PingPong (Time.time * speed, difference);
		Color baseColor = color;
		Color finalColor = baseColor * Mathf.LinearToGammaSpace (emission);
		renderer.material.SetColor ("_EmissionColor", finalColor);
	}
}
