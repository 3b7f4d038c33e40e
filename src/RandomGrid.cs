/*
 * At start, tilts this transform by up to one degree per axis.
 */
using UnityEngine;

public class RandomGrid : MonoBehaviour {

	void Start () { 
		transform.Rotate(Random.Range(-1f,1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f));
	}
}
