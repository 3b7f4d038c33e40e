/*
 * A Unity button component that applies one upgrade to the hero's heal, jump or range ability.
 * Start binds the Ability choice to the matching ability object on CellGrid.Instance.Hero.
 * UseUpgrade dispatches on Method to a helper, grants bonus amounts, refreshes the hero and the
 * button, and saves all upgrades. When applying is true it skips the restock, the extra heart,
 * bonus amounts, stats, achievements and the non-tutorial state change. Update redraws the button
 * whenever UpgradeController's static updateButton flag is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class Upgrades : MonoBehaviour {
    private Button Button;
	public bool advancedUpgrade;
    public bool Unlocked;
	public int UpgradeValue;
	public int Max;
	public int Used;

    public enum Abilities { Heal, Jump, Range };
	public MyHero.Ability HeroAbility;

	public enum Upgrade { Restock, Capacity, Pickup, Ability, AdvancedUpgrade1, AdvancedUpgrade2, AdvancedUpgrade3 }
	public Upgrade Method;

    public Abilities Ability;

	// Use this for initialization
	public void Start () {
		// Needs CellGrid.Instance.Hero to exist already; the default case leaves HeroAbility at
		// whatever value it already holds.
		switch (Ability)	{
        case Abilities.Heal:
            HeroAbility = CellGrid.Instance.Hero.heal;
            break;
        case Abilities.Jump:
            HeroAbility = CellGrid.Instance.Hero.jump;
            break;
        case Abilities.Range:
            HeroAbility = CellGrid.Instance.Hero.range;
            break;
		default:
			break;
		}

        // Cached before UpdateButton, which dereferences Button.
        Button = gameObject.GetComponent<Button>();
        UpdateButton();
	}

    public void UseUpgrade(bool applying = false)
    {
		UpgradeController.Instance.Active = false;

        switch (Method)
        {
            case Upgrade.Ability:
                UpgradeAbility(CellGrid.Instance.Hero.FindAbility(HeroAbility));
                break;
            case Upgrade.Capacity:
                UpgradeCapacity(CellGrid.Instance.Hero.FindAbility(HeroAbility), applying);
                break;
            case Upgrade.Pickup:
                UpgradePickup(CellGrid.Instance.Hero.FindAbility(HeroAbility), applying);
                break;
            case Upgrade.Restock:
                if (!applying)
                {
                    this.RestockAbility(CellGrid.Instance.Hero.FindAbility(HeroAbility));
                }
                
                break;
            // The three advanced upgrades only set flag 0, 1 or 2 in the ability's Applied array;
            // flag 0 is read below.
            case Upgrade.AdvancedUpgrade1:               
                ApplyUpgrade(CellGrid.Instance.Hero.FindAbility(HeroAbility), 0);
                break;
            case Upgrade.AdvancedUpgrade2:
                ApplyUpgrade(CellGrid.Instance.Hero.FindAbility(HeroAbility), 1);
                break;
            case Upgrade.AdvancedUpgrade3:
                ApplyUpgrade(CellGrid.Instance.Hero.FindAbility(HeroAbility), 2);
                break;
        }

        // For each ability whose Applied[0] is set, every non-applying use of any upgrade adds one
        // Amount, capped at Max: Amount 2, Max 3 becomes 3, while 3 of 3 stays 3. The ternary's +=
        // and assignment together give one increment.
        if (CellGrid.Instance.Hero.heal.Applied[0] && !applying)
        {
            CellGrid.Instance.Hero.heal.Amount = CellGrid.Instance.Hero.heal.Amount >= CellGrid.Instance.Hero.heal.Max ? CellGrid.Instance.Hero.heal.Amount : CellGrid.Instance.Hero.heal.Amount += 1;
        }

        if (CellGrid.Instance.Hero.jump.Applied[0] && !applying)
        {
            CellGrid.Instance.Hero.jump.Amount = CellGrid.Instance.Hero.jump.Amount >= CellGrid.Instance.Hero.jump.Max ? CellGrid.Instance.Hero.jump.Amount : CellGrid.Instance.Hero.jump.Amount += 1;
        }

        if (CellGrid.Instance.Hero.range.Applied[0] && !applying)
        {
            CellGrid.Instance.Hero.range.Amount = CellGrid.Instance.Hero.range.Amount >= CellGrid.Instance.Hero.range.Max ? CellGrid.Instance.Hero.range.Amount : CellGrid.Instance.Hero.range.Amount += 1;
        }

        CellGrid.Instance.Hero.UpdateAbility();

        // Counts applying calls too, so replays also move the button toward its disabled state.
        Used++;

        if (Used.Equals(Max))
            Debug.Log(Method.ToString() + ":" + Ability.ToString());

        UpdateButton();

        if (!applying)
        {
            UpgradeController.updateButton = false;
            UpgradeController.Instance.UsedUpgrade = true;
            AchievementManager.upgradeUsed = true;
            DataManager.Instance.UpdateStats(CellGrid.Instance.Hero);
			UpgradeController.Instance.DeactivateUpgradeTile();

            // In Main mode each use adds one to the counter; RestockAbility subtracts one first,
            // so a restock nets zero.
            if (CellGrid.Instance.GameMode.Equals(CellGrid.GameModes.Main))
                PlayerPrefs.SetInt("AchievementCounter", PlayerPrefs.GetInt("AchievementCounter") + 1);

            // Adds the overview entry only on the first non-applying use, and never for Restock.
            if (Used.Equals(1) && !Method.Equals(Upgrade.Restock))
                UpgradeOverview.Instance.AddUpgradeText(this);
        }

        if (UpgradeController.Instance.ForceAdvance)
            UpgradeController.Instance.ForceAdvance = false;

        // Advanced upgrade buttons are removed from the controller after one use.
        if(advancedUpgrade)
            UpgradeController.Instance.RemoveUpgrade(GetComponent<Button>(), Ability);

		// Tutorial mode resets the state even when applying; other modes only on a non-applying
		// use.
		if (CellGrid.Instance.GameMode.Equals(CellGrid.GameModes.Tutorial))
			CellGrid.Instance.CellGridState = new CellGridStateTutorialUnitSelected(CellGrid.Instance, CellGrid.Instance.Hero);
		else if (!applying){
			CellGrid.Instance.CellGridState = new CellGridStateUnitSelected(CellGrid.Instance, CellGrid.Instance.Hero, false);
		}
		
		// Saves after every call, applying or not.
		SaveManager.Instance.SaveUpgrades(CellGrid.Instance.Upgrades);
    }

	public void RestockAbility(MyHero.Ability ability)
	{
        if (CellGrid.Instance.GameMode.Equals(CellGrid.GameModes.Main))
            PlayerPrefs.SetInt("AchievementCounter", PlayerPrefs.GetInt("AchievementCounter") - 1);
		// Refills the ability to its current Max.
		ability.Amount = ability.Max;
	}

	public void UpgradeCapacity(MyHero.Ability ability, bool applying)
	{
		// TimesUpgraded slots: 0 counts capacity, 1 pickup and 2 ability upgrades.
		ability.Max++;
        ability.TimesUpgraded[0]++;
	}

	public void UpgradePickup (MyHero.Ability ability, bool applying){

	    // For Heal, a pickup upgrade raises the hero's total hit points instead of ability.Pickup,
	    // and a heart is added to the display only when not applying.
	    switch (Ability) {
            case (Abilities.Heal):
                CellGrid.Instance.Hero.TotalHitPoints++;
                if (!applying)
                    CellGrid.Instance.Lives.AddHeart();
                break;
            default:
                ability.Pickup++;
                break;
	    }

        ability.TimesUpgraded[1]++;
	}

	public void UpgradeAbility(MyHero.Ability ability)
	{
		ability.Upgrade++;
        ability.TimesUpgraded[2]++;
    }

    private void ApplyUpgrade(MyHero.Ability ability, int upgrade)
    {
        ability.Applied[upgrade] = true;
    }

    void Update()
    {

        // The static flag is shared by every Upgrades instance, so all buttons redraw while it
        // stays true; UseUpgrade clears it on a non-applying use.
        if (UpgradeController.updateButton)
        {
            UpdateButton();
        }
    }

    public void UpdateButton()
    {
        // With Max above zero the button stays enabled until Used equals Max: Max 2, Used 1
        // enabled, Used 2 disabled. With Max 0 it is enabled only while the ability's Amount is
        // below its Max, e.g. 1 of 3 enabled, 3 of 3 disabled.
        if ((!Used.Equals(Max) && !Max.Equals(0)) || (Max.Equals(0) && !CellGrid.Instance.Hero.FindAbility(HeroAbility).Amount.Equals(CellGrid.Instance.Hero.FindAbility(HeroAbility).Max)))
        {
            // Buttons with three or fewer children are left untouched, including their
            // interactable state.
            if (transform.childCount > 3)
            {
                // The enabled look shows Icon, Text and Text1 and hides Icon2, Text2 and Text3.
                Button.interactable = true;
                GameObject Icon = Button.transform.Find("Icon").gameObject;
                Icon.SetActive(true);
                GameObject Text = Button.transform.Find("Text").gameObject;
                Text.SetActive(true);
                GameObject Text1 = Button.transform.Find("Text1").gameObject;
                Text1.SetActive(true);
                 
                GameObject Icon2 = Button.transform.Find("Icon2").gameObject;
                Icon2.SetActive(false);
                GameObject Text2 = Button.transform.Find("Text2").gameObject;
                Text2.SetActive(false);
                GameObject Text3 = Button.transform.Find("Text3").gameObject;
                Text3.SetActive(false);
            }
        }
        else
        {
            if (transform.childCount > 3)
            {
                // The disabled look is the exact reverse of the enabled one.
                Button.interactable = false;
                GameObject Icon = Button.transform.Find("Icon").gameObject;
                Icon.SetActive(false);
                GameObject Text = Button.transform.Find("Text").gameObject;
                Text.SetActive(false);
                GameObject Text1 = Button.transform.Find("Text1").gameObject;
                Text1.SetActive(false);
                GameObject Icon2 = Button.transform.Find("Icon2").gameObject;
                Icon2.SetActive(true);
                GameObject Text2 = Button.transform.Find("Text2").gameObject;
                Text2.SetActive(true);
                GameObject Text3 = Button.transform.Find("Text3").gameObject;
                Text3.SetActive(true);
            }
        }
    }
}
