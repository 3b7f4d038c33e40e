/*
 * Every three seconds, swells the transform's scale along a sine half-wave and returns it to its
 * start scale. This repeats forever.
 */
using System.Collections;
using UnityEngine;

public class Pulsater : MonoBehaviour {
    Vector3 start;
	public float speed = 2.5f;
    void Start()
    {
        start = gameObject.transform.localScale;
        StartCoroutine(Pulsate());
    }

    public IEnumerator Pulsate()
    {
		for(;;){
        yield return new WaitForSeconds(3f);
        float time = 0;
        while(time <= 1f / speed)
        {
        	// The added amount is a third of the current scale, not the start scale. With speed
        	// 2.5 each swell lasts 0.4 s and peaks at 0.2 s.
        	gameObject.transform.localScale = new Vector3(Mathf.Sin(time * Mathf.PI * speed) * gameObject.transform.localScale.x / 3.0f + start.x,
                                                          Mathf.Sin(time * Mathf.PI * speed) * gameObject.transform.localScale.y / 3.0f + start.y,
                                                          Mathf.Sin(time * Mathf.PI * speed) * gameObject.transform.localScale.z / 3.0f + start.z); 
            time += Time.deltaTime; 
            yield return null;
        }
        // Snaps back to the start scale, since the last frame's sine value is rarely exactly zero.
        gameObject.transform.localScale = start;
		}
    }
}
