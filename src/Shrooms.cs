/*
 * After a random delay of up to two seconds, rocks the object back and forth between its start
 * rotation and one tilted by half of variation on x and z. Each leg lasts duration seconds.
 */
using UnityEngine;
using System.Collections;
public class Shrooms : MonoBehaviour {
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
	// Only x and z move, each lowered by variation/2. For example, variation 1 tilts the object by
	// 0.5 degrees.
	endRot = new Vector3(transform.eulerAngles.x - (variation / 2), transform.eulerAngles.y, transform.eulerAngles.z - (variation / 2));
 	
	StartCoroutine(Waiter());
	}
	IEnumerator Waiter()
	{
	// The int overload of Random.Range excludes the upper bound, so the delay is 0 to 1999 ms.
	int waitTime = UnityEngine.Random.Range(0,2000);
	//Wait for x sec
	yield return new WaitForSeconds(waitTime/1000f);
 
	startWave = true;
	}
	// Update is called once per frame
	void Update () {
		if(startWave){
		    timer += Time.deltaTime;
		        // At the end of each leg, armstate flips between 0 and 1 and the timer restarts,
		        // which reverses the direction.
		        if( timer > duration )
		        {
		            armstate++;
		            armstate %= 2;
		            timer = 0;
		        }
 
		        if( armstate == 0 )
		        {
		            // The blend fraction timer/duration runs from 0 to 1 across each leg.
		            transform.eulerAngles = Vector3.Lerp( startRot, endRot, timer / duration  );
		        }
		        if( armstate == 1 )
		        {
		            transform.eulerAngles = Vector3.Lerp( endRot, startRot, timer / duration );
		        }
		}
	}
}
