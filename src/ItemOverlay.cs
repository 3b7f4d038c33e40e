/*
 * Darkens or lightens an item overlay when other code sets the static darkenOverlay or
 * lightenOverlay flags. Update handles each flag once and then resets it. If both are set in the
 * same frame, lighten runs first, so the overlay ends up darkened.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms.GameCenter;

public class ItemOverlay : MonoBehaviour
{
	public GameObject Overlay;
	public GameObject Overlay2;
	public GameObject FreeOverlay;
	public static bool darkenOverlay;
	public static bool lightenOverlay = false;

	public void CallDarken ()
	{
		Darken ();
	}

	void Update ()
	{
		if (lightenOverlay) 
		{
			CallLighten ();
			lightenOverlay = false;
		}
		if (darkenOverlay) 
		{
			CallDarken ();
			darkenOverlay = false;
		}
	}


	void Darken ()
	{
		#region overlay
		OverlayParticles.ShowContinuousParticles ();
		ExampleCanvasController.particlesPlaying = true;
		DisableParticles.Particles = true;
		// PlayerPrefs choose the panel. FreeRestocks at 0 or unset shows FreeOverlay. With
		// FreeRestocks at 1, PurchasedGame at 1 shows Overlay2, and otherwise Overlay is shown.
		if (PlayerPrefs.GetInt ("FreeRestocks") == 0 || !PlayerPrefs.HasKey("FreeRestocks")) 
		{
			FreeOverlay.SetActive (true);
		}
		if (PlayerPrefs.GetInt ("PurchasedGame") == 1 && PlayerPrefs.GetInt ("FreeRestocks") == 1) 
		{
			Overlay2.SetActive (true);
		}
		if (PlayerPrefs.GetInt ("PurchasedGame") == 0 || !PlayerPrefs.HasKey("PurchasedGame")) 
		{
			if (PlayerPrefs.GetInt ("FreeRestocks") == 1) 
			{
				Overlay.SetActive (true);
			}
		}
		#endregion
	}

	public void CallLighten ()
	{
		Lighten ();
	}

	void Lighten ()
	{
		StartCoroutine(AudioManager.PlaySound(CellGrid.Instance.Hero.Audio, AudioManager.Instance.Button, 0.0f));
		#region overlay
		OverlayParticles.StopContinuousParticles ();
		ExampleCanvasController.particlesPlaying = false;
		DisableParticles.Particles = false;
		// All three panels are hidden, whichever one Darken showed.
		Overlay.SetActive (false);
		Overlay2.SetActive (false);
		FreeOverlay.SetActive (false);
		#endregion
	}

}
