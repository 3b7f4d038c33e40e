/*
 * Spawns the Impact prefab at ImpactPos and destroys the other object whenever an object tagged
 * "Bullet" enters, stays in or leaves this trigger. All three trigger callbacks run the same two
 * steps.
 */
using UnityEngine;

public class BarrelImpact : MonoBehaviour {
	public GameObject Impact;
	public Transform ImpactPos;

	void OnTriggerExit(Collider collisionInfo){
		if(collisionInfo.gameObject.tag == "Bullet"){
			Instantiate(Impact, ImpactPos.position, Quaternion.identity);
			Destroy(collisionInfo.gameObject);
		}
	}
	void OnTriggerStay(Collider collisionInfo){
		if(collisionInfo.gameObject.tag == "Bullet"){
			Instantiate(Impact, ImpactPos.position, Quaternion.identity);
			Destroy(collisionInfo.gameObject);
		}
	}
	void OnTriggerEnter(Collider collisionInfo){
		if(collisionInfo.gameObject.tag == "Bullet"){
			Instantiate(Impact, ImpactPos.position, Quaternion.identity);
			Destroy(collisionInfo.gameObject);
		}
	}

}
