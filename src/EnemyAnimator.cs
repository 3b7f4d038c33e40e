/*
 * Turns a group of enemies at the same time so each one faces its target cell. RotateAllEnemies
 * works out a facing angle for each enemy that has a target cell and picks the shorter way round.
 * It then lerps those enemies frame by frame until each is within a degree of its goal, and
 * finally snaps them to the exact angle. The stun jump fields are read by the AI when an enemy
 * recovers from a stun.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EnemyAnimator : UnitAnimator
{
	[Header("Stun Animation")]
	public int StunShakeTimes;
	[Range(1, 10)]
	public float StunShakeSpeed;
	public Vector2 StunShakeHeight;
	/// <summary>
	/// Jump count, speed and height that NaiveAiPlayer.StunCheck passes to Jump when a stunned
	/// enemy's StunDuration has reached zero.
	/// </summary>
	public int StunJumpTimes;
	[Range(1, 10)]
	public float StunJumpSpeed;
	[Range(0, 25)]
	public float StunJumpHeight;


    /// <summary>
    /// targetCells must have at least as many entries as enemies, matched by index, and a null cell
    /// means that enemy keeps its rotation. Rotating is set on every MoveDirection while this runs
    /// and cleared at the end.
    /// </summary>
    public static IEnumerator RotateAllEnemies(List<Enemy> enemies, List<Cell> targetCells)
    {
        List<float> angleRad = new List<float>();
        List<float> angleDeg = new List<float>();
        List<float> currentDeg = new List<float>();
        List<bool> changedCur = new List<bool>();
        List<bool> changedTar = new List<bool>();
        List<bool> clockwise = new List<bool>();
        List<bool> done = new List<bool>();

        // Each branch appends exactly one entry to every list, so index i stays aligned across all
        // seven lists and angleRad[i] can be read right after it is added.
        for (int i = 0; i < enemies.Count; i++)
        {
            enemies[i].Animator.MoveDirection.Rotating = true;
            if (targetCells[i] != null)
            {
                angleRad.Add(Mathf.Atan2(enemies[i].Animator.MoveDirection.transform.position.y - targetCells[i].transform.position.y, enemies[i].Animator.MoveDirection.transform.position.x - targetCells[i].transform.position.x));
                // The angle is that of the vector from the target to the enemy, converted to
                // degrees and offset by 90. For example, a target straight below the enemy gives
                // atan2(positive, 0) = π/2, which becomes 180.
                angleDeg.Add((180 / Mathf.PI) * angleRad[i] + 90);
                currentDeg.Add(enemies[i].Animator.MoveDirection.transform.eulerAngles.z);
                changedCur.Add(false);
                changedTar.Add(false);
                clockwise.Add(false);
                done.Add(false);

                // One side is shifted by 360 so the lerp takes the shorter arc, and clockwise here
                // only means the angle has to increase. For example, current 350 and target 10
                // differ by 340, so the target becomes 370 and the angle rises by 20 instead of
                // falling by 340.
                if (currentDeg[i] > angleDeg[i])
                {
                    if (currentDeg[i] - angleDeg[i] > 180)
                    {
                        clockwise[i] = true;
                        angleDeg[i] += 360;
                        changedTar[i] = true;
                    }
                    else
                        clockwise[i] = false;
                }
                else
                {
                    // This is the mirror case: current 10 and target 350 make current 370, so the
                    // angle falls by 20.
                    if (angleDeg[i] - currentDeg[i] > 180)
                    {
                        clockwise[i] = false;
                        currentDeg[i] += 360;
                        changedCur[i] = true;
                    }
                    else
                        clockwise[i] = true;
                }
                // EndAngle gets the target without the 360 shift.
                if (changedTar[i])
                    enemies[i].Animator.MoveDirection.EndAngle = angleDeg[i] - 360;
                else
                    enemies[i].Animator.MoveDirection.EndAngle = angleDeg[i];
            }
            else
            {
                angleRad.Add(0);
                angleDeg.Add(0);
                currentDeg.Add(0);
                changedCur.Add(false);
                changedTar.Add(false);
                clockwise.Add(false);
                done.Add(true);
            }
        }

        float time = 0;
        // All enemies advance in one shared frame loop, and those with no target cell start out as
        // done.
        while (done.Contains(false))
        {
            for (int i = 0; i < enemies.Count; i++)
            {
                if (!done[i])
                {
                    // t is RotationSpeed times the total elapsed time, not the frame delta, so
                    // each step covers a growing share of the remaining gap. On the first frame t
                    // is 0, and once t reaches 1 Lerp clamps and lands on the target.
                    currentDeg[i] = Mathf.Lerp(currentDeg[i], angleDeg[i], enemies[i].Animator.MoveDirection.RotationSpeed * time);
                    enemies[i].Animator.MoveDirection.transform.rotation = Quaternion.Euler(0, 0, currentDeg[i]);
                }
                // An enemy is done once it is within one degree of the target on the side it
                // approaches from, or past it.
                if (!(currentDeg[i] < angleDeg[i] - 1 && clockwise[i]) && !(currentDeg[i] > angleDeg[i] + 1 && !clockwise[i]))
                    done[i] = true;
            }

            time += Time.deltaTime;
            yield return null;
        }

        for (int i = 0; i < enemies.Count; i++)
		{
            // Snaps to the exact target angle at the end, undoing the +360 shift. An enemy without a
            // target cell keeps its rotation.
            if (changedTar[i])
                enemies[i].Animator.MoveDirection.transform.rotation = Quaternion.Euler(0, 0, angleDeg[i] - 360);
            else if (targetCells[i] != null)
                enemies[i].Animator.MoveDirection.transform.rotation = Quaternion.Euler(0, 0, angleDeg[i]);

            enemies[i].Animator.MoveDirection.Rotating = false;

        }
        // One more frame passes after Rotating is cleared before the caller resumes.
        yield return null;
    }
}
