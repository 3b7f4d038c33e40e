/*
 * Any code sets the static shake flag. The next Update starts a half-second jitter of the main
 * camera, and the camera then returns to where it began.
 */
using UnityEngine;
using System.Collections;

public class ScreenShake : MonoBehaviour {

    [HideInInspector]
    public static bool shake = false;
    // A shake asked for while one runs is left out, so the camera goes back where the first began.
    bool shaking;
    void Update()
    {
        if (shake && !shaking)
            StartCoroutine(Shake());
        // Cleared every frame, so a request made during a running shake is dropped, not queued.
        shake = false;
    }

    IEnumerator Shake()
    {
        float elapsed = 0.0f;
        float duration = 0.5f;
        float magnitude = 0.0075f;
        shaking = true;

        Vector3 originalCamPos = Camera.main.transform.position;

        while (elapsed < duration)
        {
            elapsed += Time.deltaTime;
            float percentComplete = elapsed / duration;
            // The damper stays at 1 until 75% done, then falls linearly to 0, e.g. 87.5% gives 4 ×
            // 0.875 − 3 = 0.5, so damper 0.5.
            float damper = 1.0f - Mathf.Clamp(4.0f * percentComplete - 3.0f, 0.0f, 1.0f);

            float x = Random.value * 2.0f - 1.0f;
            float y = Random.value * 2.0f - 1.0f;
            x *= magnitude * damper;
            y *= magnitude * damper;

            // The offsets of up to 0.0075 add up frame after frame, so the camera wanders instead
            // of jumping around a fixed point.
            Camera.main.transform.localPosition = new Vector3(Camera.main.transform.localPosition.x+x, Camera.main.transform.localPosition.y+y,
                Camera.main.transform.localPosition.z);

            yield return null;
        }

        // Restores the saved world position, undoing the drift that built up.
        Camera.main.transform.position = originalCamPos;
        shaking = false;
    }
}
