/*
 * At start, also in edit mode, sets this renderer's sorting order to renderOrder.
 */
using UnityEngine;
[ExecuteInEditMode]
public class RenderOrder : MonoBehaviour
{
    public int renderOrder = 0;

    void Start()
    {
        GetComponent<Renderer>().sortingOrder = renderOrder;
    }
}
