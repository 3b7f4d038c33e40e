/*
 * Wakes this object's Rigidbody every physics step whenever it is sleeping.
 */
using UnityEngine;

public class DontSleep : MonoBehaviour
{
    void FixedUpdate() {
        if (GetComponent<Rigidbody>().IsSleeping()) {
            GetComponent<Rigidbody>().WakeUp();
        }
    }
}
