/*
 * Drives an upgrade summary panel. When enabled, it rebuilds its three text blocks, puts the grid
 * into a menu state, opens its first tab and runs an open sequence: darken, fly the panel in, then
 * fade in the exit button and title. AddUpgradeText records each non-restock upgrade into a
 * per-ability store string. UpdateText turns those stores into display text by filling
 * placeholders from the grid's upgrade list. Close runs the reverse sequence and deactivates the
 * object only after lightening ends.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class UpgradeOverview : TabMenu {
    private MyHero _hero;

    //Flying menu vars
    public GameObject parent;
    public Image Exit;
    public Text Title;

    //Text
    public Text HealText;
    public Text RangeText;
    public Text JumpText;
    /// <summary>
    /// Each store holds entries shaped text}Method}\n: with the newest entry first; UpdateText
    /// parses exactly this layout, so separators changed in AddUpgradeText must be changed there
    /// too.
    /// </summary>
    public string HealTextStore;
    public string RangeTextStore;
    public string JumpTextStore;

    
    private GameObject _lastOpenedTab = null;

    /// <summary>
    /// Local position the panel flies to on open; _outMenuPosition is where it flies on close.
    /// </summary>
    [SerializeField]
    private Vector2 _inMenuPositions;

    private Vector2 _originPositions;

    [SerializeField]
    private Vector2 _outMenuPosition;

    private bool opening = false;
    private bool closing = false;

    private bool _darken = false;
    private bool _lighten = false;

    private static UpgradeOverview _instance;

    /// <summary>
    /// Found by name on first use; GameObject.Find needs Canvas to be active, while transform.Find
    /// also reaches an inactive UpgradeOverview child.
    /// </summary>
    public static UpgradeOverview Instance {
        get {
            if (_instance == null) {                
                GameObject canvas = GameObject.Find("Canvas");
                GameObject upgradeOverview = canvas.transform.Find("UpgradeOverview").gameObject;
                UpgradeOverview instance = upgradeOverview.GetComponent<UpgradeOverview>();
                _instance = instance;
            }

            return _instance;
        }
    }


    /// <summary>
    /// Exit and Title start fully transparent so the fade in OpenMenu brings them in.
    /// </summary>
    void Start() {
        Color startColor = new Color(1, 1, 1, 0);
        Exit.color = startColor;
        Title.color = startColor;
    }

    public IEnumerator OpenMenu() {
        CallLevelDarken(1.0f, .1f);
        //Wait until the darkening is done before flying in.
        yield return new WaitUntil(NotBusyDarkening);
        
        // Awaited so the title fade starts only after the panel reaches _inMenuPositions.
        yield return StartCoroutine(FlyIn(transform.localPosition, _inMenuPositions, parent.transform, 5f));

        Color flashTargetColor = new Color(1, 1, 1, 1);

        // Each frame Lerp closes a fraction of the remaining gap, so alpha approaches 1 without
        // reaching it and the loop stops at 0.95; at 60 fps the factor is 10/60, about 17% per
        // frame.
        while (Exit.color.a < 0.95f) {
            Exit.color = Color.Lerp(Exit.color, flashTargetColor, 10f * Time.deltaTime);
            Title.color = Color.Lerp(Title.color, flashTargetColor, 10f * Time.deltaTime);
            yield return null;
        }
    }

    private bool NotBusyDarkening() {
        return !BusyDarkeningPart;
    }

    private bool NotFlyingIn() {
        return !BusyFlyingIn;
    }

    private bool NotBusyLightening() {
        return !BusyLighteningPart;
    }




    public IEnumerator CloseMenu() {
        Color clear = new Color(1, 1, 1, 0);
        yield return StartCoroutine(FlyIn(transform.localPosition, _outMenuPosition, parent.transform, 3.5f));

        // Color.Lerp clamps its factor, so at 50·deltaTime any frame of 0.02 s or longer clears
        // the colour in one step.
        while (Exit.color.a > 0.001f) {
            Exit.color = Color.Lerp(Exit.color, clear, 50f * Time.deltaTime);
            Title.color = Color.Lerp(Title.color, clear, 50f * Time.deltaTime);
            yield return null;
        }

        yield return StartCoroutine(MenuLighten(0, 2));
        // Deactivation waits for the lightening flag as well, so the panel is hidden only once the
        // level is fully lit again.
        yield return new WaitUntil(NotBusyLightening);
        gameObject.SetActive(false);
        yield return null;
    }

    
    void OnEnable() {
        UpdateText();
        // The current grid state is passed into the menu state it is replaced by.
        CellGrid.Instance.CellGridState = new CellGridStateMenu(CellGrid.Instance, CellGrid.Instance.CellGridState);
        SwitchTabs(_beginTab);
        StartCoroutine(OpenMenu());
    }

    /// <summary>
    /// For Heal, Jump and Range the upgrade's label has one colour code swapped for another, then
    /// label, }Method}, a newline and a : terminator are prepended to that ability's store. Other
    /// abilities are ignored, and calling twice for one upgrade adds two entries.
    /// </summary>
    public void AddUpgradeText(Upgrades upgrade) {
        if (!upgrade.Method.Equals(Upgrades.Upgrade.Restock)) {
            switch (upgrade.Ability) {
                case Upgrades.Abilities.Heal:
                    upgrade.transform.Find("Text").GetComponentInChildren<Text>().text = upgrade.transform.Find("Text").GetComponentInChildren<Text>().text.Replace("#FFFFFF00", "#FFCA00FF");
                    HealTextStore = upgrade.transform.Find("Text").GetComponent<Text>().text + "}" + upgrade.Method.ToString() + "}\n:" + HealTextStore;
                    break;
                case Upgrades.Abilities.Jump:
                    upgrade.transform.Find("Text").GetComponentInChildren<Text>().text = upgrade.transform.Find("Text").GetComponentInChildren<Text>().text.Replace("#FFFFFF00", "#FFCA00FF");
                    JumpTextStore = upgrade.transform.Find("Text").GetComponent<Text>().text + "}" + upgrade.Method.ToString() + "}\n:" + JumpTextStore;
                    break;
                case Upgrades.Abilities.Range:
                    upgrade.transform.Find("Text").GetComponentInChildren<Text>().text = upgrade.transform.Find("Text").GetComponentInChildren<Text>().text.Replace("#FFFFFF00", "#FFCA00FF");
                    RangeTextStore = upgrade.transform.Find("Text").GetComponent<Text>().text + "}" + upgrade.Method.ToString() + "}\n:" + RangeTextStore;
                    break;
            }
        }
    }

    public void UpdateText() {
        HealText.text = string.Empty;
        // Each entry ends with :, so the split leaves an empty last element that stopping at
        // Length - 1 skips. Prepending reverses the store: B}Y}\n:A}X}\n: yields A, then B, oldest
        // first.
        string[] array = HealTextStore.Split(':');
        if(HealTextStore.Length > 0) {
            for (int i = 0; i < array.Length - 1; i++) {

                HealText.text = array[i] + HealText.text;
                string[] temp = array[i].Split('}');
                // temp[1] is the method name between the first two } marks; Enum.Parse throws if
                // it is not an Upgrades.Upgrade member, so a label containing } or : breaks
                // parsing.
                Upgrades.Upgrade upgradeType = (Upgrades.Upgrade)System.Enum.Parse(typeof(Upgrades.Upgrade), temp[1]);
                // Replace runs over the whole accumulated text, but earlier entries are already
                // filled, so only the newest entry's placeholders change; a missing matching
                // upgrade makes this line throw.
                int level = CellGrid.Instance.Upgrades.Find(u => u.Ability.Equals(Upgrades.Abilities.Heal) && u.Method.Equals(upgradeType)).Used;
                HealText.text = HealText.text.Replace("<level>", level.ToString());
                // Shown value is the base value plus times used, e.g. UpgradeValue 2 used 3 times
                // shows 5 next to level 3.
                int upgradedValue = CellGrid.Instance.Upgrades.Find(u => u.Ability.Equals(Upgrades.Abilities.Heal) && u.Method.Equals(upgradeType)).UpgradeValue + CellGrid.Instance.Upgrades.Find(u => u.Ability.Equals(Upgrades.Abilities.Heal) && u.Method.Equals(upgradeType)).Used;
                HealText.text = HealText.text.Replace("<upgrade>", upgradedValue.ToString());
                // Removes the }Method} marker, leaving the label and its trailing newline.
                HealText.text = HealText.text.Replace("}"+temp[1]+"}", string.Empty);
                HealText.text = HealText.text.Replace(":", string.Empty);
            }
        }

        // Jump and Range repeat the Heal steps with their own store and ability filter.
        JumpText.text = string.Empty;
        array = JumpTextStore.Split(':');
        if (JumpTextStore.Length > 0) {
            for (int i = 0; i < array.Length - 1; i++) {
                JumpText.text = array[i] + JumpText.text;
                string[] temp = array[i].Split('}');
                Upgrades.Upgrade upgradeType = (Upgrades.Upgrade)System.Enum.Parse(typeof(Upgrades.Upgrade), temp[1]);
                int level = CellGrid.Instance.Upgrades.Find(u => u.Ability.Equals(Upgrades.Abilities.Jump) && u.Method.Equals(upgradeType)).Used;
                JumpText.text = JumpText.text.Replace("<level>", level.ToString());
                int upgradedValue = CellGrid.Instance.Upgrades.Find(u => u.Ability.Equals(Upgrades.Abilities.Jump) && u.Method.Equals(upgradeType)).UpgradeValue + CellGrid.Instance.Upgrades.Find(u => u.Ability.Equals(Upgrades.Abilities.Jump) && u.Method.Equals(upgradeType)).Used;
                JumpText.text = JumpText.text.Replace("<upgrade>", upgradedValue.ToString());
                JumpText.text = JumpText.text.Replace("}"+temp[1]+"}", string.Empty);
                JumpText.text = JumpText.text.Replace(":", string.Empty);
            }
        }

        RangeText.text = string.Empty;
        array = RangeTextStore.Split(':');
        if (RangeTextStore.Length > 0) {
            for (int i = 0; i < array.Length - 1; i++) {
                RangeText.text = array[i] + RangeText.text;
                string[] temp = array[i].Split('}');
                Upgrades.Upgrade upgradeType = (Upgrades.Upgrade)System.Enum.Parse(typeof(Upgrades.Upgrade), temp[1]);
                int level = CellGrid.Instance.Upgrades.Find(u => u.Ability.Equals(Upgrades.Abilities.Range) && u.Method.Equals(upgradeType)).Used;
                RangeText.text = RangeText.text.Replace("<level>", level.ToString());
                int upgradedValue = CellGrid.Instance.Upgrades.Find(u => u.Ability.Equals(Upgrades.Abilities.Range) && u.Method.Equals(upgradeType)).UpgradeValue + CellGrid.Instance.Upgrades.Find(u => u.Ability.Equals(Upgrades.Abilities.Range) && u.Method.Equals(upgradeType)).Used;
                RangeText.text = RangeText.text.Replace("<upgrade>", upgradedValue.ToString());
                RangeText.text = RangeText.text.Replace("}" + temp[1] + "}", string.Empty);
                RangeText.text = RangeText.text.Replace(":", string.Empty);
            }
        }
    }

    /// <summary>
    /// The object must stay active until CloseMenu ends, since deactivating a GameObject stops its
    /// coroutines.
    /// </summary>
    public void Close() {
        StartCoroutine(CloseMenu());
    }
}
