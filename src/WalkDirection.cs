/*
 * Turns the object about its z axis to face a target cell, easing toward the angle over several
 * frames along the shorter way round. It raises Rotating for the duration and publishes the final
 * angle in EndAngle. Other code can poll NotRotating, for example with WaitUntil.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WalkDirection : MonoBehaviour {
    public float EndAngle { get; set; } // used when currently rotating, this is the desired resultant eulerAngle
    public float RotationSpeed;
    public Unit Target;
    public bool Rotating;
    public void CallRotate(Cell targetCell) {
        StartCoroutine(Rotate(targetCell));
    }
    public IEnumerator Rotate(Cell targetCell) {
        // On player 0's turn the turn waits until nothing on the grid is moving.
        if (CellGrid.Instance.CurrentPlayerNumber.Equals(0)) {
            yield return new WaitUntil(() => CellGrid.Instance.NothingMoving());
        }
        if (CellGrid.Instance.NotTransitioning()) {
            StartCoroutine(
                AudioManager.PlaySound(
                    GetComponentInParent<Unit>().Audio,
                    AudioManager.Instance.Rotate
                )
            );
        }
        Rotating = true;
        float time = 0;
        // The angle of the vector from the target to this object, offset by 90 degrees. A target
        // directly above gives 0 and one directly below gives 180, so results fall between -90 and
        // 270.
        float angleRad = Mathf.Atan2(transform.position.y - targetCell.transform.position.y, transform.position.x - targetCell.transform.position.x);
        float angleDeg = (180f / Mathf.PI) * angleRad + 90;
        float currentDeg = transform.eulerAngles.z;
        bool changedCur = false;
        bool changedTar = false;
        bool clockwise = false;
        // When the gap exceeds 180 degrees, one side is shifted by 360 so the lerp takes the short
        // path. From 350 to 10, the target becomes 370 and the angle increases.
        if (currentDeg > angleDeg) {
            if ((currentDeg - angleDeg) > 180) { // if clockwise angle is greater than counter-clockwise angle
                clockwise = true;
                angleDeg += 360;
                changedTar = true;
            }
            else clockwise = false;
        }
        else {
            if ((angleDeg - currentDeg) > 180) { // if counter-clockwise angle is greater than clockwise angle
                clockwise = false;
                // For example, from 10 toward 260 the current angle becomes 370 and decreases to
                // 260.
                currentDeg += 360;
                changedCur = true;
            }
            else clockwise = true;
        }
        // EndAngle is reported in the unshifted range even when the target was moved up by 360.
        if (changedTar) EndAngle = angleDeg - 360;
        else EndAngle = angleDeg;
         
        // The loop ends within 1 degree of the target. Mathf.Lerp clamps its factor, which reaches
        // 1 after 1/RotationSpeed seconds, so the loop finishes provided RotationSpeed is
        // positive.
        while ((currentDeg < angleDeg - 1 && clockwise) || (currentDeg > angleDeg + 1 && !clockwise)) {
            currentDeg = Mathf.Lerp(currentDeg, angleDeg, RotationSpeed * time);
            transform.rotation = Quaternion.Euler(0, 0, currentDeg);
            time += Time.deltaTime;
            yield return null;
        }
        // The final snap removes the up-to-1-degree remainder and undoes the 360 shift.
        if (changedTar) transform.rotation = Quaternion.Euler(0, 0, angleDeg - 360);
        else transform.rotation = Quaternion.Euler(0, 0, angleDeg);
        Rotating = false;
        yield return null;
    }
    public bool NotRotating() {
        return !Rotating;
    }
}
