/*
 * At start, activates one of six objects chosen by the loaded scene's name: object0 for Main0,
 * Quick0 and the four tutorial scenes, and objectN for MainN or QuickN, N from 1 to 5. Any other
 * scene activates none, and nothing here deactivates an object.
 */
using UnityEngine;

public class ObjectSwitcher : MonoBehaviour
{
	public GameObject object0;

	public GameObject object1;

	public GameObject object2;

	public GameObject object3;

	public GameObject object4;

	public GameObject object5;

	private void Start()
	{
		// The checks are separate ifs, but any one scene name matches at most one of them.
		if (Application.loadedLevelName == "Main0" || Application.loadedLevelName == "Quick0" || Application.loadedLevelName == "Tutorial" || Application.loadedLevelName == "Tutorial1" || Application.loadedLevelName == "Tutorial2" || Application.loadedLevelName == "Tutorial3")
		{
			object0.gameObject.SetActive(true);
		}
		if (Application.loadedLevelName == "Main1" || Application.loadedLevelName == "Quick1")
		{
			object1.gameObject.SetActive(true);
		}
		if (Application.loadedLevelName == "Main2" || Application.loadedLevelName == "Quick2")
		{
			object2.gameObject.SetActive(true);
		}
		if (Application.loadedLevelName == "Main3" || Application.loadedLevelName == "Quick3")
		{
			object3.gameObject.SetActive(true);
		}
		if (Application.loadedLevelName == "Main4" || Application.loadedLevelName == "Quick4")
		{
			object4.gameObject.SetActive(true);
		}
		if (Application.loadedLevelName == "Main5" || Application.loadedLevelName == "Quick5")
		{
			object5.gameObject.SetActive(true);
		}
	}
}
