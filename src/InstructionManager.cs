/*
 * Shows and hides tutorial instruction panels as TutorialManager's Scene and Step advance, and
 * suppresses both faders while the hero moves. Awake looks up each panel by name and hides it, so
 * that Update can toggle it later. Each frame, Update compares the current scene and step, showing
 * a panel at one step and hiding it at a later one. The static step flags let other code reveal a
 * panel apart from the step count.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class InstructionManager : MonoBehaviour
{
	public GameObject Step1;
	public GameObject Step2c;
	public GameObject Step4;
	public GameObject Step8;
	public GameObject Step10;
	public GameObject Step13;
	public GameObject Step15;
	public GameObject Step16;
	public static bool step2c;
	public static bool step5b;
	public static bool step5c;
	public static bool step11b;
	public static bool step14b;
	private float fadeTimer = 0.25f;
	public static bool step2b = false;

	public void Awake ()
	{
		Step1 = GameObject.Find ("Step1");
		Step1.SetActive (false);
		Step2c = GameObject.Find ("Step2c");
		Step2c.SetActive (false);
		Step4 = GameObject.Find ("Step4");
		Step4.SetActive (false);
		Step8 = GameObject.Find ("Step8");
		Step8.SetActive (false);
		Step10 = GameObject.Find ("Step10");
		Step10.SetActive (false);
		Step13 = GameObject.Find ("Step13");
		Step13.SetActive (false);
		Step15 = GameObject.Find ("Step15");
		Step15.SetActive (false);
		Step16 = GameObject.Find ("Step16");
		Step16.SetActive (false);
	}

	void Start ()
	{
		// These flags are static and would otherwise keep their values from an earlier scene load.
		step2c = false;
		step11b = false;
	}

	void Update ()
	{

		// When Step1 is null, all toggling below is skipped, including the fader suppression.
		if (Step1 != null) 
		{
			if (TutorialManager.Instance.Scene.Equals (1) && TutorialManager.Instance.Step == 1) 
			{
				Step1.SetActive (true);
			}
			if (TutorialManager.Instance.Scene.Equals (1) && TutorialManager.Instance.Step == 2) 
			{
				Step1.SetActive (false);
			}

			// Step2c is shown by the static flag rather than by a step number, and is hidden again
			// once Step reaches 3 or 4.
			if (TutorialManager.Instance.Scene.Equals (1) && step2c == true) 
			{
				Step2c.SetActive (true);
			}
			if (TutorialManager.Instance.Scene.Equals (1) && TutorialManager.Instance.Step == 3) 
			{
				Step2c.SetActive (false);
			}
			if (TutorialManager.Instance.Scene.Equals (1) && TutorialManager.Instance.Step == 4) 
			{
				Step2c.SetActive (false);
			}
			if (TutorialManager.Instance.Scene.Equals (2) && TutorialManager.Instance.Step == 4) 
			{
				Step4.SetActive (true);
			}
			if (TutorialManager.Instance.Scene.Equals (2) && TutorialManager.Instance.Step == 5) 
			{
				Step4.SetActive (false);
			}
			if (TutorialManager.Instance.Scene.Equals (3) && TutorialManager.Instance.Step == 8) 
			{
				Step8.SetActive (true);
			}
			if (TutorialManager.Instance.Scene.Equals (3) && TutorialManager.Instance.Step == 9) 
			{
				Step8.SetActive (false);
			}
			if (TutorialManager.Instance.Scene.Equals (3) && TutorialManager.Instance.Step == 10) 
			{
				Step10.SetActive (true);
			}
			if (TutorialManager.Instance.Scene.Equals (3) && TutorialManager.Instance.Step == 11) 
			{
				Step10.SetActive (false);
			}
			if (TutorialManager.Instance.Scene.Equals (3) && step11b == true) 
			{
			}
			if (TutorialManager.Instance.Scene.Equals (3) && TutorialManager.Instance.Step == 12) 
			{
			}
			if (TutorialManager.Instance.Scene.Equals (4) && TutorialManager.Instance.Step == 13) 
			{
				Step13.SetActive (true);
			}
			if (TutorialManager.Instance.Scene.Equals (4) && TutorialManager.Instance.Step == 14) 
			{
				Step13.SetActive (false);
			}
			if (TutorialManager.Instance.Scene.Equals (4) && TutorialManager.Instance.Step == 15) 
			{
				Step15.SetActive (true);
			}
			if (TutorialManager.Instance.Scene.Equals (4) && TutorialManager.Instance.Step == 16) 
			{
				// At step 16 the panels swap in a single frame: Step15 hides as Step16 appears.
				Step15.SetActive (false);
				Step16.SetActive (true);
			}
			if (TutorialManager.Instance.Scene.Equals (4) && TutorialManager.Instance.Step == 17) 
			{
				Step16.SetActive (false);
			}
			// While the hero moves, both faders hide their images. Once it stops, Waiter clears
			// the flags 0.01 s later, and a new Waiter starts on every frame the hero stays still.
			if (CellGrid.Instance.Hero.isMoving) 
			{
				ImageFader.disable = true;
				Fader.disable = true;
			}
			else
			{
				StartCoroutine (Waiter ());
			}
		}
	}

	private IEnumerator Waiter()
	{
		yield return new WaitForSeconds (0.01f);
		ImageFader.disable = false;
		Fader.disable = false;
	}

}
