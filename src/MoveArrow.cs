/*
 * Fades in and bobs a UI arrow image once other code sets the static showArrow flag; Start clears
 * the flag so each scene waits afresh.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class MoveArrow : MonoBehaviour
{
	private Image sprite;

	public static bool showArrow = false;

	private float fadeTimer = 0.25f;

	private void Start()
	{
		showArrow = false;
		sprite = GetComponent<Image>();
		StartCoroutine(Wait());
	}

	private void Update()
	{
		if (showArrow)
		{
			// PingPong keeps y between -87.5 and -67.5 at 20 units per second, one full bob every
			// 2 s.
			transform.localPosition = new Vector3(transform.localPosition.x, -87.5f + Mathf.PingPong(Time.time * 20f, 20f), transform.localPosition.z);
		}
	}

	private IEnumerator Wait()
	{
		// The arrow waits for the step that shows it, then 3 s more before it fades in.
		yield return new WaitUntil(() => showArrow);
		if (showArrow)
		{
			yield return new WaitForSeconds(3f);
			StartCoroutine(FadeIn());
		}
		yield return null;
	}

	private IEnumerator FadeIn()
	{
		float timer = 0f;
		while (timer < fadeTimer)
		{
			// Alpha is timer / 0.25, e.g. 0.1 s gives 0.4; the loop stops before reaching 1, so
			// the line after it sets full opacity.
			float val = timer.Equals(0f) ? 0f : timer / fadeTimer;
			sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, val);
			timer += Time.deltaTime;
			yield return null;
		}
		sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, 1f);
	}
}
