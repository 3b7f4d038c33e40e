// The level scenes "Main0".."Main5" and "Quick0".."Quick5": the grid, its generator and prefabs,
// the players, the board's HUD and menus, the kill stacks and the camera.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	public static partial class Scenes
	{
		static readonly string[] Abilities = { "Heal", "Range", "Jump" };
		/// <summary>The heroes in the order of SelectedCharacter, by their LoadManager fields.</summary>
		static readonly string[] Characters = { "Gunslinger", "GoldenGunslinger", "Detective", "Hustler", "Mobster", "Explorer" };

		static void Level(string name)
		{
			bool quick = name.StartsWith("Quick");
			Board(quick ? "CellGridQuick" : "CellGrid", quick ? CellGrid.GameModes.Quick : CellGrid.GameModes.Main, 6, 8);
		}

		/// <summary>What every board scene holds; returns its prefabs by name.</summary>
		static Dictionary<string, GameObject> Board(string gridName, CellGrid.GameModes mode, int width, int height)
		{
			var functions = Functions();
			Camera();
			var view = Make("Main Camera").Add<CameraController>(c =>
			{
				c.Cam = c.transform;
				c.ActivateFollow = true;
				c.TargetString = "Lumberman";
				c.FollowSpeed = 50;
				c.Mode = CameraController.FollowMode.slow;
				c.CamMode = CameraController.CameraMode.BirdsEye;
				c.CamBirdsEyePos = c.StartPosBird = new Vector3(0.45f, 0.2f, -1f);
				c.CamTopDownPos = c.StartPosTop = new Vector3(0.45f, 0.55f, -1.2f);
				c.SwitchView = KeyCode.Space;
			});
			Make("Main Camera").Add<ScreenShake>();
			Button("Canvas/ViewButton", "VIEW", () => view.CallCameraAnimation(0.5f));
			// Hints for the platform in use: PlatformCheck removes the other one.
			Text("Canvas/Controls/Keys", "Move with WASD or the arrow keys").gameObject.Add<PlatformSpecificComponent>(p => { p.UseOn = PlatformCheck.Platform.MouseKeyboard; p.ActiveOnStart = true; });
			Text("Canvas/Controls/Swipe", "Swipe to move").gameObject.Add<PlatformSpecificComponent>(p => { p.UseOn = PlatformCheck.Platform.Touch; p.ActiveOnStart = true; });
			Scenery();
			Make("PlatformChecker").Add<PlatformCheck>();
			Make("SwipeManager").Add<SwipeManager>(m => m.minSwipeLength = 50);
			Make("KeyboardManager").Add<KeyboardManager>();
			var data = Data();
			var units = Make("Units").transform;
			var items = Make("Items").transform;
			data.GetComponent<DataManager>().UnitParent = units;
			var kills = Stack("KilledEnemies", 0.05f);
			var shields = Stack("DestroyedShields", 0.03f);
			Stack("ExplodedBarrels", 0.05f);
			data.GetComponent<SaveManager>().KilledEnemiesParent = kills;
			data.GetComponent<SaveManager>().DestroyedSheildsParent = shields;

			var prefabs = LevelPrefabs();
			var load = data.GetComponent<LoadManager>();
			load.Set("_exit", prefabs["Exit"]);
			load.Set("_upgradeTile", prefabs["UpgradeTile"]);
			load.Set("_takenTiles", prefabs.Values.Where(p => p.GetComponent<Obstacle>()).ToList());
			load.Set("_nonTakenTiles", prefabs.Values.Where(p => p.GetComponent<Decoration>()).ToList());
			load.Set("_items", prefabs.Values.Where(p => p.GetComponent<Item>()).ToList());
			load.Set("_unitPrefabs", prefabs.Values.Where(p => p.GetComponent<Enemy>()).ToList());
			load.Set("_shieldPrefab", prefabs["Shield"]);
			load.BarrelPrefab = prefabs["Barrel"];
			foreach (var character in Characters) load.Set(character, prefabs[character]);
			load.ItemParent = items;

			Make("PCGCellGenerator").Add<PCGCellGenerator>(g =>
			{
				g.CellPrefab = prefabs["MySquare"];
				g.Heroes = Characters.Select(c => prefabs[c]).ToList();
				g.Enemies = prefabs.Values.Where(p => p.GetComponent<Enemy>()).ToList();
				g.EnemyAmount = 4;
				g.Items = prefabs.Values.Where(p => p.GetComponent<Item>()).ToList();
				g.Obstacles = prefabs.Values.Where(p => p.GetComponent<Obstacle>()).ToList();
				g.Decorations = prefabs.Values.Where(p => p.GetComponent<Decoration>()).ToList();
				g.Exit = prefabs["Exit"];
				g.UpgradeTile = prefabs["UpgradeTile"];
				g.Barrel = prefabs["Barrel"];
			});

			var players = Make("Players");
			players.Child("HumanPlayer").Add<HumanPlayer>(p => p.PlayerNumber = 0);
			players.Child("NaiveAiPlayer").Add<NaiveAiPlayer>(p => p.PlayerNumber = 1);

			var grid = Make(gridName);
			Make(gridName + "/GridSprite").Add<SpriteRenderer>();
			Make(gridName + "/GridSprite").Add<RandomGrid>();
			var lives = Make("Canvas/Lives").Add<Hearts>(h =>
			{
				h.Align = Hearts.Alignment.horizontal;
				h.Set("_heart", Prefab("Heart", heart =>
				{
					heart.Add<Image>();
					heart.Add<Heart>(x => { x.Set("_full", Sprite("HeartFull")); x.Set("_depleted", Sprite("HeartEmpty")); });
				}));
			});
			var upgrades = UpgradeMenu();
			var abilityButtons = new[] { "Jump", "Range", "Heal", "Item" }.Select(AbilityButton).ToList();
			grid.Add<CellGrid>(c =>
			{
				c.GameMode = mode;
				c.GridWidth = width;
				c.GridHeight = height;
				c._transition = grid.Add<TransitionEffects>();
				c.PlayersParent = players.transform;
				c.UpgradesParent = upgrades.transform.Find("Choices");
				c.Lives = lives;
				c.AbilityButtons = abilityButtons;
			});
			Menus(functions);
			return prefabs;
		}

		/// <summary>The scenery around the board, each piece with the effect script that moves,
		/// tints or switches it.</summary>
		static void Scenery()
		{
			var scenery = Make("Scenery");
			GameObject Piece(string name, params Type[] components)
			{
				var piece = scenery.Child(name);
				foreach (var c in components) piece.AddComponent(c);
				return piece;
			}
			Piece("Windmill").Add<Rotate>(r => r.rotateSpeed = 20);
			Piece("Rays").Add<RotateRays>();
			Piece("Cactus").Add<Wiggle>();
			Piece("Shrooms").Add<Shrooms>();
			Piece("Lamp", typeof(Light)).Add<Flicker>();
			Piece("Sign", typeof(SpriteRenderer)).Add<Fader>(f => f.wait = 1);
			Piece("Coin").Add<Pulsater>();
			Piece("Water").Add<SimpleWave>();
			Piece("Ripples").Add<SimpleWave2>();
			Piece("Boat").Add<Buoyancy>();
			Piece("Star").Also(t => t.transform.localPosition = Vector3.up).Add<FallingStar>(f => { f.target = Piece("Sky").transform; f.speed = 1; });
			Piece("Campfire").Add<Fire>();
			Piece("Stones", typeof(SpriteRenderer)).Add<GlowStones>();
			var materials = Enumerable.Range(0, 6).Select(i => new Material { name = "Land" + i }).ToArray();
			Piece("Crystal", typeof(SpriteRenderer)).Add<GlowMaterial>(g => { g.color = Color.white; g.material4 = materials[4]; });
			var ground = Piece("Ground", typeof(SpriteRenderer));
			ground.Add<materialSwitcher>(m => { for (int i = 0; i < 6; i++) m.Set("material" + i, materials[i]); });
			ground.Add<Material4>(m => m.Set("material4", materials[4]));
			ground.Add<RenderOrder>(r => r.renderOrder = -5);
			Piece("Trees", typeof(SpriteRenderer)).Add<ObjectSwitcher>(o => { for (int i = 0; i < 6; i++) o.Set("object" + i, Piece("Trees/Land" + i).Also(t => t.SetActive(false))); });
			Piece("Rocks").Add<RandomBoard>(r => r.allChildren = Enumerable.Range(0, 3).Select(i => Piece("Rocks/Rock" + i).Also(t => t.SetActive(false))).ToArray());
			Piece("Bush").Add<RandomRotate>();
			Piece("Dust", typeof(ParticleSystem), typeof(Renderer)).Add<ParticleRenderOrder>(r => r.renderOrder = 5);
			Piece("Leaves").Add<ShowLeafs>();
			Piece("Leaves").Add<LeafParticles>();
			Piece("Leaves").Add<DisableParticles>(d => d.particles = Piece("Leaves/Particles"));
			Piece("Overlay").Add<ParticlesDisplayer>(d => d.imageTransform = new GameObject("Image", typeof(RectTransform)).Also(i => i.transform.SetParent(Piece("Overlay").transform)).GetComponent<RectTransform>());
		}

		static GameObject Also(this GameObject go, Action<GameObject> with) { with(go); return go; }

		static Transform Stack(string name, float slot)
		{
			var go = Make(name);
			go.Add<KillStacks>(k => { k.Direction = KillStacks.StackDirection.Horizontal; k.Speed = 2f; k.SlotDistance = slot; k.Size = 5; });
			return go.transform;
		}

		/// <summary>An ability button with its Cross, Icon and Restock children and its count text.</summary>
		static Button AbilityButton(string ability)
		{
			var path = "Canvas/" + ability + "Button";
			var button = Button(path, "", null);
			foreach (var child in new[] { "Cross", "Icon", "Restock" }) Image(path + "/" + child, child == "Icon");
			return button;
		}

		/// <summary>The upgrade menu, closed until the upgrade tile opens it: per ability its
		/// standard and advanced upgrades and a restock.</summary>
		static GameObject UpgradeMenu()
		{
			var menu = Make("Canvas/Upgrades", false);
			foreach (var ability in Abilities)
			{
				var group = "Choices/" + ability + "Buttons";
				var kind = (global::Upgrades.Abilities)System.Enum.Parse(typeof(global::Upgrades.Abilities), ability);
				// Labels show the value after the upgrade: UpgradeValue + times used + 1.
				Upgrade(group + "/Restock", "Refill " + ability, kind, global::Upgrades.Upgrade.Restock, 0, 0, false);
				Upgrade(group + "/Standard/Capacity", ability + " holds <upgrade>", kind, global::Upgrades.Upgrade.Capacity, 3, 3, false);
				Upgrade(group + "/Standard/Pickup", ability == "Heal" ? "<upgrade> hearts" : ability + " items give <upgrade>", kind, global::Upgrades.Upgrade.Pickup, ability == "Heal" ? 3 : 1, 2, false);
				Upgrade(group + "/Standard/Ability", ability == "Heal" ? "Heal <upgrade> a time" : ability + " reaches <upgrade>", kind, global::Upgrades.Upgrade.Ability, ability == "Heal" ? 1 : ability == "Jump" ? 2 : 3, 2, false);
				var perks = new[] { " gets one more on each upgrade", " is refilled by a triple hit", " gives an extra turn" };
				for (int i = 1; i <= 3; i++)
					Upgrade(group + "/Advanced/Perk" + i, ability + perks[i - 1], kind, (global::Upgrades.Upgrade)System.Enum.Parse(typeof(global::Upgrades.Upgrade), "AdvancedUpgrade" + i), 0, 1, true);
			}
			menu.Add<UpgradeController>(u =>
			{
				u.Exit = Button("Canvas/Upgrades/Exit", "CLOSE", u.Close).GetComponent<Image>();
				u.yValues = new List<float> { 150, 100, 50, 0, -50, -100 };
				u.yDistance = 50;
				u.ForceUpgradeLevels = new[] { 5, 10, 15 };
			});
			return menu;
		}

		static void Upgrade(string path, string label, global::Upgrades.Abilities ability, global::Upgrades.Upgrade method, int value, int max, bool advanced)
		{
			// Every upgrade waits out of sight until the menu flies it in.
			path = "Canvas/Upgrades/" + path;
			var button = Button(path, label, null);
			button.transform.localPosition = new Vector3(0, -500);
			if (method == global::Upgrades.Upgrade.Restock)
			{
				// A refill shows Icon, Text and Text1 while the ability can take it, Icon2, Text2 and
				// Text3 while it is full.
				Image(path + "/Icon");
				Text(path + "/Text1", "REFILL");
				Image(path + "/Icon2", false);
				Text(path + "/Text2", ability + " is full", false);
				Text(path + "/Text3", "NOT AVAILABLE", false);
			}
			var upgrade = button.gameObject.Add<global::Upgrades>(u => { u.Ability = ability; u.Method = method; u.UpgradeValue = value; u.Max = max; u.advancedUpgrade = advanced; });
			button.onClick.AddListener(() => { upgrade.UseUpgrade(); UpgradeController.Instance.Close(); });
		}

		/// <summary>The menus and overlays over the board.</summary>
		static void Menus(ButtonFunctions functions)
		{
			var canvas = Make("Canvas");
			Button("Canvas/GCButton", "ACHIEVEMENTS", null);
			Button("Canvas/PauseButton", "PAUSE", () => canvas.transform.Find("PauseMenu").gameObject.SetActive(true));

			var gameOver = Make("Canvas/GameOverMenu");
			var retry = Button("Canvas/GameOverMenu/Retry", "RETRY", functions.Retry).gameObject;
			var newGame = Button("Canvas/GameOverMenu/NewGame", "NEW GAME", functions.StartNewGame).gameObject;
			var menu = Button("Canvas/GameOverMenu/Menu", "MENU", functions.OpenMain).gameObject;
			gameOver.Add<Exit>(e =>
			{
				e.Set("_children", new List<GameObject> { retry, newGame, menu });
				e.Set("_inMenuPositions", new List<Vector2> { new Vector2(0, 100), new Vector2(0, 0), new Vector2(0, -100) });
				e.Set("_leaderBoard", Text("Canvas/GameOverMenu/LeaderBoard"));
			});
			gameOver.SetActive(false);

			var score = Make("Canvas/ScoreMenu");
			score.Add<ScoreMenu>(s => { s.ScoreText = Text("Canvas/ScoreMenu/Score/Text"); s.Title = Text("Canvas/ScoreMenu/Title", "SCORE"); s.Cross = Image("Canvas/ScoreMenu/Cross"); });
			Button("Canvas/ScoreMenu/Close", "CLOSE", score.GetComponent<ScoreMenu>().CallClose);
			score.SetActive(false);

			var pause = Make("Canvas/PauseMenu");
			Text("Canvas/PauseMenu/PausedText", "PAUSED");
			var pauseButtons = Make("Canvas/PauseMenu/Buttons");
			var resume = Button("Canvas/PauseMenu/Buttons/Resume", "RESUME", null).gameObject;
			var settings = Button("Canvas/PauseMenu/Buttons/Settings", "SETTINGS", null).gameObject;
			var scoreButton = Button("Canvas/PauseMenu/Buttons/Score", "SCORE", null).gameObject;
			var toMenu = Button("Canvas/PauseMenu/Buttons/Menu", "MENU", functions.OpenMain).gameObject;
			var pauseMenu = pause.Add<Pause>(p =>
			{
				p.Set("_buttonParent", pauseButtons);
				p.Set("_inMenuPositions", new List<Vector2> { new Vector2(0, 150), new Vector2(0, 50), new Vector2(0, -50), new Vector2(0, -150) });
				p.Set("_outMenuPosition", new Vector2(0, -500));
				p.ScoreMenu = score;
				p.SettingsMenu = SettingsMenu();
				p.FlyInSpeed = 10f;
				p.Title = Text("Canvas/PauseMenu/Title", "PAUSE");
			});
			resume.GetComponent<Button>().onClick.AddListener(() => pauseMenu.Close("Game"));
			settings.GetComponent<Button>().onClick.AddListener(() => pauseMenu.Close("Settings"));
			scoreButton.GetComponent<Button>().onClick.AddListener(() => pauseMenu.Close("Score"));

			var overview = Make("Canvas/UpgradeOverview");
			overview.Add<UpgradeOverview>(o =>
			{
				o.parent = overview;
				o.Exit = Image("Canvas/UpgradeOverview/Exit");
				o.Title = Text("Canvas/UpgradeOverview/Title", "UPGRADES");
				o.HealText = Text("Canvas/UpgradeOverview/Heal/Pane/Text");
				o.RangeText = Text("Canvas/UpgradeOverview/Range/Pane/Text");
				o.JumpText = Text("Canvas/UpgradeOverview/Jump/Pane/Text");
				var tabs = Abilities.Select(a => Make("Canvas/UpgradeOverview/" + a)).ToList();
				foreach (var tab in tabs) Button("Canvas/UpgradeOverview/" + tab.name + "/Tab", tab.name.ToUpper(), () => o.SwitchTabs(tab));
				o.Set("_tabs", tabs);
				o.Set("_beginTab", tabs[0]);
				o.Set("_outMenuPosition", new Vector2(0, -500));
			});
			Button("Canvas/UpgradeOverview/Close", "CLOSE", overview.GetComponent<UpgradeOverview>().Close);
			overview.SetActive(false);
			Button("Canvas/OverviewButton", "UPGRADES", () => overview.SetActive(true));

			Make("Canvas/Continue", false).Add<Continue>();
			Button("Canvas/Continue/Revive", "REVIVE", () => canvas.transform.Find("Continue").GetComponent<Continue>().UseRevive());
			Button("Canvas/Continue/Close", "GIVE UP", () => CellGrid.Instance.closeMenu());
			// The shop: revives and restocks, and the full game while it is not bought.
			Make("Canvas/ReviveOverlay", false);
			Make("Canvas/ReviveOverlayFG", false);
			Shop("Canvas/ReviveOverlayFG/FullGame", "01", "FULL GAME", p => p.BuyNonConsumable);
			foreach (var (id, grant) in new (string, Func<CompleteProject.Purchaser, UnityEngine.Events.UnityAction>)[] { ("revive5", p => p.BuyRevive5), ("revive12", p => p.BuyRevive12), ("revive30", p => p.BuyRevive30), ("revive40", p => p.BuyRevive40) })
				Shop("Canvas/ReviveOverlay/" + id, id, id.ToUpper(), grant);
			Shop("Canvas/ReviveOverlayFG/revive5", "revive5", "REVIVE5", p => p.BuyRevive5);
			foreach (var overlay in new[] { "ReviveOverlay", "ReviveOverlayFG" })
				Button("Canvas/" + overlay + "/Close", "GIVE UP", () => CellGrid.Instance.closeMenu());
			var free = Make("Canvas/FreeRevives", false).Add<FreeRevives>();
			Button("Canvas/FreeRevives/Claim", "FREE REVIVES", free.FreeStuff);
			Button("Canvas/FreeRevives/Close", "GIVE UP", () => CellGrid.Instance.closeMenu());

			var itemOverlay = Make("ItemOverlay").Add<ItemOverlay>(o =>
			{
				o.Overlay = Make("Canvas/ItemOverlay", false);
				o.Overlay2 = Make("Canvas/ItemOverlay2", false);
				o.FreeOverlay = Make("Canvas/FreeRestocks", false);
			});
			Shop("Canvas/ItemOverlay/FullGame", "01", "FULL GAME", p => p.BuyNonConsumable);
			Shop("Canvas/ItemOverlay/restock10", "restock10", "RESTOCK10", p => p.BuyRestock10);
			foreach (var (id, grant) in new (string, Func<CompleteProject.Purchaser, UnityEngine.Events.UnityAction>)[] { ("restock10", p => p.BuyRestock10), ("restock25", p => p.BuyRestock25), ("restock60", p => p.BuyRestock60), ("restock80", p => p.BuyRestock80) })
				Shop("Canvas/ItemOverlay2/" + id, id, id.ToUpper(), grant);
			var freeRestocks = Make("Canvas/FreeRestocks").Add<FreeRestocks>();
			Button("Canvas/FreeRestocks/Claim", "FREE RESTOCKS", freeRestocks.FreeStuff);
			foreach (var overlay in new[] { "ItemOverlay", "ItemOverlay2", "FreeRestocks" })
				Button("Canvas/" + overlay + "/Close", "CLOSE", itemOverlay.CallLighten);
			Make("PurchaseChecker").Add<PurchaseChecker>(p => { p.Overlay1 = Make("Canvas/ItemOverlay"); p.Overlay2 = Make("Canvas/ReviveOverlayFG"); });
			Make("Canvas/Restocks").Add<Restocks>(r => r.restocksLeft = Text("Canvas/Restocks/Text"));
			Make("Canvas/Revives").Add<Revives>(r => r.revivesLeft = Text("Canvas/Revives/Text"));
			Make("Canvas/Continue/RevivesRemaining").Add<RevivesRemaining>(r => r.revivesLeft = Text("Canvas/Continue/RevivesRemaining/Text"));
		}

		/// <summary>The prefabs of a level, by name: the cell, the hero, the enemies, items,
		/// obstacles, decorations, exit, upgrade tile, barrel and the effects they spawn.</summary>
		static Dictionary<string, GameObject> LevelPrefabs()
		{
			var p = new Dictionary<string, GameObject>();
			var effect = Prefab("Poof", go => { go.Add<SpriteRenderer>(); go.Add<ParticleSystem>(); });
			var bullet = Prefab("Bullet", go => { go.tag = "Bullet"; go.Add<Rigidbody>(); go.Add<BoxCollider>(); go.Add<Bullet>(); });
			p["MySquare"] = Prefab("MySquare", go =>
			{
				go.Add<SpriteRenderer>();
				go.Add<BoxCollider>();
				go.Add<MySquare>(c => c.MovementCost = 3);
				go.Child("Highlighter").Add<SpriteRenderer>();
				go.Child("Highlighter (1)").Add<SpriteRenderer>();
			});
			// The six heroes, all named "Lumberman"; each looks like its character.
			foreach (var character in Characters)
				p[character] = Prefab("Lumberman", go =>
				{
					var model = UnitBody(go, "Move", "Jump", "Range", "Heal");
					go.GetComponent<SpriteRenderer>().sprite = Sprite(character);
					model.Add<MeshCollider>();
					go.Child("Collider").Add<BoxCollider>();
					go.Add<MyHero>(h => { h.HitPoints = 3; h.TotalHitPoints = 3; h.AttackRange = 2; h.AttackFactor = 1; h.Model = model; h.ButtonScaler = new Vector2(0.2f, 0.2f); });
					go.Add<HeroAnimator>(a => { Animate(a, go, effect, bullet); a.ModelRigid = model.Add<Rigidbody>(); a.shadow = go.transform.Find("Shadow").gameObject; });
				});
			var enemies = new[] { ("YellowSoldier", Enemy.Types.Yellow, 1), ("BlueSoldier", Enemy.Types.Blue, 2), ("OrangeSoldier", Enemy.Types.Orange, 2), ("RedSoldier", Enemy.Types.Red, 3) };
			foreach (var (name, type, range) in enemies)
				p[name] = Prefab(name, go =>
				{
					var model = UnitBody(go, "Black", "Stunned", "Normal");
					model.Child("Shield/ShieldBase");
					Enemy enemy = type == Enemy.Types.Blue ? go.Add<BlueEnemy>() : go.Add<Enemy>();
					enemy.Type = type; enemy.HitPoints = 2; enemy.AttackRange = range; enemy.AttackFactor = 1; enemy.StunDuration = 1;
					go.Add<EnemyAnimator>(a => { Animate(a, go, effect, bullet); a.StunJumpTimes = 1; a.StunJumpSpeed = 4; a.StunJumpHeight = 10; a.StunShakeSpeed = 4; });
				});
			foreach (var (name, kind) in new[] { ("Medkit", Item.Items.Medkit), ("Shoes", Item.Items.Shoes), ("Bullet", Item.Items.Bullet) })
				p[name] = Prefab(name, go => { go.Add<SpriteRenderer>(); go.Add<Rigidbody>(); go.Add<BoxCollider>(); go.Add<Item>(i => { i.Name = kind; i.SpawnRate = 0.5f; i.SpawnAmount = 2; }); });
			foreach (var name in new[] { "Rock", "Cactus" })
				p[name] = Prefab(name, go => { go.Add<SpriteRenderer>(); go.Add<Obstacle>(o => o.SpawnAmount = 2); });
			foreach (var name in new[] { "Grass", "Flowers" })
				p[name] = Prefab(name, go => { go.Add<SpriteRenderer>(); go.Add<Decoration>(d => d.SpawnAmount = 3); });
			p["Exit"] = Prefab("LevelExit", go => { go.Add<SpriteRenderer>(); go.Add<highlightExit>(); });
			p["UpgradeTile"] = Prefab("UpgradeTile", go => { go.Child("Unused").Add<SpriteRenderer>(); go.Child("Used").Add<SpriteRenderer>(); });
			p["Barrel"] = Prefab("Barrel", go =>
			{
				go.Add<SpriteRenderer>();
				go.Child("Shadow").Add<SpriteRenderer>();
				go.Add<ExplosiveBarrel>(b => { b.Radius = 1; b.ExplosionPoof = effect; b.InstaDestroy = true; });
			});
			p["Shield"] = Prefab("Shield", go => go.Add<SpriteRenderer>());
			return p;
		}

		/// <summary>The body that every unit shares: Base/Model/States, a walk direction, a
		/// shadow, a sprite and a voice.</summary>
		static GameObject UnitBody(GameObject go, params string[] states)
		{
			go.Add<SpriteRenderer>();
			go.Add<AudioSource>();
			var model = go.Child("Base/Model");
			model.Add<SpriteRenderer>();
			model.Add<WalkDirection>(w => w.RotationSpeed = 4f);
			foreach (var state in states) model.Child("States/" + state, state == states[0]);
			go.Child("Base/Model/Gun/Muzzle", false);
			go.Child("Base/Model/Gun/Trigger").Add<BoxCollider>();
			go.Child("Shadow").Add<SpriteRenderer>();
			return model;
		}

		static void Animate(UnitAnimator a, GameObject go, GameObject effect, GameObject bullet)
		{
			var model = go.transform.Find("Base/Model");
			a.Base = go.transform.Find("Base").gameObject;
			a.MoveDirection = model.GetComponent<WalkDirection>();
			a.modelRotation = model.gameObject;
			a.GunPos = model.Find("Gun");
			a.bulletPosition = model.Find("Gun").gameObject;
			a.muzzle = model.Find("Gun/Muzzle").gameObject;
			a.Trigger = model.Find("Gun/Trigger").gameObject;
			a.GunSmoke = effect;
			a.bullet = bullet;
			for (int i = 0; i <= 5; i++) { a.Set("SmallJumpPrefab" + i, effect); a.Set("BigJumpPrefab" + i, effect); }
			a.MovementSpeed = 1.5f;
			a.SmallJumpHeightMin = 5; a.SmallJumpHeightMax = 10; a.BigJumpHeight = 30;
			a.AbilityShakeSpeed = 4; a.AbilityJumpShakeHeightMin = 5; a.AbilityJumpShakeHeightMax = 10;
			a.AttackShakeSpeed = 4; a.AttackShakeHeight = 0.02f;
			a.HitShakeHeightMin = 5; a.HitShakeHeightMax = 10;
			a.WiggleSpeed = 4; a.MinWiggle = 5; a.MaxWiggle = 10;
		}
	}
}
