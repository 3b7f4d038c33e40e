/*
 * Fades a UI Image in after a delay of wait seconds. After that, every frame shows or hides the
 * image according to the static disable flag, which other scripts set.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ImageFader : MonoBehaviour 
{
	private Image sprite;
	public float wait;
	private float fadeTimer = 0.25f;
	public static bool disable = false;

	void Start()
	{
		sprite = this.GetComponent<Image>();

		StartCoroutine (Wait ());
	}

	void Update()
	{
		if (disable) {
			sprite.enabled = false;
		}
		if (!disable) {
			sprite.enabled = true;
		}
	}

	IEnumerator Wait()
	{
		yield return new WaitForSeconds(wait);

		StartCoroutine (FadeIn ());
		
		yield return null;
	}

	IEnumerator FadeIn() 
	{
		float timer = 0f; 

		while (timer < fadeTimer)
		{ 
			// Alpha is timer divided by 0.25, so at 0.125 s it is 0.5. The loop exits before alpha
			// reaches 1, which is why the line after the loop sets it.
			var alpha = timer.Equals(0) ? 0 : timer / fadeTimer;

			sprite.color = new Color (sprite.color.r, sprite.color.g, sprite.color.b, alpha);

			timer += Time.deltaTime; 

			yield return null; 
		}
		sprite.color = new Color (sprite.color.r, sprite.color.g, sprite.color.b, 1);
	}
}
