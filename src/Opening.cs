/*
 * Grows the sprite Image from its starting scale to 40 x 40 over about two seconds. It then hides
 * this object's Image and sets a static flag, so later Start calls skip the effect and just hide
 * the Image. ToScale replays the growth on demand.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Opening : MonoBehaviour {
    
    public Image sprite;

    private Vector3 originalScale;
    private float fadeTimer = 0.1f;
    private static bool scaled = false;

    void Awake() {
        originalScale = sprite.transform.localScale;
    }

    // Use this for initialization
    void Start () {
        Time.timeScale = 1;
        if(scaled) {
            gameObject.GetComponent<Image>().enabled = false;
        }
        if(!scaled) {
            gameObject.GetComponent<Image>().enabled = true;
            StartCoroutine(Scale(2f));
        }
    }

    public void ToScale() {
        gameObject.GetComponent<Image>().enabled = true;
        StartCoroutine(Scale(2f));
    }

    private IEnumerator Scale(float time) {
        // The Lerp clamps t, so currentTime / 2 reaches the full 40 x scale at two seconds, e.g. 1
        // s gives halfway.
        yield return new WaitForSeconds(0.1f);
        Vector3 destinationScale = new Vector3(40f,40f,1);
        float currentTime = 0f;
        do {
            sprite.transform.localScale = Vector3.Lerp(originalScale, destinationScale, currentTime / time);
            currentTime += Time.deltaTime;
            yield return null;
        } while (currentTime <= 2f);
        gameObject.GetComponent<Image>().enabled = false;
        // The flag is static, so it outlives this instance for the rest of the session.
        scaled = true;
    }
}
