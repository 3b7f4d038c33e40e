/*
 * Keeps settings, save state, hero and enemy data, achievements and a local leaderboard in
 * PlayerPrefs, with each value keyed by an enum member. The static Get/Set/Delete accessors build
 * the key: Settings, Achievements and AchievementManager.Trackers use the bare member name.
 * Members of other enums get the current game mode and their enum type name as a prefix, and the
 * Main mode is used while the _StartMenu scene is active. Awake fixes the culture and frame rate
 * and writes defaults for any setting not yet saved. UpdateStats and ApplyStats copy hero values
 * to and from storage, UpdateLeaderBoard reports the score and keeps a sorted, capped list, and
 * Restart deletes the per-mode save, hero and enemy keys.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class DataManager : MonoBehaviour
{
    #region Setting Data
    public enum Settings
    {
        audio ,
        swipe ,
        arrow ,
        frame ,
        moveBottom ,
        /// <summary>
        /// Loops in Awake stop at COUNT, so fps, which comes after it, never gets a default.
        /// </summary>
        COUNT,
        fps
    }
    #endregion

    #region Save Data
    public enum SaveData
    {
        level ,
        scene ,
        killCount ,
        world ,
        load ,
        currentPlayer ,
        enemiesKilled ,
        shieldsDestroyed ,
        usedUpgradeInLevel ,
        /// <summary>
        /// Restart deletes members below COUNT only, so leaderBoard survives a restart.
        /// </summary>
        COUNT
        , leaderBoard
    }
    #endregion

    #region Unit Hero Data
    /// <summary>
    /// Restart deletes every member before COUNT, under the current mode's prefix.
    /// </summary>
    public enum HeroData
    {
        position ,
        rotation ,
        offsetCoord ,
        direction ,
        health ,
        amountHeal ,
        amountRange ,
        amountJump ,
        upgrades ,
        overviewHeal ,
        overviewRange ,
        overviewJump ,
        usedAdditionalAction ,
        COUNT
    }
    #endregion

    #region Unit Enemy Data
    public enum EnemyData
    {
        index ,
        name ,
        position ,
        rotation ,
        offsetCoord ,
        direction ,
        health ,
        finished ,
        stunned ,
        stunnedDuration ,
        COUNT
    }
    #endregion

    #region Achievement Data
    /// <summary>
    /// Stored under the bare member name, so the values are shared by all game modes.
    /// </summary>
    public enum Achievements
    {
        StraightKills1 ,
        StraightKills2 ,
        StraightKills3 ,
        NoUpgrade1 ,
        NoUpgrade2 ,
        NoUpgrade3 ,
        NoYellow ,
        NoBlue ,
        NoOrange ,
        NoRed ,
        Level9 ,
        Level13 ,
        Level17 ,
        Triple ,
        Quadra ,
        Penta ,
        KillX1 ,
        KillX2 ,
        KillX3 ,
        JumpXYellow ,
        JumpXBlue ,
        JumpXOrange ,
        JumpXRed ,
        RangeXYellow ,
        RangeXBlue ,
        RangeXOrange ,
        RangeXRed ,

        BarrelKill1,
        BarrelKill2,
        BarrelKill3,
        BarrelMultiKill1,
        BarrelMultiKill2,
        BarrelMultiKill3,
        
        COUNT
    }
    #endregion

    public Transform UnitParent;

    public bool ShowDebug;

    [SerializeField]
    private Text _levelText;

    public bool GameEnded;

    /// <summary>
    /// UpdateLeaderBoard trims the stored list toward this size; LeaderBoardPosition is the 1-based
    /// rank of the latest score.
    /// </summary>
    public int LeaderBoardMax;
    public int LeaderBoardPosition;

    /// <summary>
    /// Set to 1 in Start.
    /// </summary>
    public int ItemPickUpTuts { get; set; }

    public bool TutorialFromMain;
    public int Step;

    /// <summary>
    /// Filled on first use of the Instance getter.
    /// </summary>
    private static DataManager _instance;

    // Use this for initialization
    private void Awake()
    {
        // Saved numbers are joined with ',' and parsed back, so they are written and read the
        // same way whatever the device's culture.
        System.Globalization.CultureInfo.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
        // This runs before the defaults loop, so on a first launch the frame setting is still
        // empty and the rate is 60. A stored True gives 30, and False gives 60.
        Application.targetFrameRate = string.IsNullOrEmpty(GetString(Settings.frame)) || !bool.Parse(GetString(Settings.frame)) ? 60 : 30;

        for (int i = 0; i < (int)Settings.COUNT; i++)
        {
            if (string.IsNullOrEmpty(GetString((Settings)i)))
            {
                // Matched by name: audio and swipe default to True, every other member below COUNT
                // defaults to False.
                if (((Settings)i).ToString().Equals(Settings.audio.ToString()) || ((Settings)i).ToString().Equals(Settings.swipe.ToString()))
                {
                    SetValue((Settings)i, "True");
                }
                else
                {
                    SetValue((Settings)i, "False");
                }
            }
        }
    }

    /// <summary>
    /// The first access finds the active GameObject named DataManager and caches its component.
    /// </summary>
    public static DataManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = GameObject.Find("DataManager").GetComponent<DataManager>();
            }

            return _instance;
        }
    }

    private void Start()
    {
        ItemPickUpTuts = 1;
    }

    public void UpdateStats(MyHero hero)
    {
        SetValue(HeroData.health, hero.HitPoints);
        SetValue(HeroData.amountJump, hero.jump.Amount);
        SetValue(HeroData.amountRange, hero.range.Amount);
        SetValue(HeroData.amountHeal, hero.heal.Amount);
        // Stored as True/False text so ApplyStats can read it back with bool.Parse.
        SetValue(HeroData.usedAdditionalAction, ToUpperFirstLetter(hero.UsedAdditionalAction.ToString()));
        SetValue(SaveData.usedUpgradeInLevel, ToUpperFirstLetter(UpgradeController.Instance.UsedUpgrade.ToString()));

        _levelText.text = "Level: "+GetInt(SaveData.level);
    }

    public void ApplyStats(MyHero hero)
    {
        int health = GetInt(HeroData.health);
        hero.HitPoints = health;
        hero.jump.Amount = GetInt(HeroData.amountJump);
        hero.range.Amount = GetInt(HeroData.amountRange);
        hero.heal.Amount = GetInt(HeroData.amountHeal);

        // The used-upgrade flag is restored only when load is True; Restart writes load as False.
        if (bool.Parse(GetString(SaveData.load)))
        {
            UpgradeController.Instance.UsedUpgrade = bool.Parse(GetString(SaveData.usedUpgradeInLevel));
        }

        // Called after the three amounts are set, so the hero's abilities see the loaded values.
        hero.UpdateAbility();
    }

    public void UpdateLeaderBoard()
    {
        // The result callback is empty, and modes other than Main and Quick are not reported.
        if (CellGrid.Instance.GameMode.Equals(CellGrid.GameModes.Main))
        {
            Social.ReportScore(ScoreManager.TotalScore, "LEADERBOARD_ID_MAIN", (bool success) => { });
        }
        else if (CellGrid.Instance.GameMode.Equals(CellGrid.GameModes.Quick))
        {
            Social.ReportScore(ScoreManager.TotalScore, "LEADERBOARD_ID_QUICK", (bool success) => { });
        }

        // Stored form is "score,level|score,level". With nothing saved, Split gives one empty
        // element, so the first entry replaces it instead of being appended.
        string[] split = GetString(SaveData.leaderBoard).Split('|');
        List<string> values = split.ToList();

        // The key is deleted so the loop at the end can rebuild it, because AddValue only appends
        // with a '|'.
        Delete(SaveData.leaderBoard);

        if (string.IsNullOrEmpty(values[0]))
        {
            values[0] = ScoreManager.TotalScore + "," + ScoreManager.Level;
        }
        else
        {
            values.Add(ScoreManager.TotalScore + "," + ScoreManager.Level);
        }

        int[,] sorts = new int[values.Count, 2];

        for (int i = 0; i < values.Count; i++)
        {
            string[] split2 = values[i].Split(',');

            sorts[i, 0] = int.Parse(split2[0]);
            sorts[i, 1] = int.Parse(split2[1]);
        }

        List<int> highscores = new List<int>();

        for (int i = 0; i < sorts.GetLength(0); i++)
        {
            // Packs score and level into one int so a single sort orders by score, then by level.
            // For example, 250 points on level 7 gives 25007. Unpacking returns the same pair only
            // while the level stays in 0..99.
            highscores.Add(sorts[i, 0] * 100 + sorts[i, 1]);
        }

        highscores.Sort();
        highscores.Reverse();

        // FindIndex returns the first match, so equal score-and-level entries share the best rank.
        // For example, [30012, 25007, 10003] with the current 25007 gives index 1 and position 2.
        LeaderBoardPosition = highscores.FindIndex(p => p.Equals(ScoreManager.TotalScore * 100 + ScoreManager.Level)) + 1;

        for (int i = 0; i < sorts.GetLength(0); i++)
        {
            // Unpacks the sorted value: 25007 / 100 = 250, and 25007 - 25000 = 7.
            sorts[i, 0] = highscores[i] / 100;
            sorts[i, 1] = highscores[i] - (sorts[i, 0] * 100);
        }

        values = new List<string>();

        for (int i = 0; i < sorts.GetLength(0); i++)
        {
            values.Add(sorts[i, 0] + "," + sorts[i, 1]);
        }

        if (values.Count > LeaderBoardMax)
        {
            // Each call adds one entry, so dropping the last and lowest one brings a list that was
            // at the cap back to LeaderBoardMax.
            values.RemoveAt(values.Count - 1);
        }

        foreach (string value in values)
        {
            AddValue(SaveData.leaderBoard, value);
        }
    }

    /// <summary>
    /// Each element is "score,level". With nothing saved the array holds one empty string.
    /// </summary>
    public string[] GetLeaderBoard()
    {
        return GetString(SaveData.leaderBoard).Split('|');
    }

    /// <summary>
    /// Connects each item to the matching hero ability object by item name. On any exception it
    /// logs the error, restarts the save if the hero is alive, and marks loading as unsuccessful.
    /// </summary>
    public void InitializeItems(MyHero hero)
    {
        try
        {
            for (int i = 0; i < CellGrid.Instance.Items.Count; i++)
            {
            switch (CellGrid.Instance.Items.ElementAt(i).Name)
            {
                case Item.Items.Bullet:
                    CellGrid.Instance.Items.ElementAt(i).ItemType = hero.range;
                    break;
                case Item.Items.Shoes:
                    CellGrid.Instance.Items.ElementAt(i).ItemType = hero.jump;
                    break;
                case Item.Items.Medkit:
                    CellGrid.Instance.Items.ElementAt(i).ItemType = hero.heal;
                    break;
                    default: break;
            }
            }
        }
        catch (System.Exception e)
        {
            Debug.LogError(e);
            if (CellGrid.Instance.Hero.HitPoints > 0)
            {
                Restart();
            }
            LoadManager.Instance.succesfull = false;
        }
    }

    #region Managing General Data
    /// <summary>
    /// Changes only the first character, so "false" becomes "False".
    /// </summary>
    public static string ToUpperFirstLetter(string value)
    {
        // Handle empty strings.
        if (string.IsNullOrEmpty(value))
        {
            return string.Empty;
        }

        char[] array = value.ToCharArray();

        array[0] = char.ToUpper(array[0]);

        return new string(array);
    }

    /// <summary>
    /// For example, in a Quick-mode scene SetValue(HeroData.health, 5) writes key
    /// "QuickDataManager+HeroDatahealth", since Type.ToString gives the nested type's full name.
    /// SetValue(Settings.audio, ...) writes key "audio".
    /// </summary>
    public static void SetValue(System.Enum data, float value)
    {
        if (!data.GetType().Equals(typeof(Settings)) && !data.GetType().Equals(typeof(Achievements)) && !data.GetType().Equals(typeof(AchievementManager.Trackers)) && !SceneManager.GetActiveScene().name.Equals("_StartMenu"))
        {
            PlayerPrefs.SetFloat(CellGrid.Instance.GameMode + data.GetType().ToString() + data, value);
        }
        else
        {
            if (!data.GetType().Equals(typeof(Settings)) && !data.GetType().Equals(typeof(Achievements)) && !data.GetType().Equals(typeof(AchievementManager.Trackers)) && SceneManager.GetActiveScene().name.Equals("_StartMenu"))
            {
                PlayerPrefs.SetFloat(CellGrid.GameModes.Main + data.GetType().ToString() + data, value);
            }
            else
            {
                PlayerPrefs.SetFloat(data.ToString(), value);
            }
        }
    }

    public static void SetValue(System.Enum data, string value)
    {
        if (!data.GetType().Equals(typeof(Settings)) && !data.GetType().Equals(typeof(Achievements)) && !data.GetType().Equals(typeof(AchievementManager.Trackers)) && !SceneManager.GetActiveScene().name.Equals("_StartMenu"))
        {
            PlayerPrefs.SetString(CellGrid.Instance.GameMode + data.GetType().ToString() + data, value);
        }
        else
        {
            if (!data.GetType().Equals(typeof(Settings)) && !data.GetType().Equals(typeof(Achievements)) && !data.GetType().Equals(typeof(AchievementManager.Trackers)) && SceneManager.GetActiveScene().name.Equals("_StartMenu"))
            {
                PlayerPrefs.SetString(CellGrid.GameModes.Main + data.GetType().ToString() + data, value);
            }
            else
            {
                PlayerPrefs.SetString(data.ToString(), value);
            }
        }
    }

    public static void SetValue(System.Enum data, int value)
    {
        if (!data.GetType().Equals(typeof(Settings)) && !data.GetType().Equals(typeof(Achievements)) && !data.GetType().Equals(typeof(AchievementManager.Trackers)) && !SceneManager.GetActiveScene().name.Equals("_StartMenu"))
        {
            PlayerPrefs.SetInt(CellGrid.Instance.GameMode + data.GetType().ToString() + data, value);
        }
        else
        {
            if (!data.GetType().Equals(typeof(Settings)) && !data.GetType().Equals(typeof(Achievements)) && !data.GetType().Equals(typeof(AchievementManager.Trackers)) && SceneManager.GetActiveScene().name.Equals("_StartMenu"))
            {
                PlayerPrefs.SetInt(CellGrid.GameModes.Main + data.GetType().ToString() + data, value);
            }
            else
            {
                PlayerPrefs.SetInt(data.ToString(), value);
            }
        }
    }

    /// <summary>
    /// Always uses the current mode's prefix, with no start-menu branch. The first value is stored
    /// as is, and later values are appended after a '|'.
    /// </summary>
    public static void AddValue(System.Enum data, string value)
    {
        if (PlayerPrefs.GetString(CellGrid.Instance.GameMode + data.GetType().ToString() + data).Length == 0)
        {
            PlayerPrefs.SetString(CellGrid.Instance.GameMode + data.GetType().ToString() + data, value);
        }
        else
        {
            PlayerPrefs.SetString(CellGrid.Instance.GameMode + data.GetType().ToString() + data, PlayerPrefs.GetString(CellGrid.Instance.GameMode + data.GetType().ToString() + data) + "|" + value);
        }
    }

    public static void AddValue(System.Enum data, int value)
    {
        // A missing key reads as 0, so the first call stores value itself.
        PlayerPrefs.SetInt(CellGrid.Instance.GameMode + data.GetType().ToString() + data, PlayerPrefs.GetInt(CellGrid.Instance.GameMode + data.GetType().ToString() + data) + value);
    }

    public static void AddValue(System.Enum data, float value)
    {
        PlayerPrefs.SetFloat(CellGrid.Instance.GameMode + data.GetType().ToString() + data, PlayerPrefs.GetFloat(CellGrid.Instance.GameMode + data.GetType().ToString() + data) + value);
    }

    /// <summary>
    /// PlayerPrefs returns an empty string for a missing key; GetInt and GetFloat return 0.
    /// </summary>
    public static string GetString(System.Enum data)
    {
        if (!data.GetType().Equals(typeof(Settings)) && !data.GetType().Equals(typeof(Achievements)) && !data.GetType().Equals(typeof(AchievementManager.Trackers)) && !SceneManager.GetActiveScene().name.Equals("_StartMenu"))
        {
            return PlayerPrefs.GetString(CellGrid.Instance.GameMode + data.GetType().ToString() + data);
        }
        else
        {
            if (!data.GetType().Equals(typeof(Settings)) && !data.GetType().Equals(typeof(Achievements)) && !data.GetType().Equals(typeof(AchievementManager.Trackers)) && SceneManager.GetActiveScene().name.Equals("_StartMenu"))
            {
                return PlayerPrefs.GetString(CellGrid.GameModes.Main + data.GetType().ToString() + data);
            }
            else
            {
                return PlayerPrefs.GetString(data.ToString());
            }
        }
    }

    public static int GetInt(System.Enum data)
    {
        if (!data.GetType().Equals(typeof(Settings)) && !data.GetType().Equals(typeof(Achievements)) && !data.GetType().Equals(typeof(AchievementManager.Trackers)) && !SceneManager.GetActiveScene().name.Equals("_StartMenu"))
        {
            return PlayerPrefs.GetInt(CellGrid.Instance.GameMode + data.GetType().ToString() + data);
        }
        else
        {
            if (!data.GetType().Equals(typeof(Settings)) && !data.GetType().Equals(typeof(Achievements)) && !data.GetType().Equals(typeof(AchievementManager.Trackers)) && SceneManager.GetActiveScene().name.Equals("_StartMenu"))
            {
                return PlayerPrefs.GetInt(CellGrid.GameModes.Main + data.GetType().ToString() + data);
            }
            else
            {
                return PlayerPrefs.GetInt(data.ToString());
            }
        }
    }

    public static float GetFloat(System.Enum data)
    {
        if (!data.GetType().Equals(typeof(Settings)) && !data.GetType().Equals(typeof(Achievements)) && !data.GetType().Equals(typeof(AchievementManager.Trackers)) && !SceneManager.GetActiveScene().name.Equals("_StartMenu"))
        {
            return PlayerPrefs.GetFloat(CellGrid.Instance.GameMode + data.GetType().ToString() + data);
        }
        else
        {
            if (!data.GetType().Equals(typeof(Settings)) && !data.GetType().Equals(typeof(Achievements)) && !data.GetType().Equals(typeof(AchievementManager.Trackers)) && SceneManager.GetActiveScene().name.Equals("_StartMenu"))
            {
                return PlayerPrefs.GetFloat(CellGrid.GameModes.Main + data.GetType().ToString() + data);
            }
            else
            {
                return PlayerPrefs.GetFloat(data.ToString());
            }
        }
    }

    public static void Delete(System.Enum data)
    {
        if (!data.GetType().Equals(typeof(Settings)) && !data.GetType().Equals(typeof(Achievements)) && !data.GetType().Equals(typeof(AchievementManager.Trackers)) && !SceneManager.GetActiveScene().name.Equals("_StartMenu"))
        {
            PlayerPrefs.DeleteKey(CellGrid.Instance.GameMode + data.GetType().ToString() + data);
        }
        else
        {
            // As in the other accessors, Settings, Achievements and Trackers keep their bare name.
            if (!data.GetType().Equals(typeof(Settings)) && !data.GetType().Equals(typeof(Achievements)) && !data.GetType().Equals(typeof(AchievementManager.Trackers)) && SceneManager.GetActiveScene().name.Equals("_StartMenu"))
            {
                PlayerPrefs.DeleteKey(CellGrid.GameModes.Main + data.GetType().ToString() + data);
            }
            else
            {
                PlayerPrefs.DeleteKey(data.ToString());
            }
        }
    }

    /// <summary>
    /// Unlike Restart, this removes every PlayerPrefs key, settings and achievements included.
    /// </summary>
    public void DeleteAll()
    {
        PlayerPrefs.DeleteAll();
    }

    public void Restart()
    {
        for (int i = 0; i < (int)SaveData.COUNT; i++)
        {
            Delete((SaveData)i);
        }

        for (int i = 0; i < (int)HeroData.COUNT; i++)
        {
            Delete((HeroData)i);
        }

        for (int i = 0; i < (int)EnemyData.COUNT; i++)
        {
            Delete((EnemyData)i);
        }

        // Written after the deletes so that load exists as False when ApplyStats parses it.
        SetValue(SaveData.load, "False");

        AchievementManager.ResetTrackReachWithoutKillingColor();
    }
    #endregion

    #region Debug Helper
    /// <summary>
    /// The comparisons are strict, so a point exactly on the border counts as outside. With
    /// widthCell 2 and the cell at x = 0, only x in (-1, 1) is inside.
    /// </summary>
    public static bool InsideCell(Transform trans, Transform cell)
    {
        return trans.position.x < cell.position.x + CellGrid.Instance.widthCell / 2f &&
                    trans.position.x > cell.position.x - CellGrid.Instance.widthCell / 2f &&
                    trans.position.y < cell.position.y + CellGrid.Instance.heightCell / 2f &&
                    trans.position.y > cell.position.y - CellGrid.Instance.heightCell / 2f;
    }
    #endregion

    public static int GetCurrentLevel()
    {
        // Reads the current mode's key, or the Main key while in _StartMenu.
        return GetInt(SaveData.level);
    }
}
