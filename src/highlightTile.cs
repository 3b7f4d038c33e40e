/*
 * Starts a pulsing highlight once the static enableHighlight flag is set, and stops it when the
 * hero starts moving. The enable and disable fields let each transition happen once: neither is
 * ever set back, so after one start and stop this component does not pulse again.
 */
using System.Collections;
using UnityEngine;

public class highlightTile : MonoBehaviour
{
    bool enable = true;
    bool disable = false;
    public GameObject Highlight1;
    public GameObject Highlight2;
    public static bool enableHighlight;
    private Coroutine pulsateRoutine;

    void Update()
    {
        if (enableHighlight && enable)
        {
            CallPulsate();
            enable = false;
            disable = true;
        }
        if (CellGrid.Instance.Hero.isMoving && disable)
        {
            StopPulsate();
            disable = false;
        }
    }

    private void CallPulsate()
    {
        // Highlight1 is the static look and Highlight2 the pulsing one; only one is shown at a
        // time.
        Highlight1.SetActive(false);
        Highlight2.SetActive(true);
        pulsateRoutine = StartCoroutine(Pulsate());
    }

    private void StopPulsate()
    {
        Highlight1.SetActive(true);
        Highlight2.SetActive(false);
        // The stored handle lets the loop be stopped. Clearing it means a repeated stop call does
        // nothing.
        if (pulsateRoutine != null)
        {
            StopCoroutine(pulsateRoutine);
            pulsateRoutine = null;
        }
    }

    IEnumerator Pulsate()
    {
        while (true)
        {
            // Alpha follows sin(2πt)·0.25 + 0.75, swinging between 0.5 and 1.0 once per second.
            // For example, t = 0.25 gives 1.0 and t = 0.75 gives 0.5. The colour's RGB is kept.
            Highlight2.GetComponent<SpriteRenderer>().color = new Color(Highlight2.GetComponent<SpriteRenderer>().color.r, Highlight2.GetComponent<SpriteRenderer>().color.g, Highlight2.GetComponent<SpriteRenderer>().color.b, Mathf.Sin(Time.time * Mathf.PI * 2f) * 0.25f + 0.75f);
            yield return 0;
        }
    }
}
