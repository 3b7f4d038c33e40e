/*
 * At start, destroys the PCGCellGenerator instance's GameObject if one exists.
 */
using UnityEngine;
public class PCGDestroyer : MonoBehaviour
{
    void Start()
    {
        if(PCGCellGenerator.Instance != null)
            Destroy(PCGCellGenerator.Instance.gameObject);
    }	
}
