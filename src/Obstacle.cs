/*
 * Holds a spawn amount set in the inspector, limited to the range 1 to 3.
 */
using UnityEngine;

public class Obstacle : MonoBehaviour
{
	[Range (1, 3)]
	public int SpawnAmount;
}
