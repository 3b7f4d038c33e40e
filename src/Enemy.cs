/*
 * Shared enemy behaviour: Initialize locates the Base/Model/Shield child transforms and picks a
 * model state from HitPoints and Stunned. Both Defend overloads run the base defence first. When
 * HitPoints ends at 1, they play the stun effects, send the shield to the "DestroyedShields" stack
 * and play the break sound. They set Stunned only once the animator has stopped. Attacks from an
 * enemy are always redirected at the grid's hero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Enemy : Unit {
    public enum Types {
        Blue,
        Yellow,
        Orange,
        Red,
    }
    public Types Type;

    private EnemyAnimator E_Animator;
    public Transform Model { get; set; }
    public Transform Base { get; set; }
    [Header("Stun Attributes")]
    public bool Stunned;
    public int StunDuration;
    protected Transform Shield;

    public override void Initialize() {
        base.Initialize();
        E_Animator = GetComponent<EnemyAnimator>();
        // Transform.Find returns null for a missing child, so this chain throws if the
        // Base/Model/Shield hierarchy is absent.
        Shield = transform.Find("Base").Find("Model").Find("Shield");
        Base = transform.Find("Base");
        Model = Base.Find("Model");

        // An enemy starting with 2 hit points keeps its shield and shows the "Black" state; any
        // other value destroys the shield object at once.
        if (HitPoints.Equals(2)) {
            SetModelState("Black");
        } else {
            Destroy(Shield.gameObject);
            if (Stunned) {
                SetModelState("Stunned");
            }
            else {
                SetModelState("Normal");
            }
        }
    }

    public override void CallDealDamage(Unit other) {
        // The passed target is ignored; damage always goes to CellGrid.Instance.Hero.
        base.CallDealDamage(CellGrid.Instance.Hero);
    }

    public override IEnumerator Defend(Unit other, int damage) {
        // The base defence must finish first so HitPoints reflects the new damage before the
        // check.
        yield return StartCoroutine(base.Defend(other, damage));
        if (HitPoints.Equals(1)) {
            SetModelState("Stunned");
            float height = Random.Range(E_Animator.MinWiggle, E_Animator.MaxWiggle);
            E_Animator.CallWiggle(2, new Vector2(height, height), E_Animator.WiggleSpeed, Vector2.zero);
            E_Animator.CallJump(transform, 1, Random.Range(E_Animator.AbilityJumpShakeHeightMin, E_Animator.AbilityJumpShakeHeightMax), E_Animator.StunShakeSpeed);
            // The shield transform is handed to the KillStacks on the scene object named
            // "DestroyedShields".
            GameObject.Find("DestroyedShields").GetComponent<KillStacks>().CallMoveStack(Shield, 0);
            StartCoroutine(
                AudioManager.PlaySound(
                    Audio,
                    AudioManager.Instance.BreakShield
                )
            );
            // Stunned becomes true only after the wiggle and jump finish, so code polling Stunned
            // sees it after the animation.
            yield return new WaitUntil(() => E_Animator.NotMoving());
            Stunned = true;
        }
    }

    /// <summary>
    /// Same stun sequence as the Unit overload, for damage coming from a cell.
    /// </summary>
    public override IEnumerator Defend(Cell other, int damage) {
        yield return StartCoroutine(base.Defend(other, damage));
        if (HitPoints.Equals(1)) {
            SetModelState("Stunned");
            float height = Random.Range(E_Animator.MinWiggle, E_Animator.MaxWiggle);
            E_Animator.CallWiggle(2, new Vector2(height, height), E_Animator.WiggleSpeed, Vector2.zero);
            E_Animator.CallJump(transform, 1, Random.Range(E_Animator.AbilityJumpShakeHeightMin, E_Animator.AbilityJumpShakeHeightMax), E_Animator.StunShakeSpeed);
            GameObject.Find("DestroyedShields").GetComponent<KillStacks>().CallMoveStack(Shield, 0);
            StartCoroutine(
                AudioManager.PlaySound(
                    Audio,
                    AudioManager.Instance.BreakShield
                )
            );
            yield return new WaitUntil(() => E_Animator.NotMoving());
            Stunned = true;
        }
    }
}
