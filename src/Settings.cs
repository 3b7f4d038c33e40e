/*
 * Loads five on/off preferences from DataManager into their Toggle widgets and runs the open and
 * close animations of a menu panel built on the TransitionEffects base class. Enabling the object
 * records each button's start position and starts OpenMenu. OpenMenu may darken the scene, fades
 * in the title, credits and cross, then flies each button in, one after another. Close runs
 * CloseMenu, which flies the parent out, hides the buttons, fades the text, may lighten the scene,
 * and deactivates the object. Deactivation triggers OnDisable, which puts the buttons back at
 * their recorded positions.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Settings : TransitionEffects
{
    private static Settings _instance = null;
    public bool Audio, Swipe, Arrow, FPS, MoveToBottom;
    public Toggle AudioToggle, SwipeToggle, ArrowToggle, FPSToggle, MoveToBottomToggle;

    public Text Title, Credits;
    public Image Cross;
    private Text OptionsText;

    public static Settings Instance;

    private bool opening, closing;
    private bool _darken, _lighten;
    private int index;

    void Awake()
    {
        // if there is none, make THIS the one
        if (Instance == null)
        {
            // Only the first instance registers; a later one keeps running but is not reachable
            // through Instance.
            Instance = this;
        }
        // Starting fully transparent gives the fade loops in OpenMenu a known starting alpha.
        var invisible = new Color(1f, 1f, 1f, 0f);
        Title.color = invisible;
        Credits.color = invisible;
        Cross.color = invisible;
    }

    void Start()
    {
        UpdateSettings();
    }

    /// <summary>
    /// Each block is skipped when its toggle is not assigned. An empty stored string means the
    /// setting was never saved and defaults to on. Otherwise bool.Parse accepts only "True" or
    /// "False", ignoring case, and throws on anything else. Toggle.Switch stores the values it
    /// reads here.
    /// </summary>
    public void UpdateSettings()
    {
        if (AudioToggle != null)
        {
            if (String.IsNullOrEmpty(DataManager.GetString(DataManager.Settings.audio)))
                Audio = true;
            else
                Audio = bool.Parse(DataManager.GetString(DataManager.Settings.audio));
            AudioToggle.IsOn = Audio;
            AudioToggle.UpdateSprite();
            // Only the ambient loop starts here, and only when audio is on.
            if (Audio)
                StartCoroutine(AudioManager.PlayAmbientNoices(AudioManager.Instance.background,
                    AudioManager.Instance.AmbientSounds, true));
        }
        if (SwipeToggle != null)
        {
            if (String.IsNullOrEmpty(DataManager.GetString(DataManager.Settings.swipe)))
                Swipe = true;
            else
                Swipe = bool.Parse(DataManager.GetString(DataManager.Settings.swipe));
            SwipeToggle.IsOn = Swipe;
            SwipeToggle.UpdateSprite();
        }
        if (ArrowToggle != null)
        {
            if (String.IsNullOrEmpty(DataManager.GetString(DataManager.Settings.arrow)))
                Arrow = true;
            else
                Arrow = bool.Parse(DataManager.GetString(DataManager.Settings.arrow));
            ArrowToggle.IsOn = Arrow;
            ArrowToggle.UpdateSprite();
        }
        if (FPSToggle != null)
        {
            if (String.IsNullOrEmpty(DataManager.GetString(DataManager.Settings.frame)))
                FPS = true;
            else
                FPS = bool.Parse(DataManager.GetString(DataManager.Settings.frame));
            FPSToggle.IsOn = FPS;
            FPSToggle.UpdateSprite();
        }
        if (MoveToBottomToggle != null)
        {
            if (String.IsNullOrEmpty(DataManager.GetString(DataManager.Settings.moveBottom)))
                MoveToBottom = true;
            else
                MoveToBottom = bool.Parse(DataManager.GetString(DataManager.Settings.moveBottom));
            MoveToBottomToggle.IsOn = MoveToBottom;
            MoveToBottomToggle.UpdateSprite();
        }
    }

    [SerializeField]
    private GameObject _buttonParent;

    [SerializeField]
    [Tooltip("Make sure the buttons are the first children in this list (In the order you want them from top to bottom)")]
    private List<GameObject> _children;
    /// <summary>
    /// Index i pairs with child i in sibling order, so this list needs at least as many entries as
    /// the button parent has children.
    /// </summary>
    [SerializeField]
    public List<Vector2> _inMenuPositions;
    private List<Vector3> _originPositions;
    [SerializeField]
    private Vector2 _outMenuPosition;

    private CellGridState lastState;

    void OnEnable()
    {
        // The lists are rebuilt on every enable, so they follow the current child order and count.
        _children = new List<GameObject>();
        _originPositions = new List<Vector3>();

        for (int i = 0; i < _buttonParent.transform.childCount; i++)
        {
            _children.Add(_buttonParent.transform.GetChild(i).gameObject);
            _originPositions.Add(_children[i].transform.localPosition);
        }
        StartCoroutine(OpenMenu());
    }

    void OnDisable()
    {
        for (int i = 0; i < _children.Count; i++)
        {
            // Undoes CloseMenu, which parks most buttons off screen before the object is disabled.
            _children[i].transform.localPosition = _originPositions[i];
        }
    }

    public void Close(bool closePartially)
    {
        StartCoroutine(CloseMenu(closePartially));
    }

    public IEnumerator OpenMenu()
    {
        
        // Only the scene at build index 0 waits for the darken effect from the base class to
        // finish.
        if (SceneManager.GetActiveScene().buildIndex.Equals(0))
        {
            CallLevelDarken(1f, 1f);
            yield return new WaitUntil(NotBusyDarkening);
        }
        if (SceneManager.GetActiveScene().name != "_StartMenu")
            yield return new WaitForSeconds(0.5f);

        var visible = new Color(1f, 1f, 1f, 1f);
        var slightlyInvisible = new Color(1f, 1f, 1f, 0.8f);

        // Each frame closes a share of the gap to the target equal to 10 × deltaTime. At 60 fps
        // that share is about 1/6, so alpha climbs from 0 past 0.95 in about 17 frames. Lerp
        // clamps its factor to 1, so a very slow frame jumps straight to the target. Only the
        // title's alpha ends the loop. The credits settle at 0.8 alpha.
        while (Title.color.a < 0.95f)
        {
            Title.color = Color.Lerp(Title.color, visible, 10 * Time.deltaTime);
            Credits.color = Color.Lerp(Credits.color, slightlyInvisible, 10 * Time.deltaTime);
            Cross.color = Color.Lerp(Cross.color, visible, 10 * Time.deltaTime);
            yield return null;
        }
        
        // CloseMenu leaves the parent at _outMenuPosition, so it has to be re-centred before the
        // buttons fly in.
        _buttonParent.transform.localPosition = Vector3.zero;
        for (int i = 0; i < _children.Count; i++)
        {
            _children[i].SetActive(true);
            // Waiting on each FlyIn staggers the buttons: the next one starts only after the
            // previous one arrives.
            yield return StartCoroutine(FlyIn(_children[i].transform.localPosition, _inMenuPositions[i], _children[i].transform, 10f));
        }
        yield return null;
    }

    /// <summary>
    /// Predicates for WaitUntil that read busy flags kept by the base class.
    /// </summary>
    private bool NotBusyDarkening()
    {
        return !BusyDarkeningPart;
    }

    private bool NotFlyingIn()
    {
        return !BusyFlyingIn;
    }

    private bool NotBusyLightening()
    {
        return !BusyLighteningPart;
    }

    public IEnumerator CloseMenu(bool closePartially)
    {
        yield return StartCoroutine(FlyIn(_buttonParent.transform.localPosition, _outMenuPosition, _buttonParent.transform, 10f));
        for (int i = 0; i < _children.Count; i++)
        {
            // The last child keeps its current position and the others return to their origin.
            // Every child not named "PausedText" is then overwritten to (0, -750) below, so this
            // reset only sticks for that child.
            _children[i].transform.localPosition = i == _children.Count - 1 ? _children[i].transform.localPosition : _originPositions[i];
            _children[i].SetActive(false);
            if (!_children[i].name.Equals("PausedText"))
                _children[i].transform.transform.localPosition = new Vector2(0, -750f);
        }

        // Same decay as in OpenMenu, running toward zero alpha and stopping at 0.04 or below.
        while (Title.color.a > 0.04f)
        {
            var clear = new Color(1f, 1f, 1f, 0f);
            Title.color = Color.Lerp(Title.color, clear, 10 * Time.deltaTime);
            Credits.color = Color.Lerp(Credits.color, clear, 10 * Time.deltaTime);
            Cross.color = Color.Lerp(Cross.color, clear, 10 * Time.deltaTime);
            yield return null;
        }

        // A partial close skips the lightening, so the scene stays darkened.
        if (!closePartially)
        {
            yield return StartCoroutine(MenuLighten(0f, 2f));
            yield return new WaitUntil(NotBusyLightening);
        }
        // Deactivating fires OnDisable, which restores the button positions.
        gameObject.SetActive(false);
        yield return null;
    }
}
