/*
 * At start, also in edit mode, sets this particle system renderer's sorting order to renderOrder.
 */
using UnityEngine;
[ExecuteInEditMode]
public class ParticleRenderOrder : MonoBehaviour
{
    public int renderOrder = 0;

    void Start()
    {
        GetComponent<ParticleSystem>().GetComponent<Renderer>().sortingOrder = renderOrder;
    }
}
