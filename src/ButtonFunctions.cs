/*
 * Runs a Unity menu and level-transition screen. On Start it advances a day counter kept in
 * PlayerPrefs, fills the day, share-of-players and upgrade-count texts, and on the scene named
 * _StartMenu shows either purchase or play controls. Public methods are button handlers that clear
 * static flags on other classes, destroy leftover singleton objects and load scenes. Main and
 * quick runs go through coroutines that fade a full-screen darkener to black while fading in a day
 * or land label, then load a scene variant chosen through SceneChecker. LevelDarkenMain relies on
 * activeDay, percentage and marker, which Start sets first.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Advertisements;


public class ButtonFunctions : MonoBehaviour {

	/// <summary>
	/// Assigned in the Inspector. The purchase and mode objects are toggled only on _StartMenu, but
	/// Start reads TimeOfDay, Days and the texts in every scene.
	/// </summary>
	public GameObject StartTutorialMain;
	public GameObject SurvivorMode;
	public GameObject Unlock;
	public GameObject PurchaseButton;
	public GameObject PurchaseOverlay;
	public GameObject Banner;
	public GameObject Days;
	public Text UnlockableText;

	public Image _darkener;
	public Text _levelText;
	public Text progressText;
	public Text achievementText;
	public Text quickText;
	public Image ornaments;
	public Transform TimeOfDay;

	/// <summary>
	/// Image at Days/PlayerMarker/Player, looked up at the end of Start; LevelDarkenMain fades it
	/// in only when LandCounter is above zero.
	/// </summary>
	Image marker;

	/// <summary>
	/// Looked up by name under TimeOfDay in Start; LevelDarkenQuick shows one of these six as
	/// DayStart.
	/// </summary>
	Image Day1;
	Image Day2;
	Image Day3;
	Image Night1;
	Image Night2;
	Image Night3;

	Image DayStart;
	Image day1;
	Image day2;
	Image day3;
	Image day4;
	Image day5;
	Image day6;
	Image day7;
	Image day8;
	Image day9;
	Image day10;

	/// <summary>
	/// Child of Days named after the current day, chosen in DayTransition and faded in by
	/// LevelDarkenMain.
	/// </summary>
	Image activeDay;

	/// <summary>
	/// Number of lands that completes the current day: 4, 6, 8, then 10 from day 4 on.
	/// </summary>
	int dayLands;

	/// <summary>
	/// Gate for Pulsate, so a second call while a pulse is running does nothing.
	/// </summary>
	bool allowLerp = true;

	string upgradeText;
	/// <summary>
	/// Set by SetPercentage; it keeps its old value, or null before any match, when no table row
	/// fits.
	/// </summary>
	string percentage;

	/// <summary>
	/// Any code can set this; the next Update calls Unlocked once and clears it.
	/// </summary>
	public static bool checkUnlocked = false;
	
	/// <summary>
	/// DayTransition runs first because SetPercentage and the text fields it fills must be ready
	/// before the start-menu branch hides those texts.
	/// </summary>
	void Start()
	{
		DayTransition();
		Unlocked ();
		// Unlocked reads this key, so every Unlocked call after Start sees HighestLevel as 1.
		PlayerPrefs.SetInt ("HighestLevel", 1);

		// A purchased game on the start menu shows SurvivorMode. Otherwise Unlock is shown with
		// UnlockableText made fully transparent, ready for Pulsate to fade it in.
		if (SceneManager.GetActiveScene().name == "_StartMenu" && PlayerPrefs.GetInt ("PurchasedGame") == 1) {
			SurvivorMode.SetActive (true);
			Unlock.SetActive (false);

		} else if (SceneManager.GetActiveScene().name == "_StartMenu") {
			Color newColor = new Color (1, 1, 1, 0);
			UnlockableText.color = newColor;
			SurvivorMode.SetActive (false);
			Unlock.SetActive (true);
		}

		// Runs after the branch above, so an unpurchased start menu ends with Unlock hidden again
		// and only the purchase button and banner shown.
		if (SceneManager.GetActiveScene().name == "_StartMenu" && PlayerPrefs.GetInt ("PurchasedGame") != 1) {
			SurvivorMode.SetActive (false);
			Unlock.SetActive (false);
			PurchaseButton.SetActive (true);
			Banner.SetActive (true);
		}

		// Each Find must succeed, or GetComponent is called on null and Start stops before the
		// lookups below it.
		Day1 = TimeOfDay.transform.Find ("Day1").GetComponent<Image> ();
		Day2 = TimeOfDay.transform.Find ("Day2").GetComponent<Image> ();
		Day3 = TimeOfDay.transform.Find ("Day3").GetComponent<Image> ();
		Night1 = TimeOfDay.transform.Find ("Night1").GetComponent<Image> ();
		Night2 = TimeOfDay.transform.Find ("Night2").GetComponent<Image> ();
		Night3 = TimeOfDay.transform.Find ("Night3").GetComponent<Image> ();

		// The start menu fades in from black and hides every transition label; LevelDarkenMain or
		// LevelDarkenQuick turns the ones it needs back on.
		if (SceneManager.GetActiveScene().name == "_StartMenu") { 
			_darkener.gameObject.SetActive (true);
			StartCoroutine (StartDarkener ());
			
			ornaments.enabled = false;
			_levelText.enabled = false;
			progressText.enabled = false;
			achievementText.enabled = false;
			quickText.enabled = false;
			Day1.enabled = false;
			Day2.enabled = false;
			Day3.enabled = false;
			Night1.enabled = false;
			Night2.enabled = false;
			Night3.enabled = false;
		}

		SetPercentage ();

		marker = Days.transform.Find ("PlayerMarker").Find ("Player").GetComponent<Image> ();
	}
	
	/// <summary>
	/// Looks up the share-of-players figure from CurrentDay and LandCounter. Every row is tested in
	/// turn and the last match wins. For example, day 2 with LandCounter 3 gives "34.24".
	/// Combinations with no row, such as day 1 with LandCounter 4, leave percentage unchanged.
	/// </summary>
	void SetPercentage () {

		#region 1
		if (PlayerPrefs.GetInt ("CurrentDay") == 1 && PlayerPrefs.GetInt("LandCounter") == 0) {
			percentage = "94.64";
		}
		if (PlayerPrefs.GetInt ("CurrentDay") == 1 && PlayerPrefs.GetInt("LandCounter") == 1) {
			percentage = "82.12";
		}
		if (PlayerPrefs.GetInt ("CurrentDay") == 1 && PlayerPrefs.GetInt("LandCounter") == 2) {
			percentage = "76.33";
		}
		if (PlayerPrefs.GetInt ("CurrentDay") == 1 && PlayerPrefs.GetInt("LandCounter") == 3) {
			percentage = "67.97";
		}
		#endregion

		#region 2
		if (PlayerPrefs.GetInt ("CurrentDay") == 2 && PlayerPrefs.GetInt("LandCounter") == 0) {
			percentage = "56.56";
		}
		if (PlayerPrefs.GetInt ("CurrentDay") == 2 && PlayerPrefs.GetInt("LandCounter") == 1) {
			percentage = "47.70";
		}
		if (PlayerPrefs.GetInt ("CurrentDay") == 2 && PlayerPrefs.GetInt("LandCounter") == 2) {
			percentage = "40.83";
		}
		if (PlayerPrefs.GetInt ("CurrentDay") == 2 && PlayerPrefs.GetInt("LandCounter") == 3) {
			percentage = "34.24";
		}
		if (PlayerPrefs.GetInt ("CurrentDay") == 2 && PlayerPrefs.GetInt("LandCounter") == 4) {
			percentage = "29.73";
		}
		if (PlayerPrefs.GetInt ("CurrentDay") == 2 && PlayerPrefs.GetInt("LandCounter") == 5) {
			percentage = "25.80";
		}
		#endregion

		#region 3
		if (PlayerPrefs.GetInt ("CurrentDay") == 3 && PlayerPrefs.GetInt("LandCounter") == 0) {
			percentage = "21.31";
		}
		if (PlayerPrefs.GetInt ("CurrentDay") == 3 && PlayerPrefs.GetInt("LandCounter") == 1) {
			percentage = "19.09";
		}
		if (PlayerPrefs.GetInt ("CurrentDay") == 3 && PlayerPrefs.GetInt("LandCounter") == 2) {
			percentage = "16.63";
		}
		if (PlayerPrefs.GetInt ("CurrentDay") == 3 && PlayerPrefs.GetInt("LandCounter") == 3) {
			percentage = "12.45";
		}
		if (PlayerPrefs.GetInt ("CurrentDay") == 3 && PlayerPrefs.GetInt("LandCounter") == 4) {
			percentage = "9.73";
		}
		if (PlayerPrefs.GetInt ("CurrentDay") == 3 && PlayerPrefs.GetInt("LandCounter") == 5) {
			percentage = "6.21";
		}
		if (PlayerPrefs.GetInt ("CurrentDay") == 3 && PlayerPrefs.GetInt("LandCounter") == 6) {
			percentage = "4.15";
		}
		if (PlayerPrefs.GetInt ("CurrentDay") == 3 && PlayerPrefs.GetInt("LandCounter") == 7) {
			percentage = "3.91";
		}
		#endregion

		#region 4
		if (PlayerPrefs.GetInt ("CurrentDay") == 4 && PlayerPrefs.GetInt("LandCounter") == 0) {
			percentage = "3.54";
		}
		if (PlayerPrefs.GetInt ("CurrentDay") == 4 && PlayerPrefs.GetInt("LandCounter") == 1) {
			percentage = "3.08";
		}
		if (PlayerPrefs.GetInt ("CurrentDay") == 4 && PlayerPrefs.GetInt("LandCounter") == 2) {
			percentage = "2.79";
		}
		if (PlayerPrefs.GetInt ("CurrentDay") == 4 && PlayerPrefs.GetInt("LandCounter") == 3) {
			percentage = "2.52";
		}
		if (PlayerPrefs.GetInt ("CurrentDay") == 4 && PlayerPrefs.GetInt("LandCounter") == 4) {
			percentage = "2.32";
		}
		if (PlayerPrefs.GetInt ("CurrentDay") == 4 && PlayerPrefs.GetInt("LandCounter") == 5) {
			percentage = "2.15";
		}
		if (PlayerPrefs.GetInt ("CurrentDay") == 4 && PlayerPrefs.GetInt("LandCounter") == 6) {
			percentage = "2.08";
		}
		if (PlayerPrefs.GetInt ("CurrentDay") == 4 && PlayerPrefs.GetInt("LandCounter") == 7) {
			percentage = "1.84";
		}
		if (PlayerPrefs.GetInt ("CurrentDay") == 4 && PlayerPrefs.GetInt("LandCounter") == 8) {
			percentage = "1.68";
		}
		if (PlayerPrefs.GetInt ("CurrentDay") == 4 && PlayerPrefs.GetInt("LandCounter") == 9) {
			percentage = "1.56";
		}
		#endregion

		#region 5
		if (PlayerPrefs.GetInt ("CurrentDay") == 5 && PlayerPrefs.GetInt("LandCounter") == 0) {
			percentage = "1.31";
		}
		if (PlayerPrefs.GetInt ("CurrentDay") == 5 && PlayerPrefs.GetInt("LandCounter") == 1) {
			percentage = "1.26";
		}
		if (PlayerPrefs.GetInt ("CurrentDay") == 5 && PlayerPrefs.GetInt("LandCounter") == 2) {
			percentage = "1.21";
		}
		if (PlayerPrefs.GetInt ("CurrentDay") == 5 && PlayerPrefs.GetInt("LandCounter") == 3) {
			percentage = "1.17";
		}
		if (PlayerPrefs.GetInt ("CurrentDay") == 5 && PlayerPrefs.GetInt("LandCounter") == 4) {
			percentage = "1.14";
		}
		if (PlayerPrefs.GetInt ("CurrentDay") == 5 && PlayerPrefs.GetInt("LandCounter") == 5) {
			percentage = "1.11";
		}
		if (PlayerPrefs.GetInt ("CurrentDay") == 5 && PlayerPrefs.GetInt("LandCounter") == 6) {
			percentage = "1.08";
		}
		if (PlayerPrefs.GetInt ("CurrentDay") == 5 && PlayerPrefs.GetInt("LandCounter") == 7) {
			percentage = "1.06";
		}
		if (PlayerPrefs.GetInt ("CurrentDay") == 5 && PlayerPrefs.GetInt("LandCounter") == 8) {
			percentage = "1.04";
		}
		if (PlayerPrefs.GetInt ("CurrentDay") == 5 && PlayerPrefs.GetInt("LandCounter") == 9) {
			percentage = "1.01";
		}
		#endregion

		#region 6
		if (PlayerPrefs.GetInt ("CurrentDay") == 6 && PlayerPrefs.GetInt("LandCounter") == 0) {
			percentage = "0.93";
		}
		if (PlayerPrefs.GetInt ("CurrentDay") == 6 && PlayerPrefs.GetInt("LandCounter") == 1) {
			percentage = "0.90";
		}
		if (PlayerPrefs.GetInt ("CurrentDay") == 6 && PlayerPrefs.GetInt("LandCounter") == 2) {
			percentage = "0.85";
		}
		if (PlayerPrefs.GetInt ("CurrentDay") == 6 && PlayerPrefs.GetInt("LandCounter") == 3) {
			percentage = "0.78";
		}
		if (PlayerPrefs.GetInt ("CurrentDay") == 6 && PlayerPrefs.GetInt("LandCounter") == 4) {
			percentage = "0.72";
		}
		if (PlayerPrefs.GetInt ("CurrentDay") == 6 && PlayerPrefs.GetInt("LandCounter") == 5) {
			percentage = "0.69";
		}
		if (PlayerPrefs.GetInt ("CurrentDay") == 6 && PlayerPrefs.GetInt("LandCounter") == 6) {
			percentage = "0.60";
		}
		if (PlayerPrefs.GetInt ("CurrentDay") == 6 && PlayerPrefs.GetInt("LandCounter") == 7) {
			percentage = "0.58";
		}
		if (PlayerPrefs.GetInt ("CurrentDay") == 6 && PlayerPrefs.GetInt("LandCounter") == 8) {
			percentage = "0.54";
		}
		if (PlayerPrefs.GetInt ("CurrentDay") == 6 && PlayerPrefs.GetInt("LandCounter") == 9) {
			percentage = "0.50";
		}
		#endregion

		#region 7
		if (PlayerPrefs.GetInt ("CurrentDay") == 7 && PlayerPrefs.GetInt("LandCounter") == 0) {
			percentage = "0.47";
		}
		if (PlayerPrefs.GetInt ("CurrentDay") == 7 && PlayerPrefs.GetInt("LandCounter") == 1) {
			percentage = "0.46";
		}
		if (PlayerPrefs.GetInt ("CurrentDay") == 7 && PlayerPrefs.GetInt("LandCounter") == 2) {
			percentage = "0.44";
		}
		if (PlayerPrefs.GetInt ("CurrentDay") == 7 && PlayerPrefs.GetInt("LandCounter") == 3) {
			percentage = "0.42";
		}
		if (PlayerPrefs.GetInt ("CurrentDay") == 7 && PlayerPrefs.GetInt("LandCounter") == 4) {
			percentage = "0.40";
		}
		if (PlayerPrefs.GetInt ("CurrentDay") == 7 && PlayerPrefs.GetInt("LandCounter") == 5) {
			percentage = "0.39";
		}
		if (PlayerPrefs.GetInt ("CurrentDay") == 7 && PlayerPrefs.GetInt("LandCounter") == 6) {
			percentage = "0.37";
		}
		if (PlayerPrefs.GetInt ("CurrentDay") == 7 && PlayerPrefs.GetInt("LandCounter") == 7) {
			percentage = "0.35";
		}
		if (PlayerPrefs.GetInt ("CurrentDay") == 7 && PlayerPrefs.GetInt("LandCounter") == 8) {
			percentage = "0.32";
		}
		if (PlayerPrefs.GetInt ("CurrentDay") == 7 && PlayerPrefs.GetInt("LandCounter") == 9) {
			percentage = "0.30";
		}
		#endregion

		#region 8
		if (PlayerPrefs.GetInt ("CurrentDay") == 8 && PlayerPrefs.GetInt("LandCounter") == 0) {
			percentage = "0.25";
		}
		if (PlayerPrefs.GetInt ("CurrentDay") == 8 && PlayerPrefs.GetInt("LandCounter") == 1) {
			percentage = "0.22";
		}
		if (PlayerPrefs.GetInt ("CurrentDay") == 8 && PlayerPrefs.GetInt("LandCounter") == 2) {
			percentage = "0.21";
		}
		if (PlayerPrefs.GetInt ("CurrentDay") == 8 && PlayerPrefs.GetInt("LandCounter") == 3) {
			percentage = "0.19";
		}
		if (PlayerPrefs.GetInt ("CurrentDay") == 8 && PlayerPrefs.GetInt("LandCounter") == 4) {
			percentage = "0.17";
		}
		if (PlayerPrefs.GetInt ("CurrentDay") == 8 && PlayerPrefs.GetInt("LandCounter") == 5) {
			percentage = "0.16";
		}
		if (PlayerPrefs.GetInt ("CurrentDay") == 8 && PlayerPrefs.GetInt("LandCounter") == 6) {
			percentage = "0.14";
		}
		if (PlayerPrefs.GetInt ("CurrentDay") == 8 && PlayerPrefs.GetInt("LandCounter") == 7) {
			percentage = "0.12";
		}
		if (PlayerPrefs.GetInt ("CurrentDay") == 8 && PlayerPrefs.GetInt("LandCounter") == 8) {
			percentage = "0.11";
		}
		if (PlayerPrefs.GetInt ("CurrentDay") == 8 && PlayerPrefs.GetInt("LandCounter") == 9) {
			percentage = "0.10";
		}
		#endregion

		#region 9
		if (PlayerPrefs.GetInt ("CurrentDay") == 9 && PlayerPrefs.GetInt("LandCounter") == 0) {
			percentage = "0.09";
		}
		if (PlayerPrefs.GetInt ("CurrentDay") == 9 && PlayerPrefs.GetInt("LandCounter") == 1) {
			percentage = "0.09";
		}
		if (PlayerPrefs.GetInt ("CurrentDay") == 9 && PlayerPrefs.GetInt("LandCounter") == 2) {
			percentage = "0.08";
		}
		if (PlayerPrefs.GetInt ("CurrentDay") == 9 && PlayerPrefs.GetInt("LandCounter") == 3) {
			percentage = "0.07";
		}
		if (PlayerPrefs.GetInt ("CurrentDay") == 9 && PlayerPrefs.GetInt("LandCounter") == 4) {
			percentage = "0.06";
		}
		if (PlayerPrefs.GetInt ("CurrentDay") == 9 && PlayerPrefs.GetInt("LandCounter") == 5) {
			percentage = "0.06";
		}
		if (PlayerPrefs.GetInt ("CurrentDay") == 9 && PlayerPrefs.GetInt("LandCounter") == 6) {
			percentage = "0.05";
		}
		if (PlayerPrefs.GetInt ("CurrentDay") == 9 && PlayerPrefs.GetInt("LandCounter") == 7) {
			percentage = "0.05";
		}
		if (PlayerPrefs.GetInt ("CurrentDay") == 9 && PlayerPrefs.GetInt("LandCounter") == 8) {
			percentage = "0.04";
		}
		if (PlayerPrefs.GetInt ("CurrentDay") == 9 && PlayerPrefs.GetInt("LandCounter") == 9) {
			percentage = "0.04";
		}
		#endregion

		#region 10+
		// && binds tighter than ||, so each later test overrides the one before it. Day 10 with
		// LandCounter 3 gives "0.03" and with 6 gives "0.02". Day 11 gives "0.02", or "0.01" past
		// 5 lands, and day 12 and above always give "0.01".
		if (PlayerPrefs.GetInt ("CurrentDay") == 10) {
			percentage = "0.03";
		}
		if (PlayerPrefs.GetInt ("CurrentDay") == 10 && PlayerPrefs.GetInt("LandCounter") > 5 || PlayerPrefs.GetInt ("CurrentDay") == 11) {
			percentage = "0.02";
		}
		if (PlayerPrefs.GetInt ("CurrentDay") == 11 && PlayerPrefs.GetInt("LandCounter") > 5 || PlayerPrefs.GetInt ("CurrentDay") >= 12) {
			percentage = "0.01";
		}
		#endregion
	}

	/// <summary>
	/// Advances the saved day when its lands are used up, picks the day image and fills the three
	/// transition texts. Start calls it before anything else that reads CurrentDay.
	/// </summary>
	void DayTransition () {

		// A missing or zero CurrentDay starts a new run at day 1 with no lands counted.
		if (!PlayerPrefs.HasKey ("CurrentDay") || PlayerPrefs.GetInt("CurrentDay") == 0) {
			PlayerPrefs.SetInt ("CurrentDay", 1);
			PlayerPrefs.SetInt ("LandCounter", 0);
		}

		// VirtualDay cycles from 1 to 5 and restarts at 1 once it reaches 6 or is absent.
		if (!PlayerPrefs.HasKey ("VirtualDay") || PlayerPrefs.GetInt ("VirtualDay") >= 6) {
			PlayerPrefs.SetInt ("VirtualDay", 1);
		}

		if (PlayerPrefs.GetInt("CurrentDay") == 1) {
			dayLands = 4;
		}

		if (PlayerPrefs.GetInt("CurrentDay") == 2) {
			dayLands = 6;
		}			

		if (PlayerPrefs.GetInt("CurrentDay") == 3) {
			dayLands = 8;
		}			

		if (PlayerPrefs.GetInt("CurrentDay") >= 4) {
			dayLands = 10;
		}					

		// Only an exact match moves the day on. Day 2 with LandCounter 6 becomes day 3 with
		// LandCounter 0, but a LandCounter past dayLands is left as it is.
		if (PlayerPrefs.GetInt ("LandCounter") == dayLands) {
			PlayerPrefs.SetInt ("CurrentDay", PlayerPrefs.GetInt ("CurrentDay") + 1);
			PlayerPrefs.SetInt ("LandCounter", 0);
		}	

		// Days 1 to 10 use the Days child named after the day number. The image for day 10 is
		// "10".
		if (PlayerPrefs.GetInt ("CurrentDay") < 11) {
			activeDay = Days.transform.Find (PlayerPrefs.GetInt ("CurrentDay").ToString ()).GetComponent<Image> ();
		}

		// From day 11 on, the image repeats over children "6" to "10": VirtualDay 1 picks "6" and
		// VirtualDay 5 picks "10".
		if (PlayerPrefs.GetInt ("CurrentDay") >= 11) {
			activeDay = Days.transform.Find ((PlayerPrefs.GetInt ("VirtualDay") + 5).ToString ()).GetComponent<Image> ();
		}				
			
		_levelText.text = "DAY " + PlayerPrefs.GetInt ("CurrentDay").ToString ();

		SetPercentage ();

		// Runs after SetPercentage so the text shows the figure for the day as it stands after any
		// advance above.
		progressText.text = "<size=35>" + percentage + "</size>% of all players reached this point";

		// The singular label is used only for exactly one upgrade; zero and any larger count use
		// the plural.
		if (PlayerPrefs.GetInt("AchievementCounter") == 1) {
			upgradeText = " UPGRADE";
		}

		if (PlayerPrefs.GetInt("AchievementCounter") != 1) {
			upgradeText = " UPGRADES";
		}	
			
		achievementText.text = "<size=40>" + PlayerPrefs.GetInt("AchievementCounter").ToString() + "</size>" + upgradeText + " COLLECTED";	
	}

	/// <summary>
	/// Resets the darkener to opaque black before StartDarkener runs, since that coroutine exits at
	/// once if alpha is already 0.05 or lower.
	/// </summary>
	public void Lighten(){
		_darkener.color = Color.black;
		_darkener.gameObject.SetActive (true);
		StartCoroutine (StartDarkener ());
	}
		
	void Update() {
		if (checkUnlocked) {
			Unlocked ();
			checkUnlocked = false;
		}
	}

	/// <summary>
	/// Applies the purchased state on the start menu. It hides the purchase UI and chooses between
	/// SurvivorMode and Unlock, then clears PurchaseChecker.alreadyPurchased. Nothing happens when
	/// the game is not purchased.
	/// </summary>
	void Unlocked () {
		if (SceneManager.GetActiveScene().name == "_StartMenu" && PlayerPrefs.GetInt ("PurchasedGame") == 1) {
			PurchaseButton.SetActive (false);
			Banner.SetActive (false);
			PurchaseOverlay.SetActive (false);

			if (SceneManager.GetActiveScene().name == "_StartMenu" && PlayerPrefs.GetInt ("HighestLevel") == 1) {
				SurvivorMode.SetActive (true);
				Unlock.SetActive (false);
			} else if (SceneManager.GetActiveScene().name == "_StartMenu") {
				Color newColor = new Color (1, 1, 1, 0);
				UnlockableText.color = newColor;
				SurvivorMode.SetActive (false);
				Unlock.SetActive (true);
			}
			PurchaseChecker.alreadyPurchased = false;
		}
	}

	/// <summary>
	/// Stops the overlay particles and clears the static particle flags on ExampleCanvasController
	/// and DisableParticles.
	/// </summary>
	public void StopParticles () {
		OverlayParticles.StopContinuousParticles ();
		ExampleCanvasController.particlesPlaying = false;
		DisableParticles.Particles = false;
	}

	/// <summary>
	/// Fades the darkener from black to clear. Color.Lerp gives alpha 1 − 0.75·time, so the loop
	/// ends once time reaches about 1.27 s, when alpha is 0.05 or lower. The object is then
	/// deactivated so it no longer covers the screen.
	/// </summary>
	IEnumerator StartDarkener()
	{
		float time = 0;
		float speed = 0.75f;
		while (_darkener.color.a > 0.05f){
			_darkener.color = Color.Lerp (Color.black, Color.clear, speed * time);
			time += Time.deltaTime;
			yield return null;
		}
		_darkener.gameObject.SetActive (false);
	}

	public void StartGame(){
		// Raising the sibling index moves Days later among its siblings, so it is drawn over them.
		int tmp = Days.transform.GetSiblingIndex();
		Days.transform.SetSiblingIndex(tmp + 40);

		bool autoStart = false;

		// Rolling 1 resumes straight into the first main variant scene. autoStart stops the block
		// below from running, even though Rolling has just been set to 0.
		if (PlayerPrefs.GetInt ("Rolling") == 1) {
			autoStart = true;
			MyHero.dontJump = false;
			PlayerPrefs.SetInt ("Rolling", 0);
			AchievementManager.upgradeUsed = false;
			MySquare.dontHighlight = false;
			DataManager.Instance.Restart ();
			SceneManager.LoadScene (SceneChecker.Instance.M_Variants [0]);
			// SceneManager.LoadScene finishes on a later frame, so this reset still runs before
			// the scene changes.
			AchievementManager.ConsecutiveKills_M = 0;
		}

		if (PlayerPrefs.GetInt ("Rolling") == 0 ) {
			if (autoStart == false) {
				MyHero.dontJump = false;
				PlayerPrefs.SetInt ("Rolling", 0);
				MySquare.dontHighlight = false;
				if (PCGCellGenerator.Instance != null) {
					Destroy (PCGCellGenerator.Instance.gameObject);
				}

				// The first press on a profile with no finished tutorial shows the tutorial panel
				// instead of starting, and marks the tutorial done. Later presses fade into main
				// mode.
				if (PlayerPrefs.GetInt ("TutorialDone") == 0 || !PlayerPrefs.HasKey ("TutorialDone")) {
					StartTutorialMain.SetActive (true);
					SurvivorMode.SetActive (false);
					PlayerPrefs.SetInt ("TutorialDone", 1);
				} else {		
					if (SceneManager.GetActiveScene().name == "_StartMenu") {	
						Color newColor = new Color (1, 1, 1, 0);
						UnlockableText.color = newColor;
						StartCoroutine (LevelDarkenMain (0.5f));
					}
				}
			}	
		}
	}

	/// <summary>
	/// Clears the hero and square flags and removes any leftover generator before the quick-mode
	/// fade.
	/// </summary>
	public void OpenQuickMode(){
		MyHero.dontJump = false;
		MySquare.dontHighlight = false;
		if (PCGCellGenerator.Instance != null) {
			Destroy (PCGCellGenerator.Instance.gameObject);
		}
		StartCoroutine (LevelDarkenQuick (0.5f));
	}

	public void PulsateText(){
		StartCoroutine (Pulsate ());
	}

	/// <summary>
	/// Fades UnlockableText in, holds it for 5 s, then fades it out. Each frame moves the colour a
	/// 10·deltaTime share of the way, about a sixth at 60 fps, so the fade slows near its target.
	/// The thresholds 0.95 and 0.05 end each loop.
	/// </summary>
	IEnumerator Pulsate(){
		if (allowLerp == true) {
			allowLerp = false;
			Color newColor = new Color (1f, 1f, 1f, 0f);
			UnlockableText.color = newColor;

			while (UnlockableText.color.a < 0.95) {
				UnlockableText.color = Color.Lerp (UnlockableText.color, Color.white, 10 * Time.deltaTime);
				yield return null;
			}

			yield return new WaitForSeconds (5);

			while (UnlockableText.color.a > 0.05) {
				UnlockableText.color = Color.Lerp (UnlockableText.color, newColor, 10 * Time.deltaTime);
				yield return null;
			}
			allowLerp = true;
		}
	}

	public IEnumerator LevelDarkenMain(float speed)
	{
		// Raises static flags read by other classes, and tells the marker and colliders to darken
		// or turn off, before the new scene loads.
		AchievementManager.checkUnlocks = true;
		DayChecker.checkDays = true;

		MoveMarker.mainDarken = true;

		MoveMarker.darkenMarker = true;
		MoveMarker.darkenPlayer = true;
		EnableCollider.disableCol = true;
		EnemyCollider.disableCol = true;

		// The PlayerPrefs key is the mode name, the SaveData type name and the level name joined
		// together.
		int level = PlayerPrefs.GetInt (CellGrid.GameModes.Main.ToString () + DataManager.SaveData.level.GetType ().ToString () + DataManager.SaveData.level.ToString ());
		// A new campaign has no saved level: its colour trackers start reset, as ReachWithoutKillingColor needs.
		if (level == 0) AchievementManager.ResetTrackReachWithoutKillingColor ();

		_darkener.gameObject.SetActive (true);

		_levelText.enabled = true;
		progressText.enabled = true;
		achievementText.enabled = true;
		activeDay.enabled = true;

		// A stored level of 0 becomes 1, so the scene that loads next starts at level 1.
		if (DataManager.GetInt (DataManager.SaveData.level) == 0) {
			DataManager.SetValue (DataManager.SaveData.level, 1);
		}

		// Rebuilds the texts from PlayerPrefs and the percentage cached in Start; this coroutine
		// does not call SetPercentage again.
		_levelText.text = "DAY " + PlayerPrefs.GetInt ("CurrentDay").ToString ();
		progressText.text = "<size=35>" + percentage + "</size>% of all players reached this point";

		if (PlayerPrefs.GetInt("AchievementCounter") == 1) {
			upgradeText = " UPGRADE";
		}

		if (PlayerPrefs.GetInt("AchievementCounter") != 1) {
			upgradeText = " UPGRADES";
		}	

		achievementText.text = "<size=40>" + PlayerPrefs.GetInt("AchievementCounter").ToString() + "</size>" + upgradeText + " COLLECTED";

		// The fade uses t = speed·time from the current colours, so it speeds up. Color.Lerp
		// clamps t, so at speed 0.5 every colour reaches its target by 2 s at the latest. The loop
		// ends once the darkener's alpha reaches 0.95.
		float time = 0;

		StartCoroutine (AudioManager.PlaySound (AudioManager.Instance.general, AudioManager.Instance.FadeOut, 0));

		while (_darkener.color.a < 0.95f) {
			_darkener.color = Color.Lerp (_darkener.color, Color.black, speed * time);
			_levelText.color = Color.Lerp (_levelText.color, Color.white, speed * time);
			if (PlayerPrefs.GetInt ("LandCounter") > 0) {
				marker.color = Color.Lerp (marker.color, Color.white, speed * time);
			}
			progressText.color = Color.Lerp (progressText.color, new Color(progressText.color.r, progressText.color.g, progressText.color.b, 1), speed * time);
			achievementText.color = Color.Lerp (achievementText.color, new Color(achievementText.color.r, achievementText.color.g, achievementText.color.b, 1), speed * time);
			activeDay.color = Color.Lerp (activeDay.color, Color.white, speed * time);

			time += Time.deltaTime;
			yield return null;
		}

		// Snaps each faded element to full alpha, because the loop stops just short of it.
		_darkener.color = new Color(_darkener.color.r, _darkener.color.g, _darkener.color.b, 1);
		_levelText.color = new Color(_levelText.color.r, _levelText.color.g, _levelText.color.b, 1);
		if (PlayerPrefs.GetInt ("LandCounter") > 0) {
			marker.color = new Color(marker.color.r, marker.color.g, marker.color.b, 1);
		}
		progressText.color = new Color(progressText.color.r, progressText.color.g, progressText.color.b, 1);
		achievementText.color = new Color(achievementText.color.r, achievementText.color.g, achievementText.color.b, 1);
		activeDay.color = new Color(activeDay.color.r, activeDay.color.g, activeDay.color.b, 1);

		// More than one main variant goes through SceneChecker.LoadMain; otherwise the first
		// variant is loaded directly.
		if (SceneChecker.Instance.M_Variants.Count > 1) {
			SceneChecker.Instance.LoadMain ();
		} else {
			SceneManager.LoadScene (SceneChecker.Instance.M_Variants [0]);
		}
		yield return null;
	}

	/// <summary>
	/// Quick-mode version of LevelDarkenMain. It hides the day strip, shows "LAND n" with ornaments
	/// and one of six day or night images, fades to black, then loads a quick variant scene.
	/// </summary>
	public IEnumerator LevelDarkenQuick(float speed)
	{
		Days.SetActive (false);

		int level = PlayerPrefs.GetInt (CellGrid.GameModes.Quick.ToString () + DataManager.SaveData.level.GetType ().ToString () + DataManager.SaveData.level.ToString ());
		// A stored 0 is treated as level 1.
		level = level != 0 ? level : 1;
		// level % 1 is always 0 for an int, so tmp is level − 1 and sceneToLoad is (level − 1) % 6.
		// Level 1 shows Day2, level 5 shows Night3 and level 6 shows Day1.
		int tmp = (level % 1).Equals (0) ? level - 1 : level - level % 1;

		int sceneToLoad = tmp % 6;
		if (sceneToLoad == 0) {			
			DayStart = Day2;
		}

		if (sceneToLoad == 1) {			
			DayStart = Day3;
		}

		if (sceneToLoad == 2) {			
			DayStart = Night1;
		}

		if (sceneToLoad == 3) {			
			DayStart = Night2;
		}

		if (sceneToLoad == 4) {			
			DayStart = Night3;
		}

		if (sceneToLoad == 5) {			
			DayStart = Day1;
		}

		// DayStart always holds one of the six images at this point, because (level − 1) % 6 is 0
		// to 5 for any level of 1 or more.
		_darkener.gameObject.SetActive (true);

		ornaments.enabled = true;

		quickText.enabled = true;
		DayStart.enabled = true;
		quickText.text = "LAND " + level;

		float time = 0;

		StartCoroutine (AudioManager.PlaySound (AudioManager.Instance.general, AudioManager.Instance.FadeOut, 0));

		// Same clamped, speeding-up fade as LevelDarkenMain, ending once the darkener's alpha
		// reaches 0.95.
		while (_darkener.color.a < 0.95f) {
			_darkener.color = Color.Lerp (_darkener.color, Color.black, speed * time);
			quickText.color = Color.Lerp (quickText.color, Color.white, speed * time);
			ornaments.color = Color.Lerp (ornaments.color, Color.white, speed * time);
			DayStart.color = Color.Lerp (DayStart.color, Color.white, speed * time);

			time += Time.deltaTime;
			yield return null;
		}

		_darkener.color = new Color(_darkener.color.r, _darkener.color.g, _darkener.color.b, 1);
		quickText.color = new Color(quickText.color.r, quickText.color.g, quickText.color.b, 1);
		ornaments.color = new Color(ornaments.color.r, ornaments.color.g, ornaments.color.b, 1);
		DayStart.color = new Color(DayStart.color.r, DayStart.color.g, DayStart.color.b, 1);

		// More than one quick variant goes through SceneChecker.LoadQuick; otherwise the first
		// variant is loaded.
		if (SceneChecker.Instance.Q_Variants.Count > 1) {
			SceneChecker.Instance.LoadQuick ();
		} else {
			SceneManager.LoadScene (SceneChecker.Instance.Q_Variants [0]);
		}
		yield return null;
	}

	/// <summary>
	/// Application.Quit has no effect inside the Unity editor.
	/// </summary>
	public void ExitGame() {
		Application.Quit ();
	}

	/// <summary>
	/// Leaves a run for scene 0. It destroys the SceneChecker, PCGCellGenerator and, in tutorial
	/// mode, TutorialManager objects, so they do not carry over.
	/// </summary>
	public void OpenMain(){
		MyHero.dontJump = false;
		MySquare.dontHighlight = false;
		Destroy(SceneChecker.Instance.gameObject);
		// Saves only when no roll-resume is pending.
		if (PlayerPrefs.GetInt ("Rolling") == 0) {
			SaveManager.Instance.Save ();
		}
		// A living hero sets the load flag to "True"; a dead or missing hero leaves it untouched.
		if (CellGrid.Instance.Hero != null) {
			if (CellGrid.Instance.Hero.HitPoints > 0) {
				DataManager.SetValue (DataManager.SaveData.load, "True");
			}		
		}
		Destroy (PCGCellGenerator.Instance.gameObject);

		if (CellGrid.Instance.GameMode.Equals(CellGrid.GameModes.Tutorial)){
			Destroy (TutorialManager.Instance.gameObject);
		}

		SceneManager.LoadScene (0);
	}

	public void OpenTutorial(){
		SceneManager.LoadScene ("Tutorial");		
	}

	public void StartSelecter(){
		StartCoroutine (LevelDarkenSelecter (0.5f));
	}

	/// <summary>
	/// Same clamped fade-to-black as the level coroutines, with no label, then loads
	/// CharacterSelecter.
	/// </summary>
	public IEnumerator LevelDarkenSelecter(float speed)
	{
		_darkener.gameObject.SetActive (true);
		float time = 0;

		while (_darkener.color.a < 0.95f) {
			_darkener.color = Color.Lerp (_darkener.color, Color.black, speed * time);
			time += Time.deltaTime;
			yield return null;
		}

		_darkener.color = new Color(_darkener.color.r, _darkener.color.g, _darkener.color.b, 1);
		OpenSelecter ();
		yield return null;
	}

	public void OpenSelecter (){
		SceneManager.LoadScene ("CharacterSelecter");		
	}

	/// <summary>
	/// Restarts the current mode from its first variant scene. Main also resets the upgrade count,
	/// lands and Rolling; Quick only resets its kill streak.
	/// </summary>
	public void Retry(){
		MyHero.dontJump = false;
		AchievementManager.upgradeUsed = false;
		MySquare.dontHighlight = false;
		if (PCGCellGenerator.Instance.gameObject != null) {
			Destroy (PCGCellGenerator.Instance.gameObject);
		}
		DataManager.Instance.Restart ();
		switch (CellGrid.Instance.GameMode) {
		case CellGrid.GameModes.Main:
			PlayerPrefs.SetInt ("AchievementCounter", 0);
			PlayerPrefs.SetInt ("LandCounter", 0);
			PlayerPrefs.SetInt ("Rolling", 0);
			SceneManager.LoadScene (SceneChecker.Instance.M_Variants [0]);
			AchievementManager.ConsecutiveKills_M = 0;
			break;
		case CellGrid.GameModes.Quick:
			SceneManager.LoadScene (SceneChecker.Instance.Q_Variants[0]);
			AchievementManager.ConsecutiveKills_Q = 0;
			break;
		}
	}


	/// <summary>
	/// Like Retry, except MyHero.dontJump is cleared only for main mode.
	/// </summary>
	public void StartNewGame () {
		AchievementManager.upgradeUsed = false;
		MySquare.dontHighlight = false;		
		if (PCGCellGenerator.Instance.gameObject != null) {
			Destroy (PCGCellGenerator.Instance.gameObject);
		}
		DataManager.Instance.Restart ();


		if (CellGrid.Instance.GameMode.Equals (CellGrid.GameModes.Main)){
			PlayerPrefs.SetInt ("AchievementCounter", 0);
			PlayerPrefs.SetInt ("LandCounter", 0);
			MyHero.dontJump = false;
			PlayerPrefs.SetInt ("Rolling", 0);
			SceneManager.LoadScene (SceneChecker.Instance.M_Variants [0]);
			AchievementManager.ConsecutiveKills_M = 0;
		}
		if (CellGrid.Instance.GameMode.Equals (CellGrid.GameModes.Quick)){
			Destroy (PCGCellGenerator.Instance.gameObject);
			SceneManager.LoadScene (SceneChecker.Instance.Q_Variants[0]);
			AchievementManager.ConsecutiveKills_Q = 0;
		}
	}

	/// <summary>
	/// Loads the scene named "Main0" directly, without SceneChecker or any flag resets.
	/// </summary>
	public void ForceStartMain (){
		SceneManager.LoadScene ("Main0");
	}

	public void ForceStartQuick (){
		SceneManager.LoadScene ("Quick0");		
	}

	/// <summary>
	/// Removes the saved leaderBoard entry through DataManager.
	/// </summary>
	public void ResetLeaderBoard () {
		DataManager.Delete (DataManager.SaveData.leaderBoard);
	}
}
