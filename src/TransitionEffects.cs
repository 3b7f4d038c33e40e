using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Screen transitions shared by the menus and the grid: the "Darkener" image of the "Canvas" fades
/// to a target alpha, and menu parts fly into place. Each routine raises its Busy flags while it
/// runs; a menu that lightens the screen hands the board back to play. Speeds work as in the menu fades: each frame lerps by speed times the time gone by.
/// </summary>
public class TransitionEffects : MonoBehaviour
{
	public bool BusyDarkening;
	public bool BusyLightening;
	protected bool BusyDarkeningPart;
	protected bool BusyLighteningPart;
	protected bool BusyFlyingIn;

	public void CallLevelDarken(float alpha, float speed)
	{
		StartCoroutine(LevelDarken(alpha, speed));
	}

	public void CallLevelLighten(float alpha, float speed)
	{
		StartCoroutine(MenuLighten(alpha, speed));
	}

	/// <summary>
	/// Darkens the whole screen, as at the end of a level.
	/// </summary>
	public IEnumerator LevelDarken(float speed)
	{
		yield return StartCoroutine(LevelDarken(1f, speed));
	}

	public IEnumerator LevelDarken(float alpha, float speed)
	{
		BusyDarkening = true;
		BusyDarkeningPart = true;
		Image darkener = Darkener();
		darkener.gameObject.SetActive(true);
		Color target = new Color(darkener.color.r, darkener.color.g, darkener.color.b, alpha);
		float time = 0;
		while (darkener.color.a < alpha - 0.05f)
		{
			darkener.color = Color.Lerp(darkener.color, target, speed * time);
			time += Time.deltaTime;
			yield return null;
		}
		darkener.color = target;
		BusyDarkening = false;
		BusyDarkeningPart = false;
	}

	/// <summary>
	/// Lightens the screen to the given alpha; fully lightened, the darkener is hidden.
	/// </summary>
	public IEnumerator MenuLighten(float alpha, float speed)
	{
		BusyLightening = true;
		BusyLighteningPart = true;
		Image darkener = Darkener();
		Color target = new Color(darkener.color.r, darkener.color.g, darkener.color.b, alpha);
		float time = 0;
		while (darkener.color.a > alpha + 0.05f)
		{
			darkener.color = Color.Lerp(darkener.color, target, speed * time);
			time += Time.deltaTime;
			yield return null;
		}
		darkener.color = target;
		darkener.gameObject.SetActive(alpha > 0f);
		// Lightened fully over a board left in the menu state, play goes back to the state the
		// menu was opened from.
		if (alpha <= 0f && CellGrid.Instance != null && CellGrid.Instance.CellGridState is CellGridStateMenu && CellGrid.Instance.LastState != null)
			CellGrid.Instance.CellGridState = CellGrid.Instance.LastState;
		BusyLightening = false;
		BusyLighteningPart = false;
	}

	/// <summary>
	/// Moves the target's local position from one point to the other in 1 / speed seconds.
	/// </summary>
	public IEnumerator FlyIn(Vector3 from, Vector3 to, Transform target, float speed)
	{
		BusyFlyingIn = true;
		float time = 0;
		while (time * speed < 1f)
		{
			target.localPosition = Vector3.Lerp(from, to, time * speed);
			time += Time.deltaTime;
			yield return null;
		}
		target.localPosition = to;
		BusyFlyingIn = false;
	}

	private Image Darkener()
	{
		return GameObject.Find("Canvas").transform.Find("Darkener").GetComponent<Image>();
	}
}
