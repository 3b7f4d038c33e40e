/*
 * Builds, shows and closes the upgrade choice menu. Each Initialize puts the grid into a menu
 * state. On the first call only, it unlocks an advanced tier when the saved level matches
 * ForceUpgradeLevels, gathers heal, range and jump buttons into pools, and fills Buttons with the
 * three restocks plus either one forced advanced upgrade and two standard ones, or up to three
 * random picks. Each call then spaces the buttons, fills their text placeholders and runs
 * OpenMenu, which darkens the level and flies the buttons in. Close starts CloseMenu, which fades
 * out, destroys offered upgrades that have reached Max and hides the object.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class UpgradeController : TransitionEffects 
{
    [HideInInspector]
    public List<Button> Buttons;
    [HideInInspector]
    public List<Button> Restocks;
    [HideInInspector]
    public List<Button> Complete;
    [HideInInspector]
    public List<Button> Heal;
    [HideInInspector]
    public List<Button> Range;
    [HideInInspector]
    public List<Button> Jump;
    [HideInInspector]
    public List<Button> AdvancedHeal;
    [HideInInspector]
    public List<Button> AdvancedRange;
    [HideInInspector]
    public List<Button> AdvancedJump;
    /// <summary>
    /// Set by Unlock; when true, the first Initialize offers ForcedUpgrade plus two standard
    /// upgrades instead of a random draw.
    /// </summary>
    public bool ForceAdvance { get; set; }
    public Button ForcedUpgrade { get; set; }
    public float yDistance;
    public float yOrigin;
    public bool UsedUpgrade;
    /// <summary>
    /// The grid cell whose UpgradeTile children DeactivateUpgradeTile toggles, so it must be set
    /// before that call outside the tutorial.
    /// </summary>
    public Cell cell;
    public bool Active { get; set; }
    /// <summary>
    /// The target local y for each index of Buttons in OpenMenu. It needs at least as many entries
    /// as Buttons, which holds at most six: three restocks and three picks.
    /// </summary>
    public List<float> yValues = new List<float>();

    /// <summary>
    /// Guards the one-time pool building and draw, so later Initialize calls reuse the same
    /// Buttons.
    /// </summary>
    private bool Initialized;
    private Text UpgradeText;
    public Image Exit;
    /// <summary>
    /// When the saved level equals entry i, advanced tier i is unlocked and forced.
    /// </summary>
    public int[] ForceUpgradeLevels = new int[3];

    private static UpgradeController _instance;
    public static UpgradeController Instance
    {
        get
        {
            // The object is found under Canvas/Upgrades and cached. The lookup runs again only
            // once the cached object has been destroyed, since a destroyed Unity object compares
            // equal to null.
            if (_instance == null)
            {
                _instance = GameObject.Find("Canvas").transform.Find("Upgrades").GetComponent<UpgradeController>();
            }
            return _instance;
        }
    }

    public static void SetUpgrades()
    {
        // In tutorial mode the list is left untouched. Otherwise it is rebuilt from each child of
        // UpgradesParent: its Standard children, then its Advanced children, then its Restock.
        // Every child therefore needs all three parts.
        if (!CellGrid.Instance.GameMode.Equals(CellGrid.GameModes.Tutorial))
        {
            CellGrid.Instance.Upgrades = new List<Upgrades>();
            for (int i = 0; i < CellGrid.Instance.UpgradesParent.childCount; i++)
            {
                Transform child = CellGrid.Instance.UpgradesParent.GetChild(i);
                Transform childChildStan = child.Find("Standard");
                Transform childChildAdv = child.Find("Advanced");
                for (int j = 0; j < childChildStan.childCount; j++)
                {
                    CellGrid.Instance.Upgrades.Add(childChildStan.GetChild(j).GetComponent<Upgrades>());
                }

                for (int j = 0; j < childChildAdv.childCount; j++)
                {
                    CellGrid.Instance.Upgrades.Add(childChildAdv.GetChild(j).GetComponent<Upgrades>());
                }
                CellGrid.Instance.Upgrades.Add(child.Find("Restock").GetComponent<Upgrades>());
            }
        }
    }


    public void Initialize()
    {
        AddAdvanced();
        Active = true;
        CellGrid.Instance.CellGridState = new CellGridStateMenu(CellGrid.Instance, CellGrid.Instance.CellGridState);
        if (!Initialized)
        {
            // Unlock runs before AddButtons so that a newly unlocked tier already passes the
            // Unlocked filter when the pools are built. If several entries match, each unlocks its
            // tier and ForcedUpgrade comes from the last one. For example, levels {3, 6, 9} with
            // saved level 6 unlock tier 1.
            int level = DataManager.GetInt(DataManager.SaveData.level);
            for (int i = 0; i < ForceUpgradeLevels.Length; i++)
            {
                if (level.Equals(ForceUpgradeLevels[i]))
                    Unlock(i);
            }
            AddButtons();
            // The restocks take indices 0 to 2 and are always offered; CloseMenu relies on this
            // when it starts at index 3.
            Buttons = new List<Button>(Restocks);
            if(ForceAdvance)
                ForceAdvanceUpgrades();
            else
                RandomUpgrades();
            Initialized = true;
        }
        for (int i = 0; i < Buttons.Count; i++)
        {
            // Each button moves down from where it stands by yDistance times its index; with
            // yDistance 50, the button at index 2 drops 100 units.
            Buttons[i].transform.position = new Vector3(Buttons[i].transform.position.x, Buttons[i].transform.position.y - (yDistance * i));
            // The level is shown one above Used: Used 0 removes the <level> placeholder, and Used
            // 2 writes 3. <upgrade> gets UpgradeValue + Used + 1, so UpgradeValue 2 with Used 1
            // shows 4.
            int used = Buttons[i].GetComponent<Upgrades>().Used + 1;
            if(used > 1)
                Buttons[i].GetComponentInChildren<Text>(true).text = Buttons[i].GetComponentInChildren<Text>(true).text.Replace("<level>", used.ToString());
            else
                Buttons[i].GetComponentInChildren<Text>(true).text = Buttons[i].GetComponentInChildren<Text>(true).text.Replace("<level>", string.Empty);
            int upgrade = Buttons[i].GetComponent<Upgrades>().UpgradeValue + Buttons[i].GetComponent<Upgrades>().Used + 1;
            Buttons[i].GetComponentInChildren<Text>(true).text = Buttons[i].GetComponentInChildren<Text>(true).text.Replace("<upgrade>", upgrade.ToString());
        }
        // The object is activated before OpenMenu starts, because Unity can't start a coroutine on
        // an inactive object.
        gameObject.SetActive(true);
        StartCoroutine(OpenMenu());
    }

    private void RandomUpgrades()
    {        
        bool advance = false;
        // Draws at most three, fewer when Complete holds fewer buttons. It keeps redrawing until a
        // button is not already shown, not maxed out, and not a second advanced upgrade, and
        // stops drawing once no such button is left.
        for (int i = 0; i < Mathf.Clamp(Complete.Count, 0, 3); i++)
        {
            if (!Complete.Exists(b => !Buttons.Contains(b) && !b.GetComponent<Upgrades>().Used.Equals(b.GetComponent<Upgrades>().Max) && !(advance && b.GetComponent<Upgrades>().advancedUpgrade)))
                break;
            // Random.Range with int bounds excludes the upper bound, so any index of Complete can
            // be drawn.
            Button next = Complete[Random.Range(0,Complete.Count)];
            Upgrades upgd = next.GetComponent<Upgrades>();
            while (Buttons.Contains(next) || upgd.Used.Equals(upgd.Max) || (advance && upgd.advancedUpgrade))
            {
                next = Complete[Random.Range(0, Complete.Count)];
                upgd = next.GetComponent<Upgrades>(); 
            }
            if (upgd.advancedUpgrade) advance = true;
            Buttons.Add(next);
            // Buttons starts with the restocks, so the button just added is the last one.
            Buttons[Buttons.Count - 1].GetComponent<Upgrades>().Used = next.GetComponent<Upgrades>().Used;
        }
    }

    private void ForceAdvanceUpgrades()
    {
        // ForcedUpgrade, chosen by Unlock, takes index 3, right after the restocks.
        Buttons.Add(ForcedUpgrade);
        // The two slots next to the forced upgrade are drawn only from standard, not-maxed
        // upgrades, as long as any is left.
        for (int i = 0; i < 2; i++)
        {
            if (!Complete.Exists(b => !Buttons.Contains(b) && !b.GetComponent<Upgrades>().Used.Equals(b.GetComponent<Upgrades>().Max) && !b.GetComponent<Upgrades>().advancedUpgrade))
                break;
            Button next = Complete[Random.Range(0,Complete.Count)];
            Upgrades upgd = next.GetComponent<Upgrades>();
            while (Buttons.Contains(next) || upgd.Used.Equals(upgd.Max) || upgd.Equals(ForcedUpgrade) || upgd.advancedUpgrade)
            {
                next = Complete[Random.Range(0, Complete.Count)];
                upgd = next.GetComponent<Upgrades>(); 
            }
            Buttons.Add(next);
            Buttons[Buttons.Count - 1].GetComponent<Upgrades>().Used = next.GetComponent<Upgrades>().Used;
        }
    }

    public void Unlock(int advance)
    {
        // advance indexes the same tier in all three advanced lists, which AddAdvanced fills
        // before Initialize calls this. Random.Range(0, 3) returns 0, 1 or 2, picking jump, range
        // or heal with equal chance.
        AdvancedJump[advance].GetComponent<Upgrades>().Unlocked = true;
        AdvancedRange[advance].GetComponent<Upgrades>().Unlocked = true;
        AdvancedHeal[advance].GetComponent<Upgrades>().Unlocked = true;
        ForceAdvance = true;
        switch (Random.Range(0, 3))
        {
            case 0:
                ForcedUpgrade = AdvancedJump[advance];
                break;
            case 1:
                ForcedUpgrade = AdvancedRange[advance];
                break;
            case 2:
                ForcedUpgrade = AdvancedHeal[advance];
                break;
        }
    }

    public void UnlockAllAdvance()
    {
        List<Button> advanceNotUsed = new List<Button>();
        // Every button in all three advanced lists is marked unlocked.
        for (int i = 0; i < AdvancedJump.Count; i++)
            AdvancedJump[i].GetComponent<Upgrades>().Unlocked = true;
        advanceNotUsed.AddRange(AdvancedJump.FindAll(u => u.GetComponent<Upgrades>().Used.Equals(0)));
        for (int i = 0; i < AdvancedRange.Count; i++)
            AdvancedRange[i].GetComponent<Upgrades>().Unlocked = true;
        advanceNotUsed.AddRange(AdvancedRange.FindAll(u => u.GetComponent<Upgrades>().Used.Equals(0)));
        for (int i = 0; i < AdvancedHeal.Count; i++)
            AdvancedHeal[i].GetComponent<Upgrades>().Unlocked = true;
        advanceNotUsed.AddRange(AdvancedHeal.FindAll(u => u.GetComponent<Upgrades>().Used.Equals(0)));
    }

    public void RemoveUpgrade(Button upgrade, Upgrades.Abilities type)
    {
        // Only the Heal, Jump and Range pools change, and other ability types are ignored;
        // Complete and Buttons still hold the button.
        switch (type)
        {
            case Upgrades.Abilities.Heal:
                Heal.Remove(upgrade);
                break;
            case Upgrades.Abilities.Jump:
                Jump.Remove(upgrade);
                break;
            case Upgrades.Abilities.Range:
                Range.Remove(upgrade);
                break;
            default:
                break;
        }
    }

    public void DeactivateUpgradeTile()
    {
        if (!CellGrid.Instance.GameMode.Equals(CellGrid.GameModes.Tutorial))
        {
            // Child 0 of the tile shows while UsedUpgrade is false and child 1 once it is true, so
            // exactly one of them is active.
            cell.transform.Find("UpgradeTile").GetChild(0).gameObject.SetActive(!UsedUpgrade);
            cell.transform.Find("UpgradeTile").GetChild(1).gameObject.SetActive(UsedUpgrade);
        }
    }

    private void AddButtons()
    {
        // The pools are filled before they are joined, so Complete lists heal, then range, then
        // jump buttons. Restocks stay out of Complete and are never drawn at random.
        AddHeal();
        AddRange();
        AddJump();
        AddRestocks();
        Complete.AddRange(Heal);
        Complete.AddRange(Range);
        Complete.AddRange(Jump);
    }

    private void AddRestocks()
    {
        Restocks.Add(CellGrid.Instance.UpgradesParent.Find("HealButtons").Find("Restock").GetComponent<Button>());
        Restocks.Add(CellGrid.Instance.UpgradesParent.Find("RangeButtons").Find("Restock").GetComponent<Button>());
        Restocks.Add(CellGrid.Instance.UpgradesParent.Find("JumpButtons").Find("Restock").GetComponent<Button>());
    }

    private void AddAdvanced()
    {
        for (int i = 0; i < CellGrid.Instance.UpgradesParent.Find("HealButtons").Find("Advanced").childCount; i++)
        {
            AdvancedHeal.Add(CellGrid.Instance.UpgradesParent.Find("HealButtons").Find("Advanced").GetChild(i).GetComponent<Button>());
        }
        for (int i = 0; i < CellGrid.Instance.UpgradesParent.Find("RangeButtons").Find("Advanced").childCount; i++)
        {
            AdvancedRange.Add(CellGrid.Instance.UpgradesParent.Find("RangeButtons").Find("Advanced").GetChild(i).GetComponent<Button>());
        }
        for (int i = 0; i < CellGrid.Instance.UpgradesParent.Find("JumpButtons").Find("Advanced").childCount; i++)
        {
            AdvancedJump.Add(CellGrid.Instance.UpgradesParent.Find("JumpButtons").Find("Advanced").GetChild(i).GetComponent<Button>());
        }
    }

    private void AddHeal()
    {
        // A standard upgrade joins the pool until Used equals Max; an advanced one must also be
        // Unlocked. AddRange and AddJump follow the same rule.
        for (int i = 0; i < CellGrid.Instance.UpgradesParent.Find("HealButtons").Find("Standard").childCount; i++)
        {
            Button newUpgrade = CellGrid.Instance.UpgradesParent.Find("HealButtons").Find("Standard").GetChild(i).GetComponent<Button>();
            Upgrades upgrd = newUpgrade.GetComponent<Upgrades>();
            if(!upgrd.Used.Equals(upgrd.Max))
                Heal.Add(newUpgrade);
        }
        for (int i = 0; i < CellGrid.Instance.UpgradesParent.Find("HealButtons").Find("Advanced").childCount; i++)
        {
            Button newUpgrade = CellGrid.Instance.UpgradesParent.Find("HealButtons").Find("Advanced").GetChild(i).GetComponent<Button>();
            Upgrades upgrd = newUpgrade.GetComponent<Upgrades>();
            if (upgrd.Unlocked && !upgrd.Used.Equals(upgrd.Max))
                Heal.Add(newUpgrade);
        }
    }

    private void AddRange()
    {
        for (int i = 0; i < CellGrid.Instance.UpgradesParent.Find("RangeButtons").Find("Standard").childCount; i++)
        {
            Button newUpgrade = CellGrid.Instance.UpgradesParent.Find("RangeButtons").Find("Standard").GetChild(i).GetComponent<Button>();
            Upgrades upgrd = newUpgrade.GetComponent<Upgrades>();
            if (!upgrd.Used.Equals(upgrd.Max))
                Range.Add(newUpgrade);
        }
        for (int i = 0; i < CellGrid.Instance.UpgradesParent.Find("RangeButtons").Find("Advanced").childCount; i++)
        {
            Button newUpgrade = CellGrid.Instance.UpgradesParent.Find("RangeButtons").Find("Advanced").GetChild(i).GetComponent<Button>();
            Upgrades upgrd = newUpgrade.GetComponent<Upgrades>();
            if (upgrd.Unlocked && !upgrd.Used.Equals(upgrd.Max))
                Range.Add(newUpgrade);
        }
    }

    private void AddJump()
    {
        for (int i = 0; i < CellGrid.Instance.UpgradesParent.Find("JumpButtons").Find("Standard").childCount; i++)
        {
            Button newUpgrade = CellGrid.Instance.UpgradesParent.Find("JumpButtons").Find("Standard").GetChild(i).GetComponent<Button>();
            Upgrades upgrd = newUpgrade.GetComponent<Upgrades>();
            if (!upgrd.Used.Equals(upgrd.Max))
                Jump.Add(newUpgrade);
        }
        for (int i = 0; i < CellGrid.Instance.UpgradesParent.Find("JumpButtons").Find("Advanced").childCount; i++)
        {
            Button newUpgrade = CellGrid.Instance.UpgradesParent.Find("JumpButtons").Find("Advanced").GetChild(i).GetComponent<Button>();
            Upgrades upgrd = newUpgrade.GetComponent<Upgrades>();
            if (upgrd.Unlocked && !upgrd.Used.Equals(upgrd.Max))
                Jump.Add(newUpgrade);
        }
    }

    void Start()
    {
        // Exit starts fully transparent so that OpenMenu can fade it in.
        Color clear = new Color(1, 1, 1, 0);
        Exit.color = clear;
    }

    /// <summary>
    /// True from the start of OpenMenu until Close or application quit.
    /// </summary>
    public static bool updateButton = false;

    public IEnumerator OpenMenu()
    {
        Color target = new Color(1, 1, 1, 1);
        updateButton = true;
        // The level finishes darkening before the sound and fly-ins start. The sound and each
        // fly-in then run without being waited for.
        yield return StartCoroutine(LevelDarken(1f, 0.2f));
        StartCoroutine(AudioManager.PlaySound(CellGrid.Instance.Hero.Audio, AudioManager.Instance.Upgrade, 0f));
        for (int i = 0; i < Buttons.Count; i++)
        {
            Buttons[i].gameObject.SetActive(true);
            StartCoroutine(FlyIn(Buttons[i].transform.localPosition, new Vector2(0, yValues[i]), Buttons[i].transform, 3.5f));
        }
        // Each frame, Exit closes a 10 × deltaTime share of its remaining gap to full alpha, about
        // a sixth at 60 frames per second. The loop ends once alpha passes 0.95, not at 1.
        while (Exit.color.a < 0.95f)
        {
            Exit.color = Color.Lerp(Exit.color, target, 10 * Time.deltaTime);
            yield return null;
        }
        yield return null;
    }

    public IEnumerator CloseMenu()
    {
        yield return new WaitForSeconds(0.3f);
        Color clear = new Color(1, 1, 1, 0);
        // The parent's flight back to yOrigin isn't waited for, and the buttons are parked at y
        // -500 straight away.
        StartCoroutine(FlyIn(CellGrid.Instance.UpgradesParent.localPosition, new Vector2(0, yOrigin),
                             CellGrid.Instance.UpgradesParent, 3.5f));
        foreach (Button u in Buttons)
            u.transform.localPosition = new Vector2(0, -500);
        while (Exit.color.a > 0.001f)
        {
            // At 50 × deltaTime the fade is near instant; at 50 frames per second or fewer, the
            // Lerp factor reaches 1 and alpha drops to 0 in a single frame.
            Exit.color = Color.Lerp(Exit.color, clear, 50 * Time.deltaTime);
            yield return null;
        }
        yield return StartCoroutine(MenuLighten(0.0f, 2f));
        // Starting at 3 skips the restocks. Offered upgrades that reached Max are destroyed, and
        // the rest are hidden.
        for (int i = 3; i < Buttons.Count; i++)
        {
            if (Buttons[i].GetComponent<Upgrades>().Used.Equals(Buttons[i].GetComponent<Upgrades>().Max))
            {
                Destroy(Buttons[i].gameObject);
            }
            else
                Buttons[i].gameObject.SetActive(false);
        }
        DisableParticles.Particles = false;
        CellGrid.Instance.UpgradesParent.localPosition = Vector3.zero;
        gameObject.SetActive(false);
        yield return null;
    }

    public void Close()
    {
        updateButton = false;
        StartCoroutine(CloseMenu());
        // Active clears at once, while CloseMenu still runs over the following frames.
        Active = false;
    }

    void OnApplicationQuit()
    {
        // Resets the static flag when the application quits.
        updateButton = false;
    }
}
