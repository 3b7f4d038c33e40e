// The tutorial scenes "Tutorial" and "Tutorial1".."Tutorial3": a board laid out by hand where the
// steps of CellGridStateTutorialUnitSelected name its cells, the hint texts and images, and the
// step prompts that InstructionManager shows.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	public static partial class Scenes
	{
		static readonly string[] Tutorials = { "Tutorial", "Tutorial1", "Tutorial2", "Tutorial3" };

		/// <summary>What each tutorial land holds, as the steps ask for it: the hero's hit points,
		/// items, enemies (name, cell, hit points, stunned) and whether a barrel stands at 3,3.</summary>
		static readonly (int hero, (string, int, int)[] items, (string, int, int, int, bool)[] enemies, bool barrel)[] Lands =
		{
			// Step 2: the enemy at 3,3 is looked at, then attacked from 3,2.
			(3, new (string, int, int)[0], new[] { ("YellowSoldier", 3, 3, 1, true) }, false),
			// Steps 4 to 7: the boot at 3,1; the red enemy at 0,1 shoots, and the dash to 1,1 ends it.
			(3, new[] { ("Shoes", 3, 1) }, new[] { ("RedSoldier", 0, 1, 1, false) }, false),
			// Steps 8 to 12: hurt by that shot, the hero takes the canteen at 4,0 and the ammunition
			// at 4,1, and shoots both enemies on the line to 2,3.
			(2, new[] { ("Medkit", 4, 0), ("Bullet", 4, 1) }, new[] { ("YellowSoldier", 3, 2, 1, true), ("YellowSoldier", 2, 3, 1, true) }, false),
			// Steps 13 to 16: the shoot item at 3,1, the barrel at 3,3 among enemies, the dark one
			// stunned by the blast and attacked from 3,3 once it returns.
			(3, new[] { ("Bullet", 3, 1) }, new[] { ("OrangeSoldier", 3, 4, 2, true), ("YellowSoldier", 2, 4, 1, true), ("YellowSoldier", 4, 4, 1, true) }, true),
		};

		static void Tutorial(string name)
		{
			var land = Lands[Array.IndexOf(Tutorials, name)];
			var prefabs = Board("CellGridTutorial", CellGrid.GameModes.Tutorial, 7, 7);
			Text("Canvas/TutorialText");
			Text("Canvas/TutorialText2");
			Image("Canvas/TopImage").color = Clear;
			Image("Canvas/BottomImage").color = Clear;
			Make("TutorialManager").Add<TutorialManager>(t => { t.StartDelay = 0.25f; t.TopTextFade = 0.5f; t.TextDelay = 0.25f; t.BottomTextFade = 0.5f; t.PulseDelay = 0.25f; });
			var prompts = new Dictionary<string, string>
			{
				{ "Step1", "Swipe up" }, { "Step2c", "Swipe up to attack" }, { "Step4", "Collect the boot" }, { "Step8", "Collect the canteen" },
				{ "Step10", "Collect the ammunition" }, { "Step13", "Collect the shoot item" }, { "Step15", "Move forward" }, { "Step16", "Attack the returned enemy" },
			};
			foreach (var prompt in prompts)
			{
				Text("Canvas/Steps/" + prompt.Key, prompt.Value);
				// Each prompt's icon fades in once the prompt shows.
				var icon = Image("Canvas/Steps/" + prompt.Key + "/Icon");
				icon.color = Clear;
				icon.gameObject.Add<ImageFader>(f => f.wait = 0.25f);
			}
			Make("InstructionManager").Add<InstructionManager>();
			// The arrow to the exit is clear until the last step fades it in.
			var arrow = Image("Canvas/MoveArrow");
			arrow.color = Clear;
			arrow.gameObject.Add<MoveArrow>();
			// The attack tile of step 2 pulses once the step asks for it.
			var tile = Make("HighlightTile");
			tile.transform.position = new Vector3(3 * 0.1568f, 2 * 0.1568f);
			tile.Add<highlightTile>(h =>
			{
				h.Highlight1 = tile.Child("Highlight1").Also(g => g.Add<SpriteRenderer>());
				h.Highlight2 = tile.Child("Highlight2", false).Also(g => g.Add<SpriteRenderer>());
			});

			var units = Make("Units").transform;
			Place(prefabs["Exit"], "LevelExit", 3, 6, null);
			var hero = Place(prefabs["Gunslinger"], "Lumberman", 3, 0, units).GetComponent<MyHero>();
			hero.HitPoints = land.hero;
			foreach (var (item, x, y) in land.items) Place(prefabs[item], item, x, y, Make("Items").transform);
			foreach (var (enemy, x, y, hitPoints, stunned) in land.enemies)
			{
				var unit = Place(prefabs[enemy], enemy, x, y, units).GetComponent<Enemy>();
				unit.PlayerNumber = 1;
				unit.HitPoints = hitPoints;
				unit.Stunned = stunned;
				unit.StunDuration = 2;
			}
			if (land.barrel) Place(prefabs["Barrel"], "Barrel", 3, 3, null);
		}

		// A copy of a prefab standing on the cell at x, y of a board at the scene's origin.
		static GameObject Place(GameObject prefab, string name, int x, int y, Transform parent)
		{
			var placed = UnityEngine.Object.Instantiate(prefab, parent);
			placed.name = name;
			placed.transform.position = new Vector3(x * 0.1568f, y * 0.1568f);
			return placed;
		}
	}
}
