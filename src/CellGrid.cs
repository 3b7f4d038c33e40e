/*
 * Runs one level of a turn-based grid game as a Unity component. It builds the cell grid and
 * gathers players and units, then either restores a saved run or generates a fresh level before
 * starting the first turn. Cell and unit input events go to whichever CellGridState is current,
 * and assigning that state runs the old state's exit hook and the new state's enter hook. Turns
 * rotate through player numbers in EndTurn and PrepareNextPlayer. Progress is kept in DataManager
 * and PlayerPrefs, where the "load" flag decides whether the next Start resumes the run or begins
 * a new one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CellGrid : MonoBehaviour
{
    /// <summary>
    /// Size of one cell in world units, readable only through widthCell and heightCell.
    /// </summary>
    private float _widthCell = 0.1568f;
    private float _heightCell = 0.1568f;

    public int GridWidth;
	public int GridHeight;

	/// <summary>
	/// Start, EndLevel, EndTurn and EndGame branch on this mode for loading, level generation, stat
	/// saving and counters.
	/// </summary>
	public GameModes GameMode;

	public Text TutorialText;

	#region Field Variables

	[Space(10)]
	private CellGridState _cellGridState;
	public CellGridState LastState;

	[SerializeField] public TransitionEffects _transition;

	/// <summary>
	/// True only while Start runs; it is cleared right after StartGame is started.
	/// </summary>
	public bool Booting;
	public Transform PlayersParent;
	public Cell Highlighted;

	public MyHero Hero;

	public List<Upgrades> Upgrades;
	public Transform UpgradesParent;

	public Hearts Lives;

	public List<Button> AbilityButtons;

	public bool ClosingGame = false;

	private bool _allowQuitting = false;

	/// <summary>
	/// When EndTurn finds this set, it advances one extra player number and then clears it.
	/// </summary>
	public static bool endingTurn;

	#endregion

	#region Getting object instance

	private static CellGrid _instance = null;
	/// <summary>
	/// Looks up the grid lazily by trying the object names "CellGrid", "CellGridTutorial" and
	/// "CellGridQuick" in that order; if none exist it returns null, and the lookup is retried on
	/// the next access.
	/// </summary>
	public static CellGrid Instance
	{
		get
		{
			if (_instance == null)
			{
				var gameObject = GameObject.Find("CellGrid");
				if (gameObject == null) gameObject = GameObject.Find("CellGridTutorial");
				if (gameObject == null) gameObject = GameObject.Find("CellGridQuick");
				if (gameObject != null)
				{
					_instance = gameObject.GetComponent<CellGrid>();
				}
			}
			return _instance;
		}
	}

	/// <summary>
	/// Throws when Instance is null because no grid object was found.
	/// </summary>
	public static MyHero GetHero()
	{
		return Instance.Hero;
	}

	#endregion

	#region Props, events and delegetes

	public event EventHandler GameStarted;
	public event EventHandler GameEnded;
	public event EventHandler TurnEnded;

	/// <summary>
	/// The setter exits the old state, stores the new one, then enters it; assigning null throws
	/// when OnStateEnter is called.
	/// </summary>
	public CellGridState CellGridState
    {
        get { return _cellGridState; }
        set
        {
            if (_cellGridState != null)
            {
                _cellGridState.OnStateExit();
            }
            _cellGridState = value;
            _cellGridState.OnStateEnter();
        }
	}

    public float widthCell
    {
        get { return _widthCell; }
	}

    public float heightCell
    {
        get { return _heightCell; }
	}

    public int NumberOfPlayers { get; set; }
	/// <summary>
	/// Does a linear search on each access and returns null if no player has CurrentPlayerNumber.
	/// </summary>
	public Player CurrentPlayer
	{
		get { return Players.Find(p => p.PlayerNumber.Equals(CurrentPlayerNumber)); }
	}
	public int CurrentPlayerNumber { get; set; }

	public bool EndingLevel { get; private set; }

	public List<Player> Players { get; private set; }
	public List<Cell> Cells { get; set; }
	public List<Unit> Units { get; private set; }
	public List<Item> Items { get; private set; }
	public ExplosiveBarrel Explosives { get; set; }

	#endregion

	#region Monobehaviour methods

	// Update is called once per frame
	void Update()
	{
		// After EndLevel sets EndingLevel, every frame checks the transition, and the active scene
		// reloads as soon as darkening is not busy.
		if (EndingLevel)
		{
			if (!_transition.BusyDarkening)
			{
				SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
			}
		}
	}

	/// <summary>
	/// Both platform branches behave the same: the highlighted cell gets its click first, then the
	/// unit standing on that cell, if any, gets its own.
	/// </summary>
	private void OnMouseUp()
	{
		if (PlatformCheck.Instance.CurrentPlatform.Equals(PlatformCheck.Platform.Touch))
		{
			Unit unit = null;
			if (Highlighted != null)
			{
				Highlighted.CallCellClicked();
				 unit = Units.Find(u => u.Cell.Equals(Highlighted));
			}
			if (unit != null)
			{
				unit.CallUnitClicked();
			}
		}
		else
		{
			Unit unit = null;
			if (Highlighted != null)
			{
				Highlighted.CallCellClicked();
				unit = Units.Find(u => u.Cell.Equals(Highlighted));
			}
			if(unit != null)
			{
				unit.CallUnitClicked();
			}
		}
	}

	#endregion

	#region Startup

	// Use this for initialization
	private void Start()
    {
		UpgradeController.SetUpgrades();
		var activeScene = SceneManager.GetActiveScene().name;
		Booting = true;

		// A saved level of 0 is raised to 1, so the level checks below treat the run as its first
		// level.
		if(DataManager.GetInt(DataManager.SaveData.level) == 0)
		{
			DataManager.SetValue(DataManager.SaveData.level, 1);
		}
		Players = new List<Player>();
		Units = new List<Unit>();
		Items = new List<Item>();
		// The grid has to exist before cell events are wired and before units can be placed on
		// cells.
		Cells = PCGCellGenerator.Instance.GenerateGrid();

		foreach (Cell cell in Cells)
		{
			cell.CellClicked += OnCellClicked;
			cell.CellHighlighted += OnCellHighlighted;
			cell.CellDehighlighted += OnCellDehighlighted;
		}

		var load = DataManager.GetString(DataManager.SaveData.load);
		// An empty "load" value is stored as "False", so the bool.Parse calls below get a parsable
		// string.
		if(load.Length == 0)
		{
			DataManager.SetValue(DataManager.SaveData.load, "False");
		}
		
		// The tutorial never resumes a save; if Load leaves Loading true, scene index 1 is loaded
		// instead.
		if (bool.Parse(DataManager.GetString(DataManager.SaveData.load)) && !GameMode.Equals(GameModes.Tutorial))
		{
			LoadManager.Instance.Load();
			if(LoadManager.Instance.Loading)
				SceneManager.LoadScene(1);
		}

		// Each child of PlayersParent should carry a Player; other children are logged and
		// skipped, so NumberOfPlayers counts only valid players.
		for (int i = 0; i < PlayersParent.childCount; i++)
		{
			Player player = PlayersParent.GetChild(i).GetComponent<Player>();

			if (player != null)
			{
				Players.Add(player);
			}
			else
			{
				Debug.LogError("Invalid object in Players Parent game object");
			}
		}

		NumberOfPlayers = Players.Count;
		
			// Pre-placed units are registered for fresh runs and in every tutorial; procedural
			// generation runs only for fresh runs outside the tutorial.
			if (!bool.Parse(DataManager.GetString(DataManager.SaveData.load)) || GameMode.Equals(GameModes.Tutorial))
			{
				PCGCellGenerator.Instance.CheckPreSpawnedUnits();
			}
		
		if(!bool.Parse(DataManager.GetString(DataManager.SaveData.load)) && !GameMode.Equals(GameModes.Tutorial))
		{
			PCGCellGenerator.Instance.GenerateLevel();
			
		}

		// Only units already in Units at this point are subscribed, so the generator or loader
		// above must have filled the list.
		foreach (var unit in Units)
		{
			unit.UnitClicked += OnUnitClicked;
		}

		// Needs a unit named exactly "Lumberman" that carries MyHero; otherwise this line throws.
		Hero = Units.Find(u => u.name.Equals("Lumberman")).GetComponent<MyHero>();
		if (GameMode.Equals(GameModes.Tutorial))
		{
			// Tutorial items are the children of the "Items" object, each initialized against the
			// grid; index i matches the list position because every child is added.
			var list = new List<Item>();
			for (int i = 0; i < GameObject.Find("Items").transform.childCount; i++)
			{
				list.Add(GameObject.Find("Items").transform.GetChild(i).GetComponent<Item>());
				list[i].InitializeItem(Cells);
			}
			Items = list;
		}

		// Hero stats are recorded only on a fresh first level outside the tutorial; from level 1
		// up, saved stats are then applied back to the hero and upgrades are loaded.
		if (DataManager.GetInt(DataManager.SaveData.level) == 1 && !bool.Parse(DataManager.GetString(DataManager.SaveData.load)) && !GameMode.Equals(GameModes.Tutorial))
		{
			DataManager.Instance.UpdateStats(Units.Find(u => u.name.Equals("Lumberman")).GetComponent<MyHero>());
		}

		if (!bool.Parse(DataManager.GetString(DataManager.SaveData.load)))
		{
			// On a fresh start, each player-1 unit turns to face the hero's cell.
			Units.FindAll(u => u.PlayerNumber.Equals(1)).ForEach(u => 
			{
				u.Animator.MoveDirection.CallRotate(Hero.Cell);
			});
		}

		if (DataManager.GetInt(DataManager.SaveData.level) >= 1 && !GameMode.Equals(GameModes.Tutorial))
		{
			DataManager.Instance.ApplyStats(Units.Find(u => u.name.Equals("Lumberman")).GetComponent<MyHero>());
			LoadManager.Instance.LoadUpgrades(UpgradesParent);
		}

		LoadManager.Instance.LoadUpgradeOverview();

		// CellPre records each unit's starting cell.
		for (int i = 0; i < Units.Count; i++)
		{
			Units[i].CellPre = Units[i].Cell;
		}

		// StartGame's body runs up to its single yield inside this call, so the first turn begins
		// before Booting is cleared.
		StartCoroutine(StartGame());

		Booting = false;
	}

	private IEnumerator WaitForSaving()
	{
		yield return new WaitUntil(SavingDone);
	}

	/// <summary>
	/// Returns true when at least one player-1 unit is still rotating, and false when there are
	/// none.
	/// </summary>
	public bool NoEnemiesRotating()
	{
		bool check = false;
		foreach (Unit unit in Units.FindAll(u => u.PlayerNumber.Equals(1)))
		{
			if (unit.Animator.MoveDirection.Rotating)
				check = true;
		}
		return check;
	}

	/// <summary>
	/// WaitForSaving resumes once this returns true, that is once SaveManager reports Saving.
	/// </summary>
	private bool SavingDone()
	{
		return SaveManager.Instance.Saving;
	}

	private IEnumerator WaitForLoading()
	{
		yield return new WaitUntil(LoadingDone);
	}

	/// <summary>
	/// WaitForLoading resumes once LoadManager reports Loading.
	/// </summary>
	private bool LoadingDone()
	{
		return LoadManager.Instance.Loading;
	}

	private IEnumerator WaitForTransition()
	{
		yield return new WaitUntil(TransitionDone);
	}

	private bool TransitionDone()
	{
		return !_transition.BusyDarkening;
	}

	#endregion

	#region Events/State Handling
	private void OnCellDehighlighted(object sender, EventArgs e)
	{
		CellGridState.OnCellDeselected(sender as Cell);
	}

	private void OnCellHighlighted(object sender, EventArgs e)
	{
		CellGridState.OnCellSelected(sender as Cell);
	}

	private void OnCellClicked(object sender, EventArgs e)
	{
		CellGridState.OnCellClicked(sender as Cell);
	}

	private void OnUnitClicked(object sender, EventArgs e)
	{
		CellGridState.OnUnitClicked(sender as Unit);
	}

	public void OnUnitDestroyed(Unit sender, Unit killer)
	{
		// Unlike an enemy, the hero is not taken out of Units here; its death plays an animation and
		// clears the load flag, so the next launch does not resume a lost run.
		if (sender.Equals(GameObject.Find("Lumberman").GetComponent<MyHero>()))
		{
			var anim = (HeroAnimator)sender.Animator;
			anim.CallDeathAnimation(this.Hero.Cell, killer.Cell);
			DataManager.SetValue(DataManager.SaveData.load, "False");
		}
		else
		{
			Units.Remove(sender);
		}
	}
	/// <summary>
	/// Matches OnUnitDestroyed but plays the hero's second death animation.
	/// </summary>
	public void OnUnitDestroyed2(Unit sender, Unit killer)
	{
		if (sender.Equals(GameObject.Find("Lumberman").GetComponent<MyHero>()))
		{
			var anim = (HeroAnimator)sender.Animator;
			anim.CallDeathAnimation2(this.Hero.Cell, killer.Cell);
			DataManager.SetValue(DataManager.SaveData.load, "False");
		}
		else
		{
			Units.Remove(sender);
		}
	}

	/// <summary>
	/// Shows the game-over menu, resets two counters in Main mode, locks input with a menu state
	/// and marks the game as ended in DataManager.
	/// </summary>
	public void EndGame()
	{
		GameObject.Find("Canvas").transform.Find("GameOverMenu").gameObject.SetActive(true);

		if (this.GameMode.Equals(GameModes.Main))
		{
			PlayerPrefs.SetInt("AchievementCounter", 0);
			PlayerPrefs.SetInt("LandCounter", 0);
		}

		CellGridState = new CellGridStateMenu(this, CellGridState);
		DataManager.Instance.GameEnded = true;
	}
	/// <summary>
	/// Picks revive UI from PlayerPrefs, where missing keys read as 0: FreeRevives 1, Revives 0 and
	/// PurchasedGame 0 show ReviveOverlayFG; FreeRevives 1 with Revives 2 shows Continue;
	/// FreeRevives 0 shows the FreeRevives panel.
	/// </summary>
	public void EndGame2()
	{
		if (PlayerPrefs.GetInt("FreeRevives") == 0 || !PlayerPrefs.HasKey("FreeRevives"))
		{
			GameObject.Find("Canvas").transform.Find("FreeRevives").gameObject.SetActive(true);

		}
		if(PlayerPrefs.GetInt("Revives") == 0 || !PlayerPrefs.HasKey("Revives"))
        {
			if (PlayerPrefs.GetInt("FreeRevives") == 1)
			{
				if(PlayerPrefs.GetInt("PurchasedGame") == 0 || !PlayerPrefs.HasKey("PurchasedGame"))
					GameObject.Find("Canvas").transform.Find("ReviveOverlayFG").gameObject.SetActive(true);
				else if (PlayerPrefs.GetInt("PurchasedGame") == 1)
					GameObject.Find("Canvas").transform.Find("ReviveOverlay").gameObject.SetActive(true);
			}

		}
		else if (PlayerPrefs.GetInt("Revives") > 0 && PlayerPrefs.GetInt("FreeRevives") == 1)
		{
			GameObject.Find("Canvas").transform.Find("Continue").gameObject.SetActive(true);
		}

		CellGridState = new CellGridStateMenu(this, CellGridState);
	}
	/// <summary>
	/// When the player declines a revive, the hero's hit points are set to 0, the game ends, and
	/// the revive panels are hidden shortly after.
	/// </summary>
	public void closeMenu()
    {
		MyHero.dontJump = false;
		Hero.HitPoints = 0;
		EndGame();
		
		StartCoroutine(CloseMenu());
	}
	/// <summary>
	/// After 0.05 s hides every revive panel; Canvas needs each named child, or Find returns null
	/// and this throws.
	/// </summary>
	private IEnumerator CloseMenu()
    {
		yield return new WaitForSeconds(0.05f);
        GameObject.Find("Canvas").transform.Find("Continue").gameObject.SetActive(false);
		GameObject.Find("Canvas").transform.Find("ReviveOverlay").gameObject.SetActive(false);
		GameObject.Find("Canvas").transform.Find("ReviveOverlayFG").gameObject.SetActive(false);
		GameObject.Find("Canvas").transform.Find("FreeRevives").gameObject.SetActive(false);
	}
	public IEnumerator StartGame()
	{
		// OnStateEnter runs twice here, once from the setter and once directly.
		CellGridState = new CellGridStateMenu(this, CellGridState);
		CellGridState.OnStateEnter();
		UpgradeController.Instance.cell = Cells.Find(c => c.IsUpgrade);
		UpgradeController.Instance.DeactivateUpgradeTile();


		Lives.InitializingLives();

		DataManager.Instance.GameEnded = false;

		DataManager.Instance.UpdateStats(Hero);

		GameStarted?.Invoke(this, new EventArgs());
		// The first turn goes to the saved player number: all of that player's units get
		// OnTurnStart and the matching Player plays, which throws if no Player has that number.
		int currentPlayerNum = DataManager.GetInt(DataManager.SaveData.currentPlayer);
		_transition.CallLevelLighten(0f, 0.025f);
		Units.FindAll(u => u.PlayerNumber.Equals(currentPlayerNum)).ForEach(u =>
		{
			u.OnTurnStart();
		});
		Players.Find(p => p.PlayerNumber.Equals(currentPlayerNum)).Play(this);
		yield return null;
	}

	/// <summary>
	/// Checks darkening only; NotTransitioning also requires lightening to be finished.
	/// </summary>
	public bool NotTransitioned()
	{
		return !_transition.BusyDarkening;
	}

	public bool NotTransitioning()
	{
		return !_transition.BusyDarkening && !_transition.BusyLightening;
	}

	public void CallEndLevel()
	{
		StartCoroutine(EndLevel());
	}

	/// <summary>
	/// Sets EndingLevel so Update reloads the scene once darkening ends, clears saved world and
	/// enemy positions and the load flag, increases the level and resets the saved player to 0,
	/// then darkens and loads the next Main or Quick scene; the tutorial stops after darkening.
	/// </summary>
	public IEnumerator EndLevel()
	{
		if (this.GameMode.Equals(GameModes.Main))
		{
			PlayerPrefs.SetInt("LandCounter", (PlayerPrefs.GetInt("LandCounter") + 1));
		}
		PlayerPrefs.SetInt("Rolling", 0);

		EndingLevel = true;

		CellGridState = new CellGridStateMenu(Instance, CellGridState);
		
		DataManager.Instance.UpdateStats(Units.Find(u => u.name.Equals("Lumberman")).GetComponent<MyHero>());

		DataManager.Delete(DataManager.SaveData.world);
		DataManager.Delete(DataManager.EnemyData.position);
		DataManager.SetValue(DataManager.SaveData.load, "False");
		DataManager.AddValue(DataManager.SaveData.level, 1);
		AchievementManager.Instance.OnLevelEndAchievement();
		DataManager.SetValue(DataManager.SaveData.currentPlayer, 0);


		yield return  StartCoroutine(_transition.LevelDarken(0.025f));

		if (GameMode.Equals(GameModes.Main))
		{
			SceneChecker.Instance.LoadMain();
			AchievementManager.ConsecutiveKills_M = 0;

		}
		else if (GameMode.Equals(GameModes.Quick))
		{

			AchievementManager.ConsecutiveKills_Q = 0;
			SceneChecker.Instance.LoadQuick();
		}
		else
		{
			yield break;
		}
	}

	/// <summary>
	/// Tutorial scenes form the chain Tutorial, Tutorial1, Tutorial2, Tutorial3; after Tutorial3
	/// the generator and tutorial manager are destroyed, Main loads and TutorialDone is set, and
	/// any other scene name does nothing after darkening.
	/// </summary>
	public IEnumerator GoToNextTutorial()
	{
		CellGridState = new CellGridStateMenu(Instance, CellGridState);

		yield return StartCoroutine(_transition.LevelDarken(0.025f));

		var sceneName = SceneManager.GetActiveScene().name;
		
		switch (sceneName)
		{
			case "Tutorial":
				SceneManager.LoadScene("Tutorial1");
				TutorialManager.Instance.Scene++;
				break;
			case "Tutorial1":
				SceneManager.LoadScene("Tutorial2");
					TutorialManager.Instance.Scene++;
				break;
			case "Tutorial2":
				SceneManager.LoadScene("Tutorial3");
				TutorialManager.Instance.Scene++;
				break;
			case "Tutorial3":
				Destroy(PCGCellGenerator.Instance.gameObject);
				Destroy(TutorialManager.Instance.gameObject);
				SceneChecker.Instance.LoadMain();
				PlayerPrefs.SetInt("TutorialDone", 1);
				break;
		}
	}

	public void CallEndTurn()
	{
		StartCoroutine(EndTurn());
	}

	/// <summary>
	/// While the upgrade controller is active, input stays in a menu state; otherwise a
	/// turn-changing state takes over.
	/// </summary>
	public IEnumerator EndTurn()
	{
		if (UpgradeController.Instance.Active)
		{
			CellGridState = new CellGridStateMenu(Instance, CellGridState);
		}
		else
		{
			CellGridState = new CellGridStateTurnChanging(this);
		}
		
		Units.FindAll(u => u.PlayerNumber.Equals(CurrentPlayerNumber)).ForEach(u =>
		{
			u.OnTurnEnd();
			AchievementManager.enemyCount = 0;
		});

		// Waits until every unit's animator reports it is not moving.
		yield return new WaitUntil(NothingMoving);

		// The number advances modulo NumberOfPlayers unless the hero has AdditionTurn while player
		// 0 is current, which gives player 0 another turn; with 2 players, 0 becomes 1 and 1
		// becomes 0.
		if (!Hero.AdditionTurn || !CurrentPlayerNumber.Equals(0))
		{
			
			CurrentPlayerNumber = (CurrentPlayerNumber + 1) % NumberOfPlayers;
		}

		if (!EndingLevel && !DataManager.Instance.GameEnded && !GameMode.Equals(GameModes.Tutorial))
		{
			DataManager.Instance.UpdateStats(Instance.Hero);
			
			if (!Hero.AdditionTurn || !CurrentPlayerNumber.Equals(0))
			{ 
				// With endingTurn set and 2 players, player 1 becomes 0 above and then 1 again
				// here.
				if (endingTurn)
				{
					CurrentPlayerNumber = (CurrentPlayerNumber + 1) % NumberOfPlayers;
					endingTurn = false;
				}
			}
			// On returning to player 0, Finished is cleared on every unit; only player numbers 0
			// and 1 are saved for a resumed run.
			if (CurrentPlayerNumber.Equals(0))
			{
				// Back to the start..
				DataManager.SetValue(DataManager.SaveData.currentPlayer, 0);
				for (int i = 0; i < Units.Count; i++)
				{
					Units[i].Finished = false;
				}
			}
			if (CurrentPlayerNumber.Equals(1))
			{
				DataManager.SetValue(DataManager.SaveData.currentPlayer, 1);
			}
		}

		PrepareNextPlayer();
		yield return null;
	}

	public bool NothingMoving()
	{
		bool check = false;

		foreach (Unit unit in Units)
		{
			if (!unit.Animator.NotMoving())
			{
				check = true;
			}
		}

		return !check;
	}

	/// <summary>
	/// The incoming player's units with 0 hit points are removed instead of starting their turn.
	/// Player 1 is driven through its Player's Play, while any other number saves the game; an
	/// empty Units list does nothing.
	/// </summary>
	public void PrepareNextPlayer()
	{
		if (Units.Count > 0)
		{
			var units = Units.FindAll(u => u.PlayerNumber.Equals(CurrentPlayerNumber));
			foreach (Unit unit in units)
			{
				if (unit.HitPoints == 0)
				{
					if (Instance.Units.Contains(unit))
						Instance.Units.Remove(unit);
				}
				else
				{
					unit.OnTurnStart();
				}	
			}
			if (CurrentPlayerNumber.Equals(1))
			{
				Instance.Players.Find(p => p.PlayerNumber.Equals(CurrentPlayerNumber)).Play(this);
			}
			else
			{
				SaveManager.Instance.Save();
			}
		}
	}

	#endregion

	#region Application state handling
	/// <summary>
	/// On losing focus, enemy animations are fast-forwarded, and if the current side had finished
	/// and anything was fast-forwarded, the player number advances; the load flag is set to "True"
	/// unless a level is ending.
	/// </summary>
	void OnApplicationFocus(bool focus)
	{
		if (!focus) //not in focus
		{
			Instance.ClosingGame = true;
			bool fastForwarded = false;
			bool enemiesFinished = true;
			var units = Units.FindAll(u => u.PlayerNumber.Equals(1));
			for (int i = 0; i < units.Count; i++)
			{
				if (units[i].Animator.FastForwardAnimations())
				{
					fastForwarded = true;
				}
				if (!units[i].Finished)
				{
					enemiesFinished = false;
				}
			}
			// && binds tighter than ||: either player 0 is current and the hero has finished, or
			// player 1 is current and all enemies have finished, which also holds when there are
			// no player-1 units.
			if (CurrentPlayerNumber.Equals(0) && Instance.Hero.Finished || enemiesFinished && CurrentPlayerNumber.Equals(1))
			{
				if (fastForwarded)
				{
					CurrentPlayerNumber = (CurrentPlayerNumber + 1) % NumberOfPlayers;
				}
			}
			if (!EndingLevel)
			{
				DataManager.SetValue(DataManager.SaveData.load, "True");
			}
			else
			{
				DataManager.SetValue(DataManager.SaveData.load, "False");
			}
		}
		else
        {
			ClosingGame = false;
        }
	}
	/// <summary>
	/// A forced new Quick run resets static flags and DataManager first; the save below runs in
	/// every case.
	/// </summary>
	void OnApplicationQuit()
	{
		if(PlayerPrefs.GetInt("ForceNewQuick") == 1 && Instance.GameMode.Equals(GameModes.Quick))
		{
			
			MyHero.dontJump = false;
			AchievementManager.upgradeUsed = false;
			MySquare.dontHighlight = false;
			DataManager.Instance.Restart();
			PlayerPrefs.SetInt("ForceNewQuick", 0);
			
			
		}

		SaveManager.Instance.Save();

	}

	#endregion

	#region CellGrid type enums

	public enum GameModes
	{
		Main,
		Tutorial,
		Quick
	}
	#endregion
}
