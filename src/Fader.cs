using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Fader : MonoBehaviour
{
    private SpriteRenderer sprite;
    /// <summary>
    /// Length of the fade-in in seconds.
    /// </summary>
    private float fadeTimer = 0.25f;
    public float wait;
    /// <summary>
    /// Static, so this one flag hides or shows every Fader's sprite, and it is applied every frame.
    /// </summary>
    public static bool disable = false;

        // Start is called before the first frame update
        void Start () 
        {
            sprite = GetComponent<SpriteRenderer>();
            StartCoroutine(Wait());
        }
        
        // Update is called once per frame
        void Update()
        {
            if (disable) {
            sprite.enabled = false;
            }
            if (!disable) {
            sprite.enabled = true;
            }
        }

        /// <summary>
        /// Delays the fade by wait seconds so several faders can appear in sequence.
        /// </summary>
        IEnumerator Wait(){
            yield return new WaitForSeconds(wait);
            StartCoroutine(FadeIn());
            yield return null;
        }

        private IEnumerator FadeIn() {
            float timer = 0.0f;

            while ( timer < fadeTimer ) {
                // Alpha rises from 0 toward 1; the loop can end below 1, e.g. 0.96 when the last
                // frame puts timer at 0.24, so it is set to 1 after the loop.
                float lerp = timer.Equals( 0.0f ) ? 0.0f : timer / fadeTimer;

                sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, lerp);

                // increment the timer
                timer += Time.deltaTime;

                yield return null;
            }
            sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, 1);
        }
}
