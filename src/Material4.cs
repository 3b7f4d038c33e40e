/*
 * At start, gives this renderer material4, only in scenes Main4 and Quick4.
 */
using UnityEngine;

public class Material4 : MonoBehaviour
{
	public Material material4;

	private void Start()
	{
		if (Application.loadedLevelName == "Main4" || Application.loadedLevelName == "Quick4")
		{
			GetComponent<Renderer>().material = material4;
		}
	}
}
