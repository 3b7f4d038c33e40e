/*
 * Destroys this object on any enter, stay or exit trigger contact with something not tagged
 * "Bullet", so bullets never remove each other.
 */
using UnityEngine;

public class Bullet : MonoBehaviour {

	void OnTriggerEnter(Collider collisionInfo){
		if(collisionInfo.gameObject.tag != "Bullet"){
			Destroy(gameObject);
		}
	}
	void OnTriggerStay(Collider collisionInfo){
		if(collisionInfo.gameObject.tag != "Bullet"){
			Destroy(gameObject);
		}
	}
	void OnTriggerExit(Collider collisionInfo){
		if(collisionInfo.gameObject.tag != "Bullet"){
			Destroy(gameObject);
		}
	}
}
