/*
 * Pulses this object's emission colour while the shared static clear flag is set, except in the
 * four tutorial scenes; in Main4 and Quick4, Start first swaps in material4.
 */
using UnityEngine;
using UnityEngine.UI;

public class GlowMaterial : MonoBehaviour
{
	public Color color;
	public static bool clear = false;
	private float emission;
	private float start = 0.125f;
	private float speed = 0.25f;
	private float difference = 0.25f;
	public Material material4;


	void Start ()
	{
		clear = false;

		if (Application.loadedLevelName == "Main4" || Application.loadedLevelName == "Quick4") {
			GetComponent<Renderer> ().material = material4; 
		}
	}

	void Update ()
	{
		if (clear == true && Application.loadedLevelName != "Tutorial" && Application.loadedLevelName != "Tutorial1"
		    && Application.loadedLevelName != "Tutorial2" && Application.loadedLevelName != "Tutorial3") {
			Renderer renderer = GetComponent<Renderer> ();
			// PingPong climbs from 0 to 0.25 over one second and back, so emission cycles between
			// 0.125 and 0.375 every two seconds.
			emission = start + Mathf.PingPong (Time.time * speed, difference);
			Color baseColor = color;
			Color finalColor = baseColor * Mathf.LinearToGammaSpace (emission);
			renderer.material.SetColor ("_EmissionColor", finalColor);
		}

	}
}
