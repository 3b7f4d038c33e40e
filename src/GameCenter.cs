/*
 * Signs the local user in through Unity's Social API, and once Start has switched that API to
 * Google Play Games, loads the platform's achievements and reports each one as 100 or 0 percent
 * from the game's own records. The component keeps one instance across scene loads. It also wires
 * the scene's "GCButton" to open the achievements screen, and finds the button again after each
 * level load.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;

public class GameCenter : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to wake; any later copy destroys its own game object in Awake.
    /// </summary>
    public static GameCenter Instance;

    public IAchievement[] Achievements;

    Button GCButton;

    void Awake()
    {

        // Runs in every copy, including ones about to be destroyed, and before Start activates
        // Google Play Games.
        Social.localUser.Authenticate((bool success) =>
        {
            return;
        });

        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);

            UpdateGameCenter();

            if (GCButton == null)
            {
                // Find returns null when no active object has this name, so the first scene needs
                // an active GCButton carrying a Button.
                GCButton = GameObject.Find("GCButton").GetComponent<Button>();
                GCButton.onClick.AddListener(() => OpenGCAchievements());
            }

        }
        else if (Instance != this)
        {
            Destroy(gameObject);
        }
    }

    private void Start()
    {
        // Activate the Google Play Games platform
        var config = new PlayGamesClientConfiguration.Builder()
          .Build();

        // The Play Games platform replaces Social's default only after Activate, so a second
        // sign-in follows it; once signed in, the achievements are loaded and reported.
        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.Activate();
        Social.localUser.Authenticate(ProcessAuthentication);
    }

    void OnLevelWasLoaded(int level)
    {
        // A button left in an unloaded scene compares equal to null under Unity's overloaded ==,
        // so each new scene's button is found and wired; the "CharacterSelecter" scene is skipped.
        if (SceneManager.GetActiveScene().name != "CharacterSelecter" && GCButton == null)
        {
            GCButton = GameObject.Find("GCButton").GetComponent<Button>();
            GCButton.onClick.AddListener(() => OpenGCAchievements());
        }
    }

    public void UpdateGameCenter()
    {
        Social.localUser.Authenticate((bool success) =>
        {
            return;
        });
    }

    public bool Authenticate()
    {
        // The returned value is the callback's result only if the callback ran before this method
        // returned; otherwise it is false.
        bool tmp = false;
        Social.localUser.Authenticate((bool result) =>
        {
            tmp = result;
            return;
        });
        return tmp;
    }

    private void ProcessAuthentication(bool success)
    {
        if (success)
        {
            Debug.Log("Authenticated, checking achievements");

            // Request loaded achievements, and register a callback for processing them
            Social.LoadAchievements(ProcessLoadedAchievements);
        }
        else
        {
            Debug.Log("Failed to authenticate");
        }
    }

    /// <summary>
    /// Achievement i is mapped to DataManager.Achievements member i, so the loaded order must match
    /// that enum. It counts as complete once earned, as AchievementManager stores it.
    /// </summary>
    private void ProcessLoadedAchievements(IAchievement[] achievements)
    {
        if (achievements.Length == 0)
        {
            Debug.Log("Error: no achievements found");
        }
        else
        {
            Achievements = achievements;

            for (int i = 0; i < achievements.Length; i++)
            {
                // If the player holds the achievement at enum value 2, achievements[2] is set to
                // 100f and reported; otherwise it gets 0f.
                achievements[i].percentCompleted = !AchievementManager.DoesNotHaveAchievement((DataManager.Achievements)i) ? 100f : 0f;
                

                Social.ReportProgress("grp.IW" + achievements[i].id, achievements[i].percentCompleted, (bool result) => {
                    if (result)
                    {
                        Debug.Log("Successfully reported achievement progress");
                    }
                    else
                    {
                        Debug.Log("Failed to report achievement");
                    }
                });
            }
        }
        
    }

    public void OpenGCAchievements()
    {
        // The screen opens only for a signed-in user; the log line runs either way.
        if (Social.localUser.authenticated)
        {
            Social.ShowAchievementsUI();
        }
        Debug.Log("open gamecenter");
    }

}
