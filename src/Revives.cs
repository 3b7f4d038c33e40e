/*
 * Shows the stored revive count; setting updateRevive makes the next Update redraw the label once,
 * then clear the flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class Revives : MonoBehaviour {
	public static bool updateRevive = false;
	public Text revivesLeft;

	void Start()
	{
		RevivesLeft();
	}
	void RevivesLeft()
	{
		revivesLeft.text = PlayerPrefs.GetInt("Revives").ToString() + "<size=35>x</size>";
	}
	void Update()
	{
		if(updateRevive == true)
		{
			RevivesLeft();
			updateRevive = false;
		}
	}
}
