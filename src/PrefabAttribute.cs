using System;

/// <summary>
/// Names the prefab, under Resources, that a Singleton is made from when none is in the scene, and
/// whether that object outlives scene loads.
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
public class PrefabAttribute : Attribute
{
	public readonly string Name;
	public readonly bool Persistent;

	public PrefabAttribute(string name, bool persistent)
	{
		Name = name;
		Persistent = persistent;
	}
}
