/*
 * Moves a UI image: ResetPosition centres it at scale 3.2 by 1.8, and MoveToPosition places it at
 * a world position.
 */
using UnityEngine;

public class ParticlesDisplayer : MonoBehaviour
{
    public RectTransform imageTransform;

    public void ResetPosition()
    {
        imageTransform.anchoredPosition = Vector2.zero;
        imageTransform.localScale = new Vector2(3.2f, 1.8f); ;
    }

    public void MoveToPosition(Vector3 pos)
    {
        imageTransform.position = pos;
    }
}
