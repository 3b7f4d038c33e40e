using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FallingStar : MonoBehaviour
{
    public Transform target;
    public float speed;
    /// <summary>
    /// Set once this star reaches its target; each star and each scene load starts unfallen.
    /// </summary>
    private bool fallen = false;
    private bool fall;
    public float wait = 1;

        // Start is called before the first frame update
        void Start () 
        {
            StartCoroutine (Wait());
        }
        
        // Update is called once per frame
        void Update()
        {
            if (fall && !fallen){
                float step = speed * Time.deltaTime; // calculate distance to move
                transform.position = Vector3.MoveTowards(transform.position, target.position, step);
            }

            // Exact Vector3 equality is reached only because MoveTowards snaps onto the target
            // when the step covers the remaining distance.
            if (transform.position == target.position){
                fallen = true;
            }

        }

        IEnumerator Wait(){
            // The star holds still for wait seconds before it starts moving.
            yield return new WaitForSeconds(wait);
            fall = true;
        }
}
