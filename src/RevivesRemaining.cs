/*
 * Shows stored revives as "N LEFT"; its own updateRevive flag, separate from the one in Revives,
 * triggers one redraw on the next Update.
 */
using UnityEngine;
using UnityEngine.UI;

public class RevivesRemaining : MonoBehaviour {
	public static bool updateRevive = false;
	public Text revivesLeft;

	void Start()
	{
		Left();
	}
	void Left()
	{
		revivesLeft.text = PlayerPrefs.GetInt("Revives").ToString() + " LEFT";
	}
	void Update()
	{
		if(updateRevive == true)
		{
			Left();
			updateRevive = false;
		}
	}
}
