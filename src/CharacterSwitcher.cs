/*
 * Drives one character card on a selection screen, and the GameObject's name decides which
 * branches apply. Start reads a per-character unlock flag from PlayerPrefs and shows either the
 * locked or the unlocked hero, with the unlock text shown only while the character is locked.
 * Update watches the static SelectorUI.Selected flag together with the saved SelectedCharacter
 * index. The card whose name matches that index plays the button sound, starts a single spin
 * through Rotate, and clears the flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MalbersAnimations.Selector;
using UnityEngine.UI;

public class CharacterSwitcher : MonoBehaviour {

    /// <summary>
    /// Start switches LockedHero, UnlockedHero and UnlockText; Rotate switches SelectButton and
    /// SelectedButton.
    /// </summary>
    public GameObject LockedHero;
    public GameObject UnlockedHero;
    public GameObject UnlockText;
    public GameObject SelectButton;
    public GameObject SelectedButton;

        // Use this for initialization
        void Start () {

        // PlayerPrefs.GetInt returns 0 for a missing key, so a character whose flag was never
        // saved takes the locked branch below. Each name has a paired unlocked and locked test, so
        // exactly one of the two runs. A name not listed in Start, including The Gunslinger,
        // leaves all three objects as they are in the scene.
        if (this.gameObject.name == "The Golden Gunslinger" && PlayerPrefs.GetInt("Character2Unlocked") == 1){
            LockedHero.SetActive(false);
            UnlockedHero.SetActive(true);
            UnlockText.SetActive(false);
        }

        if (this.gameObject.name == "The Golden Gunslinger" && PlayerPrefs.GetInt("Character2Unlocked") != 1){
            LockedHero.SetActive(true);
            UnlockedHero.SetActive(false);
            UnlockText.SetActive(true);
        }

        if (this.gameObject.name == "The Detective" && PlayerPrefs.GetInt("Character3Unlocked") == 1){
            LockedHero.SetActive(false);
            UnlockedHero.SetActive(true);
            UnlockText.SetActive(false);
        }

        if (this.gameObject.name == "The Detective" && PlayerPrefs.GetInt("Character3Unlocked") != 1){
            LockedHero.SetActive(true);
            UnlockedHero.SetActive(false);
            UnlockText.SetActive(true);
        }

        if (this.gameObject.name == "The Hustler" && PlayerPrefs.GetInt("Character4Unlocked") == 1){
            LockedHero.SetActive(false);
            UnlockedHero.SetActive(true);
            UnlockText.SetActive(false);
        }

        if (this.gameObject.name == "The Hustler" && PlayerPrefs.GetInt("Character4Unlocked") != 1){
            LockedHero.SetActive(true);
            UnlockedHero.SetActive(false);
            UnlockText.SetActive(true);
        }

        if (this.gameObject.name == "The Mobster" && PlayerPrefs.GetInt("Character5Unlocked") == 1){
            LockedHero.SetActive(false);
            UnlockedHero.SetActive(true);
            UnlockText.SetActive(false);
        }

        if (this.gameObject.name == "The Mobster" && PlayerPrefs.GetInt("Character5Unlocked") != 1){
            LockedHero.SetActive(true);
            UnlockedHero.SetActive(false);
            UnlockText.SetActive(true);
        }

        if (this.gameObject.name == "The Explorer" && PlayerPrefs.GetInt("Character6Unlocked") == 1){
            LockedHero.SetActive(false);
            UnlockedHero.SetActive(true);
            UnlockText.SetActive(false);
        }

        if (this.gameObject.name == "The Explorer" && PlayerPrefs.GetInt("Character6Unlocked") != 1){
            LockedHero.SetActive(true);
            UnlockedHero.SetActive(false);
            UnlockText.SetActive(true);
        }

    }
	
	// Update is called once per frame
	void Update () {


        // Selected is static and shared by every card, so the matching card clears it after
        // reacting; without that it would start a new spin every frame. Indexes 1 to 6 map to the
        // names in the order below. If no card's name matches the saved index, the flag stays set.
        if (this.gameObject.name == "The Gunslinger" && SelectorUI.Selected && PlayerPrefs.GetInt("SelectedCharacter") == 1){
            StartCoroutine (AudioManager.PlaySound (AudioManager.Instance.general, AudioManager.Instance.Button, 0));
            StartCoroutine(Rotate(1f));
            SelectorUI.Selected = false;
        }

        if (this.gameObject.name == "The Golden Gunslinger" && SelectorUI.Selected && PlayerPrefs.GetInt("SelectedCharacter") == 2){
            StartCoroutine (AudioManager.PlaySound (AudioManager.Instance.general, AudioManager.Instance.Button, 0));
            StartCoroutine(Rotate(1f));
            SelectorUI.Selected = false;
        }

        if (this.gameObject.name == "The Detective" && SelectorUI.Selected && PlayerPrefs.GetInt("SelectedCharacter") == 3){
            StartCoroutine (AudioManager.PlaySound (AudioManager.Instance.general, AudioManager.Instance.Button, 0));
            StartCoroutine(Rotate(1f));
            SelectorUI.Selected = false;
        }

        if (this.gameObject.name == "The Hustler" && SelectorUI.Selected && PlayerPrefs.GetInt("SelectedCharacter") == 4){
            StartCoroutine (AudioManager.PlaySound (AudioManager.Instance.general, AudioManager.Instance.Button, 0));
            StartCoroutine(Rotate(1f));
            SelectorUI.Selected = false;
        }

        if (this.gameObject.name == "The Mobster" && SelectorUI.Selected && PlayerPrefs.GetInt("SelectedCharacter") == 5){
            StartCoroutine (AudioManager.PlaySound (AudioManager.Instance.general, AudioManager.Instance.Button, 0));
            StartCoroutine(Rotate(1f));
            SelectorUI.Selected = false;
        }

        if (this.gameObject.name == "The Explorer" && SelectorUI.Selected && PlayerPrefs.GetInt("SelectedCharacter") == 6){
            StartCoroutine (AudioManager.PlaySound (AudioManager.Instance.general, AudioManager.Instance.Button, 0));
            StartCoroutine(Rotate(1f));
            SelectorUI.Selected = false;
        }

    }

    /// <summary>
    /// Hides SelectButton, shows SelectedButton, then turns the object one full turn about Y over
    /// duration seconds.
    /// </summary>
    IEnumerator Rotate(float duration) {
         SelectButton.SetActive(false);
         SelectedButton.SetActive(true);
         float startRotation = transform.eulerAngles.y;
         float endRotation = startRotation + 360.0f;
         float t = 0.0f;
         while (t < duration) {
             t += Time.deltaTime;
             // Mathf.Lerp clamps t / duration to 1, so a last frame that overshoots still ends on
             // the start angle. For example, with a start of 90, halfway gives 270 and the end
             // gives 450 % 360 = 90.
             float yRotation = Mathf.Lerp(startRotation, endRotation, t / duration) % 360.0f;
             transform.eulerAngles = new Vector3(transform.eulerAngles.x, yRotation, transform.eulerAngles.z);
             yield return null;
         }
 
     }

}
