/*
 * Tracks in-game feats and turns them into saved achievements, each reported to the Social API at
 * 100 percent and announced by pulsing the GCButton object. OnAttackAchievement takes the attacked
 * enemies and the hero's state, and OnLevelEndAchievement runs at level end; both hand off to the
 * per-feat checks. An achievement counts as earned once DataManager holds non-empty text for it,
 * so DoesNotHaveAchievement and AddAchievement together limit each one to a single award. Static
 * counters hold running totals, and the jump and range totals are also saved as DataManager
 * trackers and reloaded in Start. A separate path, driven by the checkUnlocks flag, unlocks
 * characters on certain days and shows a fading banner.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;
using UnityEngine.UI;

public class AchievementManager : MonoBehaviour
{
    /// <summary>
    /// The three banner fields are looked up again by name inside Unlocked, so any Inspector
    /// assignment is replaced once the banner coroutine runs.
    /// </summary>
    public Text BottomText;
    public Image BottomImage;
    public Image BottomIcon;
	private GameObject AchievementButton;
	/// <summary>
	/// Only read here, by ReachedWithoutUpgrade, which skips all no-upgrade achievements while it
	/// is true; no method in this class sets it.
	/// </summary>
	public static bool upgradeUsed;
	/// <summary>
	/// Update consumes this as a one-shot request: it runs the unlock checks in the frame the flag
	/// is true and then clears it.
	/// </summary>
	public static bool checkUnlocks;
	/// <summary>
	/// Written by MultiKill with the size of the last two-, three- or four-enemy kill; a call with
	/// any other kill count leaves the previous value.
	/// </summary>
	public static int enemyCount = 0;
	/// <summary>
	/// Streak of consecutive calls that each had at least one kill, kept by ConsecutiveKillsForTurn
	/// and reset to 0 by a call with no kill.
	/// </summary>
	public static int ConsecutiveKills_M;
	public static int ConsecutiveKills_Q;
	public static int ExploseKill;
	/// <summary>
	/// Running jump-kill totals per color. They are loaded from trackers in Start and grow in
	/// JumpKills; each is saved back as soon as it changes.
	/// </summary>
	public static int JumpYellow, JumpBlue, JumpOrange, JumpRed;
	/// <summary>
	/// Running range-kill totals per color, loaded in Start and updated and saved by RangeKills the
	/// same way as the jump totals.
	/// </summary>
	public static int RangeYellow, RangeBlue, RangeOrange, RangeRed;

	/// <summary>
	/// Keys for values kept through DataManager. The four no-color entries hold the strings "True"
	/// or "False", and the rest hold counts.
	/// </summary>
	public enum Trackers
	{
		consecutiveKills,
		/// <summary>
		/// Despite the name, "True" under a no-color key means an enemy of that color was killed
		/// since the last reset, and that blocks the matching award.
		/// </summary>
		noyellow,
		noblue,
		noorange,
		nored,
		jumpyellow,
		jumpblue,
		jumporange,
		jumpred,
		rangeyellow,
		rangeblue,
		rangeorange,
		rangered,
		kills,
		barrelKills
	}

	[Header("Achievement Public Variables")]
	[Tooltip("In Campaign, Get consecutive kills for x turns in one level. Keep the values in ascending order.")]
	public int ConsecutiveKills_1;
	[Tooltip("In Campaign, Get consecutive kills for x turns in one level. Keep the values in ascending order.")]
	public int ConsecutiveKills_2;
	[Tooltip("In Campaign, Get consecutive kills for x turns in one level. Keep the values in ascending order.")]
	public int ConsecutiveKills_3;
	[Tooltip("In Campaign Mode, reach level x without upgrading. Keep the values in ascending order.")]
	public int ReachWithoutUpgrade_1;
	[Tooltip("In Campaign Mode, reach level x without upgrading. Keep the values in ascending order.")]
	public int ReachWithoutUpgrade_2;
	[Tooltip("In Campaign Mode, reach level x without upgrading. Keep the values in ascending order.")]
	public int ReachWithoutUpgrade_3;
	[Tooltip("In Campaign Mode, reach level x without killing a specific color.")]
	public int ReachWithoutKillingBlue;
	[Tooltip("In Campaign Mode, reach level x without killing a specific color.")]
	public int ReachWithoutKillingYellow;
	[Tooltip("In Campaign Mode, reach level x without killing a specific color.")]
	public int ReachWithoutKillingOrange;
	[Tooltip("In Campaign Mode, reach level x without killing a specific color.")]
	public int ReachWithoutKillingRed;
	[Tooltip("In Campaign Mode, reach level x. Keep the values in ascending order.")]
	public int LevelReach_1;
	[Tooltip("In Campaign Mode, reach level x. Keep the values in ascending order.")]
	public int LevelReach_2;
	[Tooltip("In Campaign Mode, reach level x. Keep the values in ascending order.")]
	public int LevelReach_3;
	[Tooltip("In Quick Mode, kill x enemies in a single game. Keep the values in ascending order.")]
	public int KillAmount_1;
	[Tooltip("In Quick Mode, kill x enemies in a single game. Keep the values in ascending order.")]
	public int KillAmount_2;
	[Tooltip("In Quick Mode, kill x enemies in a single game. Keep the values in ascending order.")]
	public int KillAmount_3;
	[Tooltip("In Campaign Mode, kill x of a specific color with jump.")]
	public int JumpKillBlue;
	[Tooltip("In Campaign Mode, kill x of a specific color with jump.")]
    public int JumpKillYellow;
    [Tooltip("In Campaign Mode, kill x of a specific color with jump.")]
    public int JumpKillOrange;
    [Tooltip("In Campaign Mode, kill x of a specific color with jump.")]
    public int JumpKillRed;
	[Tooltip("In Campaign Mode, kill x of a specific color with range.")]
	public int RangeKillBlue;
	[Tooltip("In Campaign Mode, kill x of a specific color with range.")]
    public int RangeKillYellow;
    [Tooltip("In Campaign Mode, kill x of a specific color with range.")]
    public int RangeKillOrange;
    [Tooltip("In Campaign Mode, kill x of a specific color with range.")]
    public int RangeKillRed;
    [Tooltip("In Campaign Mode, kill x enemies using the explosive barrels.")]
    public int ExploseKill1;
    [Tooltip("In Campaign Mode, kill x enemies using the explosive barrels.")]
    public int ExploseKill2;
    [Tooltip("In Campaign Mode, kill x enemies using the explosive barrels.")]
    public int ExploseKill3;
    [Tooltip("Kill x enemies with one explosion.")]
    public int ExploseMultiKill1;
    [Tooltip("Kill x enemies with one explosion.")]
    public int ExploseMultiKill2;
    [Tooltip("Kill x enemies with one explosion.")]
    public int ExploseMultiKill3;

    /// <summary>
    /// Set by the first instance to wake.
    /// </summary>
    public static AchievementManager Instance;

	void Awake()
	{
		// A later instance leaves Instance unchanged and is not marked to survive scene loads, so
		// it stays only with its own scene.
		if (Instance == null)
		{
			Instance = this;
			// Keeps this object, and the coroutines it runs, alive across scene loads.
			DontDestroyOnLoad (gameObject);
		}
	}
	
    void Start()
    {		
        // Restores the saved per-color totals, so JumpKills and RangeKills keep counting from
        // earlier sessions instead of from 0.
        RangeBlue = DataManager.GetInt(Trackers.rangeblue);
		RangeRed = DataManager.GetInt(Trackers.rangered);
		RangeOrange = DataManager.GetInt(Trackers.rangeorange);
		RangeYellow = DataManager.GetInt(Trackers.rangeyellow);
		JumpBlue = DataManager.GetInt(Trackers.jumpblue);
		JumpOrange = DataManager.GetInt(Trackers.jumporange);
		JumpYellow = DataManager.GetInt(Trackers.jumpyellow);
		JumpRed = DataManager.GetInt(Trackers.jumpred);
    }

    void Update()
    {
        if (checkUnlocks)
        {
            // Each check reads the same CurrentDay value, so at most one of these branches runs
            // per request: day 10 unlocks character 2, and days 8, 6, 4 and 2 unlock characters 3
            // to 6.
            if (PlayerPrefs.GetInt("CurrentDay") == 10)
            {
                // The unlock flag is written again every time that day is checked. The separate
                // C2Unlocked key makes the banner appear only the first time.
                PlayerPrefs.SetInt("Character2Unlocked", 1);

                if (!PlayerPrefs.HasKey("C2Unlocked"))
                {
                    StartCoroutine(Unlocked());
                    PlayerPrefs.SetInt("C2Unlocked", 1);
                }
            }
            if (PlayerPrefs.GetInt("CurrentDay") == 8)
            {
                PlayerPrefs.SetInt("Character3Unlocked", 1);

                if (!PlayerPrefs.HasKey("C3Unlocked"))
                {
                    StartCoroutine(Unlocked());
                    PlayerPrefs.SetInt("C3Unlocked", 1);
                }
            }
            if (PlayerPrefs.GetInt("CurrentDay") == 6)
            {
                PlayerPrefs.SetInt("Character4Unlocked", 1);

                if (!PlayerPrefs.HasKey("C4Unlocked"))
                {
                    StartCoroutine(Unlocked());
                    PlayerPrefs.SetInt("C4Unlocked", 1);
                }
            }
            if (PlayerPrefs.GetInt("CurrentDay") == 4)
            {
                PlayerPrefs.SetInt("Character5Unlocked", 1);

                if (!PlayerPrefs.HasKey("C5Unlocked"))
                {
                    StartCoroutine(Unlocked());
                    PlayerPrefs.SetInt("C5Unlocked", 1);
                }
            }
            if (PlayerPrefs.GetInt("CurrentDay") == 2)
            {
                PlayerPrefs.SetInt("Character6Unlocked", 1);

                if (!PlayerPrefs.HasKey("C6Unlocked"))
                {
                    StartCoroutine(Unlocked());
                    PlayerPrefs.SetInt("C6Unlocked", 1);
                }
            }
        }
        // Cleared outside the if, so a request set during play is handled in exactly one frame.
        checkUnlocks = false;
    }

    public IEnumerator Unlocked()
    {
        // On the _StartMenu scene the coroutine does nothing, and the banner never shows there.
        if (Application.loadedLevelName != "_StartMenu")
        {
            // The banner shows four seconds after the request.
            yield return new WaitForSeconds(4f);

            BottomText = GameObject.Find("BottomText").GetComponent<Text>();
            BottomImage = GameObject.Find("BottomImage").GetComponent<Image>();
            BottomIcon = GameObject.Find("BottomIcon").GetComponent<Image>();

            float time = 0f;
            float speed = 0.1f;

            // Fade-in: each frame moves the colors a fraction speed*time toward the target, and
            // that fraction grows as time builds up. After 2 seconds each frame covers 20 percent
            // of the remaining gap. Only the text's alpha ends the loop.
            while (BottomText.color.a < 0.95f)
            {
                BottomText.color = Color.Lerp(BottomText.color, new Color(BottomText.color.r, BottomText.color.g, BottomText.color.b, 1), speed * time);
                // The background image fades only to half opacity, while the text and icon fade to
                // full.
                BottomImage.color = Color.Lerp(BottomImage.color, new Color(BottomImage.color.r, BottomImage.color.g, BottomImage.color.b, 0.5f), speed * time);
                BottomIcon.color = Color.Lerp(BottomIcon.color, new Color(BottomIcon.color.r, BottomIcon.color.g, BottomIcon.color.b, 1), speed * time);
                time += Time.deltaTime;
                yield return null;
            }

            // Snaps to the exact targets, because the loop stops at 0.95 alpha rather than at 1.
            BottomText.color = new Color(BottomText.color.r, BottomText.color.g, BottomText.color.b, 1);
            BottomImage.color = new Color(BottomImage.color.r, BottomImage.color.g, BottomImage.color.b, 0.5f);
            BottomIcon.color = new Color(BottomIcon.color.r, BottomIcon.color.g, BottomIcon.color.b, 1);

            // The banner stays fully shown for five seconds before fading out.
            yield return new WaitForSeconds(5f);

            // Time is reset, so the fade-out starts with a fraction of 0 and eases in the same way
            // as the fade-in.
            time = 0f;
            while (BottomText.color.a > 0.05f)
            {
                BottomText.color = Color.Lerp(BottomText.color, new Color(BottomText.color.r, BottomText.color.g, BottomText.color.b, 0), speed * time);
                BottomImage.color = Color.Lerp(BottomImage.color, new Color(BottomImage.color.r, BottomImage.color.g, BottomImage.color.b, 0), speed * time);
                BottomIcon.color = Color.Lerp(BottomIcon.color, new Color(BottomIcon.color.r, BottomIcon.color.g, BottomIcon.color.b, 0), speed * time);
                time += Time.deltaTime;
                yield return null;
            }

            // Snaps all three to fully clear, because the loop stops once the text alpha is at or
            // below 0.05.
            BottomText.color = new Color(BottomText.color.r, BottomText.color.g, BottomText.color.b, 0);
            BottomImage.color = new Color(BottomImage.color.r, BottomImage.color.g, BottomImage.color.b, 0);
            BottomIcon.color = new Color(BottomIcon.color.r, BottomIcon.color.g, BottomIcon.color.b, 0);
        }
    }

    public void ConsecutiveKillsForTurn(List<Enemy> enemies)
    {
		// The whole streak check, including saving the tracker, runs only in Main mode.
		if (CellGrid.Instance.GameMode.Equals (CellGrid.GameModes.Main)) 
		{
			// An enemy counts as killed here only if its HitPoints is exactly 1. The same filter
			// is used in TrackReachWithoutKillingColor, MultiKill, JumpKills and RangeKills.
			List<Enemy> kills = enemies.FindAll(e => e.HitPoints.Equals(1));
			// The streak grows by one for a call with at least one kill and falls back to 0
			// otherwise. With ConsecutiveKills_1 set to 3, three calls in a row with kills bring
			// it to 3 and meet the first tier.
			ConsecutiveKills_M = kills.Count > 0 && CellGrid.Instance.GameMode.Equals(CellGrid.GameModes.Main) ? ConsecutiveKills_M + 1 : 0;
            ConsecutiveKills_Q = kills.Count > 0 && CellGrid.Instance.GameMode.Equals(CellGrid.GameModes.Quick) ? ConsecutiveKills_Q + 1 : 0;
            // Tiers use exact equality, so each is met only on the one call where the streak
            // passes through that count. This flag limits a call to one award even if two tiers
            // share a value.
            bool awarded = false;
            if (ConsecutiveKills_M.Equals(ConsecutiveKills_1) || ConsecutiveKills_Q.Equals(ConsecutiveKills_1))
			{
				if (DoesNotHaveAchievement (DataManager.Achievements.StraightKills1))
				{
					AddAchievement (DataManager.Achievements.StraightKills1, "In one level, kill one or more enemies per turn for " + ConsecutiveKills_1 + " consecutive turn in Campaign mode");                   
                    Social.ReportProgress("ACHIEVEMENT_ID_STRAIGHT_KILLS_1", 100, (bool success) =>
                    {

                    });
                    StartCoroutine (Pulsate ());
                    awarded = true;
                }
			}
            if (!awarded && (ConsecutiveKills_M.Equals(ConsecutiveKills_2) || ConsecutiveKills_Q.Equals(ConsecutiveKills_2)))
			{
				if (DoesNotHaveAchievement (DataManager.Achievements.StraightKills2))
				{
					AddAchievement (DataManager.Achievements.StraightKills2, "In one level, kill one or more enemies per turn for " + ConsecutiveKills_2 + " consecutive turns in Campaign mode");                  
                    Social.ReportProgress("ACHIEVEMENT_ID_STRAIGHT_KILLS_2", 100, (bool success) =>
                    {

                    });
                    StartCoroutine (Pulsate ());
                    awarded = true;
				}
			}
            if (!awarded && (ConsecutiveKills_M.Equals(ConsecutiveKills_3) || ConsecutiveKills_Q.Equals(ConsecutiveKills_3)))
			{
				if (DoesNotHaveAchievement (DataManager.Achievements.StraightKills3))
				{
					AddAchievement (DataManager.Achievements.StraightKills3, "In one level, kill one or more enemies per turn for " + ConsecutiveKills_3 + " onsecutive turns in Campaign mode");                    
                    Social.ReportProgress("ACHIEVEMENT_ID_STRAIGHT_KILLS_3", 100, (bool success) =>
                    {

                    });
                    StartCoroutine (Pulsate ());
				}
			}
			// Saves the Main-mode streak, so the tracker always holds the value after this call's
			// update.
			DataManager.SetValue (Trackers.consecutiveKills, ConsecutiveKills_M);
		}
    }

    /// <summary>
    /// Called at level end by OnLevelEndAchievement. It compares the saved level with each tier by
    /// exact equality, so a tier is met only when that level is reached while upgradeUsed is false.
    /// </summary>
    public void ReachedWithoutUpgrade() {
		if (upgradeUsed) {
			return;
		}
		// Only Quick mode is checked here, and the award messages call it Survivor mode.
		if (CellGrid.Instance.GameMode.Equals (CellGrid.GameModes.Quick)) {
			// The three tiers are checked independently. If two tiers had the same value, both
			// would be awarded on the same level.
			if (DataManager.GetInt (DataManager.SaveData.level).Equals (ReachWithoutUpgrade_1) && DoesNotHaveAchievement (DataManager.Achievements.NoUpgrade1)) 
			{
				AddAchievement (DataManager.Achievements.NoUpgrade1, "In Survivor mode, reach level " + ReachWithoutUpgrade_1 + " without upgrading");
                Social.ReportProgress("ACHIEVEMENT_ID_NO_UPGRADE_1", 100, (bool success) =>
                {

                });
                StartCoroutine (Pulsate ());
			}
			if (DataManager.GetInt (DataManager.SaveData.level).Equals (ReachWithoutUpgrade_2) && DoesNotHaveAchievement (DataManager.Achievements.NoUpgrade2)) 
			{
				AddAchievement (DataManager.Achievements.NoUpgrade2, "In Survivor mode, reach level " + ReachWithoutUpgrade_2 + " without upgrading");
                Social.ReportProgress("ACHIEVEMENT_ID_NO_UPGRADE_2", 100, (bool success) =>
                {

                });
                StartCoroutine (Pulsate ());
			}
			if (DataManager.GetInt (DataManager.SaveData.level).Equals (ReachWithoutUpgrade_3) && DoesNotHaveAchievement (DataManager.Achievements.NoUpgrade3)) 
			{
				AddAchievement(DataManager.Achievements.NoUpgrade3,"In Survivor mode, reach level " + ReachWithoutUpgrade_3 + " without upgrading");
                Social.ReportProgress("ACHIEVEMENT_ID_NO_UPGRADE_3", 100, (bool success) =>
                {

                });
                StartCoroutine (Pulsate ());
			}
		}
    }

    /// <summary>
    /// Writes "False" to all four color trackers. ReachWithoutKillingColor parses them with
    /// bool.Parse, so they need a stored value like this before it runs.
    /// </summary>
    public static void ResetTrackReachWithoutKillingColor()
    {
		DataManager.SetValue (Trackers.noyellow, "False");
		DataManager.SetValue (Trackers.noblue, "False");
		DataManager.SetValue (Trackers.noorange, "False");
		DataManager.SetValue (Trackers.nored, "False");
    }

    /// <summary>
    /// Only ever sets a color's tracker to "True", so one kill of that color lasts until the next
    /// reset. OnAttackAchievement calls this only while the saved level is below 9.
    /// </summary>
    public static void TrackReachWithoutKillingColor(List<Enemy> enemies)
    {
		List<Enemy> kills = enemies.FindAll(e => e.HitPoints.Equals(1));
		// A list of killed enemies with two yellows and a red sets noyellow and nored, and leaves
		// noblue and noorange as they were.
		if (kills.FindAll (e => e.Type.Equals (Enemy.Types.Yellow)).Count > 0)
			DataManager.SetValue (Trackers.noyellow, "True");
		if (kills.FindAll (e => e.Type.Equals (Enemy.Types.Blue)).Count > 0)
			DataManager.SetValue (Trackers.noblue, "True");
		if (kills.FindAll (e => e.Type.Equals (Enemy.Types.Orange)).Count > 0)
			DataManager.SetValue (Trackers.noorange, "True");
		if (kills.FindAll (e => e.Type.Equals (Enemy.Types.Red)).Count > 0)
			DataManager.SetValue (Trackers.nored, "True");
    }

    public void ReachWithoutKillingColor()
    {
		// These are Campaign-mode goals, as their messages say.
		if (CellGrid.Instance.GameMode.Equals (CellGrid.GameModes.Main)) {
			// Each color is awarded when the current level equals its threshold and its tracker
			// parses as false. bool.Parse throws if the stored string is anything other than True
			// or False, including a missing value.
			if (DataManager.GetCurrentLevel ().Equals (ReachWithoutKillingYellow) && (!bool.Parse (DataManager.GetString (Trackers.noyellow))) && DoesNotHaveAchievement (DataManager.Achievements.NoYellow)) {
				AddAchievement (DataManager.Achievements.NoYellow, "In Campaign mode, reach level " + ReachWithoutKillingYellow + " without killing any yellow enemies");
				Social.ReportProgress ("ACHIEVEMENT_ID_NO_YELLOW", 100, (bool success) => {
                  
				});
				StartCoroutine (Pulsate ());
			}
			if (DataManager.GetCurrentLevel ().Equals (ReachWithoutKillingBlue) && (!bool.Parse (DataManager.GetString (Trackers.noblue))) && DoesNotHaveAchievement (DataManager.Achievements.NoBlue)) {
				AddAchievement (DataManager.Achievements.NoBlue, "In Campaign mode, reach level " + ReachWithoutKillingBlue + " without killing any blue enemies");
				Social.ReportProgress("ACHIEVEMENT_ID_NO_BLUE", 100, (bool success) =>
					{
                       
					});
				StartCoroutine (Pulsate ());
			}
			if (DataManager.GetCurrentLevel ().Equals (ReachWithoutKillingOrange) && (!bool.Parse (DataManager.GetString (Trackers.noorange))) && DoesNotHaveAchievement (DataManager.Achievements.NoOrange)) {
				AddAchievement (DataManager.Achievements.NoOrange, "In Campaign mode, reach level " + ReachWithoutKillingOrange + " without killing any orange enemies");
                Social.ReportProgress("ACHIEVEMENT_ID_NO_ORANGE", 100, (bool success) =>
                {

                });
                StartCoroutine (Pulsate ());
			}
			if (DataManager.GetCurrentLevel ().Equals (ReachWithoutKillingRed) && (!bool.Parse (DataManager.GetString (Trackers.nored))) && DoesNotHaveAchievement (DataManager.Achievements.NoRed)) {
				AddAchievement (DataManager.Achievements.NoRed, "In Campaign mode, reach level " + ReachWithoutKillingRed + " without killing any red enemies");
                Social.ReportProgress("ACHIEVEMENT_ID_NO_RED", 100, (bool success) =>
                {

                });
                StartCoroutine (Pulsate ());
			}
		}
    }

    /// <summary>
    /// Reads the level from the CurrentDay preference rather than DataManager. Exact equality means
    /// each tier is awarded on the level end where CurrentDay equals it.
    /// </summary>
    public void LevelReach()
    {
        if (CellGrid.Instance.GameMode.Equals(CellGrid.GameModes.Main))
        {
			if (PlayerPrefs.GetInt ("CurrentDay").Equals (LevelReach_1) && DoesNotHaveAchievement (DataManager.Achievements.Level9)) {
				AddAchievement (DataManager.Achievements.Level9, "In Campaign Mode, reach level " + LevelReach_1);
                Social.ReportProgress("ACHIEVEMENT_ID_LEVEL_REACH_1", 100, (bool success) =>
                {

                });
                StartCoroutine (Pulsate ());
			}
			if (PlayerPrefs.GetInt ("CurrentDay").Equals (LevelReach_2) && DoesNotHaveAchievement (DataManager.Achievements.Level13)) {
				AddAchievement (DataManager.Achievements.Level13, "In Campaign Mode, reach level " + LevelReach_2);
                Social.ReportProgress("ACHIEVEMENT_ID_LEVEL_REACH_2", 100, (bool success) =>
                {

                });
                StartCoroutine (Pulsate ());
			}
			if (PlayerPrefs.GetInt ("CurrentDay").Equals (LevelReach_3) && DoesNotHaveAchievement (DataManager.Achievements.Level17)) {
				AddAchievement (DataManager.Achievements.Level17, "In Campaign Mode, reach level " + LevelReach_3);
                Social.ReportProgress("ACHIEVEMENT_ID_LEVEL_REACH_3", 100, (bool success) =>
                {

                });
                StartCoroutine (Pulsate ());
			}
		}
    }

    /// <summary>
    /// Compares the number of kills in one call with 4, 3 and 2 exactly. A call with five or more
    /// kills, or with one kill, matches no tier and leaves enemyCount unchanged.
    /// </summary>
    public void MultiKill(List<Enemy> enemies)
    {
		List<Enemy> kills = enemies.FindAll(e => e.HitPoints.Equals(1));
		if (kills.Count == 4 && DoesNotHaveAchievement (DataManager.Achievements.Penta)) 
		{
			AddAchievement (DataManager.Achievements.Penta, "Perform a quadra kill");
            Social.ReportProgress("ACHIEVEMENT_ID_QUADRA_KILL", 100, (bool success) =>
            {

            });
            StartCoroutine (Pulsate ());

		}
		if (kills.Count == 3 && DoesNotHaveAchievement (DataManager.Achievements.Quadra)) 
		{
			AddAchievement (DataManager.Achievements.Quadra, "Perform a triple kill");
            Social.ReportProgress("ACHIEVEMENT_ID_TRIPLE_KILL", 100, (bool success) =>
                {

                });
            StartCoroutine (Pulsate ());

		}
		if (kills.Count == 2 && DoesNotHaveAchievement (DataManager.Achievements.Triple)) 
		{
			AddAchievement(DataManager.Achievements.Triple, "Perform a double kill");
            Social.ReportProgress("ACHIEVEMENT_ID_DOUBLE_KILL", 100, (bool success) =>
            {

            });
            StartCoroutine (Pulsate ());
		}


		// Records the size of this multi-kill for code that reads the shared enemyCount, whether
		// or not an award was given.
		if (kills.Count == 4) {
			enemyCount = 4;
		}
		if (kills.Count == 3) {
			enemyCount = 3;
		}
		if (kills.Count == 2) {
			enemyCount = 2;
		}
    }

    /// <summary>
    /// Compares the saved kill count with each tier by exact equality, so it must run when the
    /// count equals the threshold. No game-mode check is made here, although the messages say Quick
    /// Mode.
    /// </summary>
    public void KillEnemies()
    {
		if (DataManager.GetInt (DataManager.SaveData.killCount).Equals (KillAmount_1) && DoesNotHaveAchievement (DataManager.Achievements.KillX1)) 
		{
			AddAchievement (DataManager.Achievements.KillX1, "In Quick Mode, kill " + KillAmount_1 + " enemies in a single");
            Social.ReportProgress("ACHIEVEMENT_ID_KILL_AMOUNT_1", 100, (bool success) =>
            {

            });
            StartCoroutine (Pulsate ());
		}
		if (DataManager.GetInt (DataManager.SaveData.killCount).Equals (KillAmount_2) && DoesNotHaveAchievement (DataManager.Achievements.KillX2)) 
		{
			AddAchievement(DataManager.Achievements.KillX2,"In Quick Mode, kill " + KillAmount_2 + " enemies in a single");
            Social.ReportProgress("ACHIEVEMENT_ID_KILL_AMOUNT_2", 100, (bool success) =>
            {

            });
            StartCoroutine (Pulsate ());
		}
		if (DataManager.GetInt (DataManager.SaveData.killCount).Equals (KillAmount_3) && DoesNotHaveAchievement (DataManager.Achievements.KillX3)) 
		{
			AddAchievement (DataManager.Achievements.KillX3, "In Quick Mode, kill " + KillAmount_3 + " enemies in a single");
            Social.ReportProgress("ACHIEVEMENT_ID_KILL_AMOUNT_3", 100, (bool success) =>
            {

            });
            StartCoroutine (Pulsate ());
		}
    }

    /// <summary>
    /// Adds one to a color's jump total for each killed enemy of that color, but only until that
    /// color's achievement is earned. After that the count stops and is no longer saved.
    /// </summary>
    public void JumpKills(List<Enemy> enemies)
    {
		List<Enemy> kills = enemies.FindAll(e => e.HitPoints.Equals(1));
		for(int i = 0; i < kills.Count; i++)
		{
			switch(kills[i].Type)
			{
			case Enemy.Types.Blue:
				if(DoesNotHaveAchievement(DataManager.Achievements.JumpXBlue))
				{
					JumpBlue = JumpBlue + 1;
					DataManager.SetValue(Trackers.jumpblue, JumpBlue);
					// Reports partial progress as a percentage of the goal, read back from the
					// saved tracker. With JumpKillBlue at 20 and 5 kills saved, this sends 25. A
					// goal of 0 makes the float division give Infinity or NaN rather than throw.
					ReportAchievementGameCenter(DataManager.Achievements.JumpXBlue,(DataManager.GetInt(Trackers.jumpblue)) / (float)JumpKillBlue * 100);
					// Uses >= so the award still fires if the saved total is already past the
					// goal. Once awarded, the check above stops further counting for this color.
					if(JumpBlue >= JumpKillBlue)
					{
						AddAchievement(DataManager.Achievements.JumpXBlue,"Kill " + JumpKillBlue + " blue enemies using the jump ability");
                        Social.ReportProgress("ACHIEVEMENT_ID_JUMP_BLUE", 100, (bool success) =>
                        {

                        });
                        StartCoroutine (Pulsate ());
					}
				}
				break;
			case Enemy.Types.Yellow:
				if(DoesNotHaveAchievement(DataManager.Achievements.JumpXYellow))
				{
					JumpYellow = JumpYellow + 1;
					DataManager.SetValue(Trackers.jumpyellow, JumpYellow);
					ReportAchievementGameCenter(DataManager.Achievements.JumpXYellow,(DataManager.GetInt(Trackers.jumpyellow)) / (float)JumpKillYellow * 100);
					if(JumpYellow >= JumpKillYellow)
					{
						AddAchievement(DataManager.Achievements.JumpXYellow,"Kill " + JumpKillYellow + " yellow enemies using the jump ability");
                        Social.ReportProgress("ACHIEVEMENT_ID_JUMP_YELLOW", 100, (bool success) =>
                        {

                        });
                        StartCoroutine (Pulsate ());
					}
				}
				break;
			case Enemy.Types.Orange:
				if(DoesNotHaveAchievement(DataManager.Achievements.JumpXOrange))
				{
					JumpOrange = JumpOrange + 1;
					DataManager.SetValue(Trackers.jumporange, JumpOrange);
					ReportAchievementGameCenter(DataManager.Achievements.JumpXOrange,(DataManager.GetInt(Trackers.jumporange)) / (float)JumpKillOrange * 100);
					if(JumpOrange >= JumpKillOrange)
					{
						AddAchievement(DataManager.Achievements.JumpXOrange,"Kill " + JumpKillOrange + " orange enemies using the jump ability");
                        Social.ReportProgress("ACHIEVEMENT_ID_JUMP_ORANGE", 100, (bool success) =>
                        {

                        });
                        StartCoroutine (Pulsate ());
					}
				}
				break;
			case Enemy.Types.Red:
				if(DoesNotHaveAchievement(DataManager.Achievements.JumpXRed))
				{
					JumpRed = JumpRed + 1;
					DataManager.SetValue(Trackers.jumpred, JumpRed);
					ReportAchievementGameCenter(DataManager.Achievements.JumpXRed,(DataManager.GetInt(Trackers.jumpred)) / (float)JumpKillRed * 100);
					if(JumpRed >= JumpKillRed)
					{
						AddAchievement(DataManager.Achievements.JumpXRed,"Kill " + JumpKillRed + " red enemies using the jump ability");
                        Social.ReportProgress("ACHIEVEMENT_ID_JUMP_RED", 100, (bool success) =>
                        {

                        });
                        StartCoroutine (Pulsate ());
					}
				}
				break;
			}
		}
    }

    /// <summary>
    /// Works like JumpKills but for range kills, with its own goals, trackers and achievement ids.
    /// Each killed enemy adds one to its color's total until that color's achievement is earned.
    /// </summary>
    public void RangeKills(List<Enemy> enemies)
    {
		List<Enemy> kills = enemies.FindAll(e => e.HitPoints.Equals(1));
		for(int i = 0; i < kills.Count; i++)
		{
			switch(kills[i].Type)
			{
			case Enemy.Types.Blue:
				if(DoesNotHaveAchievement(DataManager.Achievements.RangeXBlue))
				{
					RangeBlue = RangeBlue + 1;
					DataManager.SetValue(Trackers.rangeblue, RangeBlue);
					// Percentage progress, for example 10 saved of a RangeKillBlue of 40 reports
					// 25. The later award at 100 goes under the same id.
					ReportAchievementGameCenter(DataManager.Achievements.RangeXBlue,(DataManager.GetInt(Trackers.rangeblue)) / (float)RangeKillBlue * 100);
					if(RangeBlue >= RangeKillBlue)
					{
						AddAchievement(DataManager.Achievements.RangeXBlue,"Kill " + RangeKillBlue + " blue enemies using the range ability");
                        Social.ReportProgress("ACHIEVEMENT_ID_RANGE_BLUE", 100, (bool success) =>
                        {

                        });
                        StartCoroutine (Pulsate ());
					}
				}
				break;
			case Enemy.Types.Yellow:
				if(DoesNotHaveAchievement(DataManager.Achievements.RangeXYellow))
				{
					RangeYellow = RangeYellow + 1;
					DataManager.SetValue(Trackers.rangeyellow, RangeYellow);
					ReportAchievementGameCenter(DataManager.Achievements.RangeXYellow,(DataManager.GetInt(Trackers.rangeyellow)) / (float)RangeKillYellow * 100);
					if(RangeYellow >= RangeKillYellow)
					{
						AddAchievement(DataManager.Achievements.RangeXYellow,"Kill " + RangeKillYellow + " yellow enemies using the range ability");
                        Social.ReportProgress("ACHIEVEMENT_ID_RANGE_YELLOW", 100, (bool success) =>
                        {

                        });
                        StartCoroutine (Pulsate ());
					}
				}
				break;
			case Enemy.Types.Orange:
				if(DoesNotHaveAchievement(DataManager.Achievements.RangeXOrange))
				{
					RangeOrange = RangeOrange + 1;
					DataManager.SetValue(Trackers.rangeorange, RangeOrange);
					ReportAchievementGameCenter(DataManager.Achievements.RangeXOrange,(DataManager.GetInt(Trackers.rangeorange)) / (float)RangeKillOrange * 100);
					if(RangeOrange >= RangeKillOrange)
					{
						AddAchievement(DataManager.Achievements.RangeXOrange,"Kill " + RangeKillOrange + " orange enemies using the range ability");
                        Social.ReportProgress("ACHIEVEMENT_ID_RANGE_ORANGE", 100, (bool success) =>
                        {

                        });
                        StartCoroutine (Pulsate ());
					}
				}
				break;
			case Enemy.Types.Red:
				if(DoesNotHaveAchievement(DataManager.Achievements.RangeXRed))
				{
					RangeRed = RangeRed + 1;
					DataManager.SetValue(Trackers.rangered, RangeRed);
					ReportAchievementGameCenter(DataManager.Achievements.RangeXRed,(DataManager.GetInt(Trackers.rangered)) / (float)RangeKillRed * 100);
					if(RangeRed >= RangeKillRed)
					{
						AddAchievement(DataManager.Achievements.RangeXRed,"Kill " + RangeKillRed + " red enemies using the range ability");
                        Social.ReportProgress("ACHIEVEMENT_ID_RANGE_RED", 100, (bool success) =>
                        {

                        });
                        StartCoroutine (Pulsate ());
					}
				}
				break;
			}
		}
    }

    /// <summary>
    /// Not called from OnAttackAchievement. It reads the running barrel total from the barrelKills
    /// tracker but never adds to it.
    /// </summary>
    public void ExplosiveBarrelKills(List<Enemy> enemies)
    {
		// Tiers use >= and are checked from highest to lowest. With goals of 10, 25 and 50 and a
		// saved total of 30, one call awards tiers 2 and 1 together and starts two Pulsate
		// coroutines.
		if (DoesNotHaveAchievement (DataManager.Achievements.BarrelKill3) && DataManager.GetInt(Trackers.barrelKills) >= ExploseKill3) {
			AddAchievement(DataManager.Achievements.BarrelKill3,"Kill " + ExploseKill3 + " enemies using the explosive barrels.");
            Social.ReportProgress("ACHIEVEMENT_ID_BARREL_KILL_3", 100, (bool success) =>
            {

            });
            StartCoroutine (Pulsate ());
		}
		if (DoesNotHaveAchievement (DataManager.Achievements.BarrelKill2) && DataManager.GetInt(Trackers.barrelKills) >= ExploseKill2) {
			AddAchievement(DataManager.Achievements.BarrelKill2,"Kill " + ExploseKill2 + " enemies using the explosive barrels.");
            Social.ReportProgress("ACHIEVEMENT_ID_BARREL_KILL_2", 100, (bool success) =>
            {

            });
            StartCoroutine (Pulsate ());
		}
		if (DoesNotHaveAchievement (DataManager.Achievements.BarrelKill1) && DataManager.GetInt(Trackers.barrelKills) >= ExploseKill1) {
			AddAchievement(DataManager.Achievements.BarrelKill1,"Kill " + ExploseKill1 + " enemies using the explosive barrels.");
            Social.ReportProgress("ACHIEVEMENT_ID_BARREL_KILL_1", 100, (bool success) =>
            {

            });
            StartCoroutine (Pulsate ());
		}
		// The one-explosion tiers count the whole enemies list as given, without the HitPoints
		// filter the other checks use.
		if (DoesNotHaveAchievement (DataManager.Achievements.BarrelMultiKill1) && enemies.Count >= ExploseMultiKill1) {
			AddAchievement (DataManager.Achievements.BarrelMultiKill1, "Kill " + ExploseMultiKill1 + " enemies with one explosion.");
            Social.ReportProgress("ACHIEVEMENT_ID_BARREL_MULTI_KILL_1", 100, (bool success) =>
            {

            });
            StartCoroutine (Pulsate ());
		}
		if (DoesNotHaveAchievement (DataManager.Achievements.BarrelMultiKill2) && enemies.Count >= ExploseMultiKill2) {
			AddAchievement (DataManager.Achievements.BarrelMultiKill2, "Kill " + ExploseMultiKill2 + " enemies with one explosion.");
            Social.ReportProgress("ACHIEVEMENT_ID_BARREL_MULTI_KILL_2", 100, (bool success) =>
            {

            });
            StartCoroutine (Pulsate ());
		}
		if (DoesNotHaveAchievement (DataManager.Achievements.BarrelMultiKill3) && enemies.Count >= ExploseMultiKill3) {
			AddAchievement (DataManager.Achievements.BarrelMultiKill3, "Kill " + ExploseMultiKill3 + " enemies with one explosion.");
            Social.ReportProgress("ACHIEVEMENT_ID_BARREL_MULTI_KILL_3", 100, (bool success) =>
            {

            });
            StartCoroutine (Pulsate ());
		}
    }

	public void SaveTrackers()
	{
	}

	/// <summary>
	/// Reports the progress that the callers computed, in percent, to the social platform.
	/// </summary>
	public void ReportAchievementGameCenter(DataManager.Achievements achievement, double progress)
	{
		// Progress goes under the id that the achievement's completion uses: JumpXBlue is
		// ACHIEVEMENT_ID_JUMP_BLUE.
		Social.ReportProgress("ACHIEVEMENT_ID_" + achievement.ToString().Replace("X", "_").ToUpper(), progress, ReportAchievement);
	}

    /// <summary>
    /// Callback for the partial-progress reports sent by ReportAchievementGameCenter. It only logs
    /// whether the platform accepted the report.
    /// </summary>
    public void ReportAchievement(bool result)
	{
		if (result) 
		{
			Debug.Log("Successfully reported achievement progress");
		} 
		else
		{
			Debug.Log("Failed to report achievement");
		}
	}

    //Use for testings purposes
    public static void DeleteAchievements()
    {
        // Casts each integer from 0 to 32 to an Achievements value and deletes the stored text.
        // Deleting that text makes DoesNotHaveAchievement true again for each of them.
        for(int i = 0; i < 33; i++)
        {
            DataManager.Delete((DataManager.Achievements)i);
        }
    }

    public void DebugAchievements()
    {
        // Logs each stored achievement text in enum order; an empty line means that achievement
        // has not been earned.
        for (int i = 0; i < 33; i++)
        {
            Debug.Log(DataManager.GetString((DataManager.Achievements)i));
        }
    }
		
    public static bool DoesNotHaveAchievement(DataManager.Achievements achievement)
    {
		// An achievement counts as earned only when DataManager returns non-empty text for it, and
		// that text is whatever AddAchievement stored.
		return string.IsNullOrEmpty(DataManager.GetString(achievement));
    }

    public static void AddAchievement(DataManager.Achievements achievement, string achievementText)
    {
        Debug.Log("You've received this achievement: " + achievement + " : " + achievementText);
		// Stores the description itself as the earned marker. The text must be non-empty, or
		// DoesNotHaveAchievement would still report the achievement as missing.
		DataManager.SetValue(achievement, achievementText);
    }
		
	public IEnumerator Pulsate()
	{
		// Waits one second, then needs an active object named GCButton in the loaded scene,
		// because GameObject.Find returns nothing for a missing or inactive object.
		yield return new WaitForSeconds (1);
        GameObject AchievementButton = GameObject.Find("GCButton");
		Vector3 start = AchievementButton.gameObject.transform.localScale;
		float time = 0;
		float speed = 1.5f;
		// Runs for 1/speed, about 0.67 seconds, which is half a sine period. The scale rises from
		// start, peaks near 0.33 seconds and returns toward start.
		while(time <= 1/speed)
		{
			// The offset is a fraction of the current scale rather than of start, so the growth
			// adds up from frame to frame. The final assignment below restores the exact starting
			// scale.
			AchievementButton.gameObject.transform.localScale = new Vector3(Mathf.Sin((time) * Mathf.PI * speed) * AchievementButton.gameObject.transform.localScale.x/2.5f + start.x,
				Mathf.Sin((time) * Mathf.PI * speed) * AchievementButton.gameObject.transform.localScale.y/2.5f + start.y,
				Mathf.Sin((time) * Mathf.PI * speed) * AchievementButton.gameObject.transform.localScale.z/2.5f + start.z);
			time += Time.deltaTime;
			yield return null;
		}
		AchievementButton.gameObject.transform.localScale = start;
	}

    public void OnAttackAchievement(List<Enemy> enemies, MyHero.States state)
    {
        if (CellGrid.Instance.GameMode.Equals(CellGrid.GameModes.Main) || CellGrid.Instance.GameMode.Equals(CellGrid.GameModes.Quick))
        {
			// Once the hero's level is cleared, no attack counts toward any of these achievements.
			if (!CellGrid.Instance.Hero.levelCleared) {

				ConsecutiveKillsForTurn(enemies);

				//Checks whether certain enemies are killed before x level
				if (DataManager.GetInt(DataManager.SaveData.level) < 9)
				{
					TrackReachWithoutKillingColor(enemies);
				}

				MultiKill(enemies);

				//When an enemy is killed using a particular kill, track the counter
				switch (state)
				{
				case MyHero.States.Jump:
					JumpKills(enemies);
					break;
				case MyHero.States.RangeAttack:
					RangeKills(enemies);
					break;
				}
				SaveTrackers ();
			}
		}
    }

    public void OnLevelEndAchievement()
    {
        // The three level-end checks run independently. Each one does its own game-mode check, and
        // none of them changes the trackers.
        ReachedWithoutUpgrade();
		ReachWithoutKillingColor();
        LevelReach();
    }
}
