/*
 * Runs the upgrade menu tab. It keeps the offered buttons for each ability, swaps a spent button
 * for the next advanced one, and fills in the caption numbers when the menu is enabled. On enable
 * it also puts the grid into a menu state that wraps the grid's current state.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UpgradeManager : TabMenu
{
    /// <summary>
    /// These are the buttons currently offered for each ability. The Advanced lists below act as
    /// queues that the Upgrade methods read from index 0.
    /// </summary>
    public List<Button> Heal;
    public List<Button> Range;
    public List<Button> Jump;
    public List<Button> AdvancedHeal;
    public List<Button> AdvancedRange;
    public List<Button> AdvancedJump;

    public Sprite Enabled;
    public Sprite Disabled;
    /// <summary>
    /// UpdateCellSprite reads this to choose which child of the cell's UpgradeTile to show.
    /// </summary>
    public bool UsedUpgrade;
    public Cell cell;

    public List<float> yValues = new List<float>();
    private static UpgradeManager _instance;

    private bool opening;
    private bool closing;

    private bool _darken;
    private bool _lighten;

    private int index;

    [SerializeField]
    private GameObject _buttonParent;

    [SerializeField]
    private Vector2 _inMenuPositions;
    private Vector2 _originPositions;
    [SerializeField]
    private Vector2 _outMenuPosition;

    public static UpgradeManager Instance {
        get {
            if (_instance == null) {
                // This needs a Canvas object with an UpgradeMenu child that has this component,
                // and looks it up only while the cache is null.
                _instance = GameObject.Find("Canvas").transform.Find("UpgradeMenu").GetComponent<UpgradeManager>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Removes the button at i, appends the first advanced heal button marked Unlocked, then drops
    /// that button from the queue. An index past Heal's end or an empty AdvancedHeal throws.
    /// </summary>
    public void UpgradeHeal(int i) {
        Heal.RemoveAt(i);
        Heal.Add(AdvancedHeal[0]);
        Heal[Heal.Count - 1].GetComponent<Upgrades>().Unlocked = true;
        AdvancedHeal.RemoveAt(0);
    }

    public void UpgradeRange(int i) {
        Range.RemoveAt(i);
        Range.Add(AdvancedRange[0]);
        Range[Range.Count - 1].GetComponent<Upgrades>().Unlocked = true;
        AdvancedRange.RemoveAt(0);
    }

    public void UpgradeJump(int i) {
        Jump.RemoveAt(i);
        Jump.Add(AdvancedJump[0]);
        Jump[Jump.Count - 1].GetComponent<Upgrades>().Unlocked = true;
        AdvancedJump.RemoveAt(0);
    }

    /// <summary>
    /// Only the Heal, Jump and Range lists are handled, so any other type changes nothing. Remove
    /// drops the first matching button and leaves the list unchanged if the button is absent.
    /// </summary>
    public void RemoveUpgrade(Button upgrade, Upgrades.Abilities type) {
        switch(type) {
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

    /// <summary>
    /// Child 0 of UpgradeTile shows while no upgrade is used and child 1 shows once one is. The
    /// cell field must be set first.
    /// </summary>
    public void UpdateCellSprite () {
		cell.transform.Find("UpgradeTile").GetChild(0).gameObject.SetActive(!UsedUpgrade);
		cell.transform.Find("UpgradeTile").GetChild(1).gameObject.SetActive(UsedUpgrade);
	}

    private bool NotBusyDarkening () {
        return !BusyDarkeningPart;
    }

    private bool NotFlyingIn () {
        return !BusyFlyingIn;
    }

    private bool NotBusyLightening () {
        return !BusyLighteningPart;
    }

    private void OnEnable()
    {
        SwitchTabs(_beginTab);
        CellGrid.Instance.CellGridState = new CellGridStateMenu(CellGrid.Instance, CellGrid.Instance.CellGridState);
        gameObject.SetActive(true);

        // Fills the caption placeholders: <level> becomes Used + 1 and <upgrade> becomes
        // UpgradeValue + Used + 1, so UpgradeValue 2 with Used 1 gives 2 and 4. Replace only
        // changes text that still has the tag, so a caption keeps its first numbers on later
        // enables.
        for (int i = 0; i < Jump.Count; i++) {
            int level = Jump[i].GetComponent<Upgrades>().Used + 1;
            Jump[i].GetComponentInChildren<Text>().text = Jump[i].GetComponentInChildren<Text>().text.Replace("<level>", level.ToString());

            int upgrade = Jump[i].GetComponent<Upgrades>().UpgradeValue + Jump[i].GetComponent<Upgrades>().Used + 1;
            Jump[i].GetComponentInChildren<Text>().text = Jump[i].GetComponentInChildren<Text>().text.Replace("<upgrade>", upgrade.ToString());
        }

        for (int i = 0; i < Range.Count; i++) {
            int level = Range[i].GetComponent<Upgrades>().Used + 1;
            Range[i].GetComponentInChildren<Text>().text = Range[i].GetComponentInChildren<Text>().text.Replace("<level>", level.ToString());

            int upgrade = Range[i].GetComponent<Upgrades>().UpgradeValue + Range[i].GetComponent<Upgrades>().Used + 1;
            Range[i].GetComponentInChildren<Text>().text = Range[i].GetComponentInChildren<Text>().text.Replace("<upgrade>", upgrade.ToString());
        }

        for (int i = 0; i < Heal.Count; i++) {
            int level = Heal[i].GetComponent<Upgrades>().Used + 1;
            Heal[i].GetComponentInChildren<Text>().text = Heal[i].GetComponentInChildren<Text>().text.Replace("<level>", level.ToString());

            int upgrade = Heal[i].GetComponent<Upgrades>().UpgradeValue + Heal[i].GetComponent<Upgrades>().Used + 1;
            Heal[i].GetComponentInChildren<Text>().text = Heal[i].GetComponentInChildren<Text>().text.Replace("<upgrade>", upgrade.ToString());
        }
    }
}
