/*
 * Runs the pause menu. On enable it switches the cell grid to a menu state, collects the children
 * of _buttonParent, darkens the level and flies each child in one after another. Close picks the
 * next screen from a string, flies the button group out, opens the settings or score menu if
 * asked, parks the children, fades the title and disables itself. Only a return to the game
 * lightens the level again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Pause : TransitionEffects
{
    int index = 0;
    [SerializeField]
    private GameObject _buttonParent;
    [Tooltip("Make sure the buttons are the first children in this list (In the order you want them from top to bottom)")]
    [SerializeField]
    private List<GameObject> _children;
    [SerializeField]
    private List<Vector2> _inMenuPositions;
    private List<Vector3> _originPositions;
    [SerializeField]
    private Vector2 _outMenuPosition;
    private CellGridState  lastState;
    public GameObject SettingsMenu;
    public GameObject ScoreMenu;
    public float FlyInSpeed;
    public Text Title;
    private bool start;
    private Text PausedText;
    private bool _booting = true;

    public enum NextScreen
    {
        Game,
        Settings,
        Score
    }

    public void CallOpenSettings()
    {
        StartCoroutine(OpenSettings());
    }


    IEnumerator OpenSettings()
    {
        // Waits for any running fly-in to finish before showing settings.
        yield return new WaitUntil(NotFlyingIn);
        SettingsMenu.SetActive(true);

    }

    void Awake()
    {
        _children = new List<GameObject>();
        _originPositions = new List<Vector3>();
        // Awake disables the object at once, so the menu stays hidden until something enables it.
        this.gameObject.SetActive(false);
        // Requires a child named PausedText that carries a Text component.
        PausedText = this.transform.Find("PausedText").GetComponent<Text>();
    }

    void OnEnable()
    {
        CellGrid.Instance.CellGridState = new CellGridStateMenu(CellGrid.Instance, CellGrid.Instance.CellGridState);
        // The lists are rebuilt on each open, so children are not added twice across pauses.
        _children = new List<GameObject>();
        _originPositions = new List<Vector3>();
        StartCoroutine(OpenMenu());
    }

    public void Close(string screen)
    {
        // Any string other than the three names falls back to Game.
        NextScreen nextScreen = NextScreen.Game;
        if (screen.Equals("Game"))
        {
            nextScreen = NextScreen.Game;
        }
        else if (screen.Equals("Settings"))
        {
            nextScreen = NextScreen.Settings;
        }
        else if (screen.Equals("Score"))
        {
            nextScreen = NextScreen.Score;
        }

        StartCoroutine(CloseMenu(nextScreen));
    }
    public IEnumerator OpenMenu()
    {
        for (int i = 0; i < _buttonParent.transform.childCount; i++)
        {
            _buttonParent.transform.GetChild(i).gameObject.SetActive(true);

            // Platform checks run one at a time, and each finishes before the next child is
            // activated.
            if (_buttonParent.transform.GetChild(i).GetComponent<PlatformSpecificComponent>() != null)
            {
                yield return StartCoroutine(_buttonParent.transform.GetChild(i).GetComponent<PlatformSpecificComponent>().Check());
            }
        }


        // Undoes the fly-out from the last close, so origins are recorded from the group's home
        // position.
        _buttonParent.transform.localPosition = Vector2.zero;

        for (int i = 0; i < _buttonParent.transform.childCount; i++)
        {
            _children.Add(_buttonParent.transform.GetChild(i).gameObject);
            _originPositions.Add(_children[i].transform.localPosition);
        }

        yield return StartCoroutine(LevelDarken(1f, 0.1f));


        for (int i = 0; i < _children.Count; i++)
        {
            _children[i].SetActive(true);
            // PausedText is shown but not moved. Every other child needs an entry at its own index
            // in _inMenuPositions.
            if (!_children[i].name.Equals("PausedText"))
            {
                yield return StartCoroutine(FlyIn(_children[i].transform.localPosition, _inMenuPositions[i], _children[i].transform, FlyInSpeed));
            }

        }

        yield return null;
    }

    bool NotBusyDarkening()
    {
        return !BusyDarkeningPart;
    }

    bool NotFlyingIn()
    {
        return !BusyFlyingIn;
    }

    bool NotBusyLightening()
    {
        return !BusyLighteningPart;
    }


    public IEnumerator CloseMenu(NextScreen screen)
    {
        yield return new WaitForSeconds(0.1f);

        // The whole group flies out together rather than child by child.
        yield return StartCoroutine(FlyIn(_buttonParent.transform.localPosition, _outMenuPosition, _buttonParent.transform, FlyInSpeed));

        if (screen.Equals(NextScreen.Settings))
        {
            SettingsMenu.SetActive(true);
        }
        if (screen.Equals(NextScreen.Score))
        {
            ScoreMenu.SetActive(true);
        }


        for (int i = 0; i < _children.Count; i++)
        {


            // Every child except the last gets its recorded origin back.
            _children[i].transform.localPosition = i != _children.Count - 1 ? _originPositions[i] : _children[i].transform.localPosition;
            _children[i].SetActive(false);

            if (!_children[i].name.Equals("PausedText"))
            {
                // Children other than PausedText then end at (0, -500), overriding the restore
                // above.
                _children[i].transform.transform.localPosition = new Vector2(0f, -500f);
            }



        }


        // Lerps alpha toward 0 each frame and stops once it is 0.05 or below.
        while (Title.color.a > 0.05f)
        {
            Color clear = new Color(1f, 1f, 1f, 0f);
            Title.color = Color.Lerp(Title.color, clear, 10f * Time.deltaTime);
            yield return null;
        }

        // Settings and Score keep the level dark behind them.
        if (screen.Equals(NextScreen.Game))
        {
            yield return StartCoroutine(MenuLighten(0f, 2f));
        }




        this.gameObject.SetActive(false);
        // Resets the title to opaque white for the next open, so any other title colour is lost.
        Title.color = new Color(1f, 1f, 1f, 1f);

        yield return null;
    }
}
