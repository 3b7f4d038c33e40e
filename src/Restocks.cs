/*
 * Shows the stored restock count; other code sets updateRestock, and the next Update redraws the
 * label and clears the flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class Restocks : MonoBehaviour {
	public static bool updateRestock = false;
	public Text restocksLeft;

	void Start()
	{
		RestocksLeft();
	}
	void RestocksLeft()
	{
		restocksLeft.text = PlayerPrefs.GetInt("Restocks").ToString() + "<size=30>x</size>";
	}
	void Update()
	{
		if(updateRestock == true)
		{
			RestocksLeft();
			updateRestock = false;
		}
	}
}
