/*
 * Holds a per-object spawn amount, which the Inspector limits to 1 through 3.
 */
using UnityEngine;

public class Decoration : MonoBehaviour
{
    [Range(1, 3)] public int SpawnAmount;
}
