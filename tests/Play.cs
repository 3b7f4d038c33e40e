// Starts the game through the host as a fresh run of the program would: an empty PlayerPrefs
// store and the game's static fields as they are at start-up.
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Play
{
	public static Host.Game NewGame()
	{
		PlayerPrefs.File = null;
		PlayerPrefs.DeleteAll();
		Social.Reset();
		foreach (var type in typeof(Opening).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters))
		{
			foreach (var f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, f.FieldType.IsValueType ? System.Activator.CreateInstance(f.FieldType) : null);
			type.TypeInitializer?.Invoke(null, null);
		}
		var game = new Host.Game();
		game.Start();
		return game;
	}
}
