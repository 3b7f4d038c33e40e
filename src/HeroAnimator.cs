/*
 * Plays a hero unit's visual reactions on top of UnitAnimator: a sinusoidal shake that locks the
 * ability buttons while it runs, a brief muzzle flash, and a physics death that knocks the model
 * away from its killer and ends the game one second later. The static flags HeroSmoke and Revive
 * are set outside this class and read here. Shake reads HeroSmoke once per call, and Update reads
 * Revive each frame; each flag is cleared as soon as it is acted on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HeroAnimator : UnitAnimator
{
	public static bool Revive = false;

	public Vector3 ForceOffset;

	public Rigidbody ModelRigid;

	public GameObject shadow;

	[HideInInspector]
	public static bool HeroSmoke = false;

	public override IEnumerator Shake(int times, Vector2 height, float speed, Vector2 start)
	{
		if (HeroSmoke)
		{
			Instantiate(GunSmoke, GunPos.position, GunPos.rotation);
			shoot = true;
			HeroSmoke = false;
			StartCoroutine(MuzzleFlash());
		}
		if (!CellGrid.Instance.GameMode.Equals(CellGrid.GameModes.Tutorial))
		{
			DeactivateAbilityButtons();
		}
		Unit.isMoving = true;
		float time = 0f;
		// Runs for times/speed seconds, and the sine finishes one half swing every 1/speed
		// seconds; with times 2 and speed 4 the shake lasts 0.5 seconds and makes two swings.
		while (time <= times / speed)
		{
			// Only x and y come from the sine, so z is 0 during the shake and after it.
			transform.position = new Vector3(Mathf.Sin(time * Mathf.PI * speed) * height.x + start.x, Mathf.Sin(time * Mathf.PI * speed) * height.y + start.y);
			time += Time.deltaTime;
			yield return null;
		}
		if (Unit.isAttacking)
		{
			Unit.isAttacking = false;
		}
		transform.position = start;
		Unit.isMoving = false;
		if (!CellGrid.Instance.GameMode.Equals(CellGrid.GameModes.Tutorial))
		{
			ActivateAbilityButtons();
		}
	}

	public override bool FastForwardAnimations()
	{
		// A hero still moving when animations are skipped gets its auto attack started before the
		// base method runs.
		if (GetComponent<MyHero>().isMoving)
		{
			GetComponent<MyHero>().CallAutoAttack();
		}
		return base.FastForwardAnimations();
	}

	public void DeactivateAbilityButtons()
	{
		GetComponent<MyHero>()._abilities.ForEach(delegate(MyHero.Ability a)
		{
			a.Button.interactable = false;
		});
	}

	public void ActivateAbilityButtons()
	{
		GetComponent<MyHero>()._abilities.ForEach(delegate(MyHero.Ability a)
		{
			a.Button.interactable = true;
		});
	}

	private IEnumerator MuzzleFlash()
	{
		muzzle.SetActive(true);
		float wait = 10f;
		// 1/10 keeps the flash on for 0.1 seconds.
		yield return new WaitForSeconds(1f / wait);
		muzzle.SetActive(false);
	}

	private void Update()
	{
		if (Revive)
		{
			ModelRigid.isKinematic = true;
			shadow.SetActive(true);
			Revive = false;
		}
	}

	public void CallDeathAnimation(Cell currentCell, Cell killedFrom)
	{
		EnableCollider.enableCol = true;
		EnemyCollider.enableCol = true;
		if (CellGrid.Instance.GameMode.Equals(CellGrid.GameModes.Main))
		{
			PlayerPrefs.SetInt("Rolling", 1);
		}
		ModelRigid.isKinematic = false;
		// The push has length 1 whatever the distance between the cells; if both cells share an
		// offset, Normalize gives a zero vector and there is no push.
		Vector3 globalForce = Vector3.Normalize(currentCell.OffsetCoord - killedFrom.OffsetCoord);
		ModelRigid.AddForceAtPosition(globalForce, transform.position + ForceOffset, ForceMode.Impulse);
		shadow.SetActive(false);
		StartCoroutine(AudioManager.PlaySound(GetComponent<MyHero>().Audio, AudioManager.Instance.HeroDeath, 0f));
		StartCoroutine(DeathAnimation(currentCell, killedFrom));
	}

	private IEnumerator DeathAnimation(Cell currentCell, Cell killedFrom)
	{
		yield return new WaitForSeconds(1f);
		CellGrid.Instance.EndGame();
	}

	/// <summary>
	/// Matches CallDeathAnimation except that it ends the game through EndGame2.
	/// </summary>
	public void CallDeathAnimation2(Cell currentCell, Cell killedFrom)
	{
		EnableCollider.enableCol = true;
		EnemyCollider.enableCol = true;
		if (CellGrid.Instance.GameMode.Equals(CellGrid.GameModes.Main))
		{
			PlayerPrefs.SetInt("Rolling", 1);
		}
		ModelRigid.isKinematic = false;
		Vector3 globalForce = Vector3.Normalize(currentCell.OffsetCoord - killedFrom.OffsetCoord);
		ModelRigid.AddForceAtPosition(globalForce, transform.position + ForceOffset, ForceMode.Impulse);
		shadow.SetActive(false);
		StartCoroutine(AudioManager.PlaySound(GetComponent<MyHero>().Audio, AudioManager.Instance.HeroDeath, 0f));
		StartCoroutine(DeathAnimation2(currentCell, killedFrom));
	}

	private IEnumerator DeathAnimation2(Cell currentCell, Cell killedFrom)
	{
		yield return new WaitForSeconds(1f);
		CellGrid.Instance.EndGame2();
	}
}
