using UnityEngine;
using System.Collections;
using System.Collections.Generic;
 
/// <summary>
/// After a random delay of up to two seconds, rocks the object about its y axis between its start
/// rotation and one turned by half of variation. The timer runs at two thirds of real speed, so
/// each leg takes 1.5 × duration seconds.
/// </summary>
public class Wiggle : MonoBehaviour {
	public float variation = 1.0f;
	public float duration = 1.0f;
	private Vector3 startRot;
	private Vector3 endRot;
	private int armstate = 0;
	private float timer = 0;
	private bool waiting = false;
	private bool startWave = false;
	// Use this for initialization
	void Start () {
	startRot = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, transform.eulerAngles.z);
	// Only y changes, lowered by variation/2. For example, variation 1 gives a 0.5-degree swing.
	endRot = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y - (variation / 2), transform.eulerAngles.z);
 	
	StartCoroutine(Waiter());
	}
	IEnumerator Waiter()
	{
	// The delay is 0 to 1999 ms, because the int Range excludes its upper bound.
	int waitTime = UnityEngine.Random.Range(0,2000);
	//Wait for x sec
	yield return new WaitForSeconds(waitTime/1000f);
 
	startWave = true;
	}
	// Update is called once per frame
	void Update () {
		if(startWave){
		    // With duration 1, the timer reaches 1 after 1.5 s, so one full back-and-forth takes 3
		    // s.
		    timer += Time.deltaTime/1.5f;
		        if( timer > duration )
		        {
		            armstate++;
		            // armstate alternates between 0 and 1, choosing the forward or the return
		            // blend.
		            armstate %= 2;
		            timer = 0;
		        }
 
		        if( armstate == 0 )
		        {
		            transform.eulerAngles = Vector3.Lerp( startRot, endRot, timer / duration  );
		        }
		        if( armstate == 1 )
		        {
		            transform.eulerAngles = Vector3.Lerp( endRot, startRot, timer / duration );
		        }
		}
	}
}
