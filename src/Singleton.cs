using System;
using UnityEngine;

/// <summary>
/// One live object of type T: the one in the scene, or else a new one made from the prefab that
/// its Prefab attribute names. A destroyed instance counts as gone.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T _instance;

	public static T Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<T>();
			}
			if (_instance == null)
			{
				var prefab = (PrefabAttribute)Attribute.GetCustomAttribute(typeof(T), typeof(PrefabAttribute));
				GameObject made = Instantiate(Resources.Load<GameObject>(prefab.Name));
				made.name = prefab.Name;
				if (prefab.Persistent)
					DontDestroyOnLoad(made);
				_instance = made.GetComponent<T>();
			}
			return _instance;
		}
	}
}
