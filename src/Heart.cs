/*
 * Swaps a heart image between full and depleted sprites and plays a short scale pulse on each
 * swap.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Heart : MonoBehaviour
{
    [SerializeField]
    private Sprite _full;
    [SerializeField]
    private Sprite _depleted;
    Vector2 start;

    void Start()
    {
        start = new Vector2(0.5f, 0.5f);
    }

    public void FillHeart()
    {
        GetComponent<Image>().sprite = _full;
        StartCoroutine(Pulse());
    }

    public void DepleteHeart()
    {
        GetComponent<Image>().sprite = _depleted;
        StartCoroutine(Pulse());
    }

    IEnumerator Pulse()
    {
        Vector2 height = new Vector2(transform.localScale.x, transform.localScale.y);
        float speed = 2f;
        float time = 0f;
        // The pulse lasts 1/speed = 0.5 s. The sine rises to 1 at 0.25 s and falls back to 0, so
        // the scale peaks at start plus a fifth of the scale the heart had when the pulse began.
        while (time <= 1 / speed)
        {
            transform.localScale = new Vector3(Mathf.Sin(time * Mathf.PI * speed) * height.x / 5 + start.x, Mathf.Sin(time * Mathf.PI * speed) * height.y / 5 + start.y);
            time += Time.deltaTime;
            yield return null;
        }
        // Snaps to the resting scale, since the last frame rarely lands exactly on 0.5 s.
        transform.localScale = start;
    }
}
