/*
 * Writes the game state into DataManager as comma-separated text records. Save rebuilds everything
 * from the live scene: the current player, the whole board through SaveWorld, then enemies, hero
 * and the killed-enemy lists. MidGameSaveWorld and DeathSaveGame instead edit the stored board in
 * place. They rebuild a cell's old record text and replace it with new text, so they depend on
 * SaveWorld's field order and on live cells still matching what was stored. The static savers
 * reach scene objects through CellGrid.Instance, DataManager.Instance and
 * UpgradeOverview.Instance, and SaveKilledEnemies reaches this component through Instance.
 */
using UnityEngine;
using System.Text;
using System.Collections.Generic;
using System.Linq;

public class SaveManager : MonoBehaviour
{

    static SaveManager _instance;

    /// <summary>
    /// SaveKilledEnemies stores the name of each child of this transform, and of
    /// DestroyedSheildsParent below, as one list entry.
    /// </summary>
    public Transform KilledEnemiesParent;
    public Transform DestroyedSheildsParent;

    /// <summary>
    /// Cached after the first lookup, which needs an object named "DataManager" carrying this
    /// component.
    /// </summary>
    public static SaveManager Instance
    {
        get
        {

            if (_instance == null)
            {
                _instance = GameObject.Find("DataManager").GetComponent<SaveManager>() ;
            }
            return _instance;

        }
    }

    /// <summary>
    /// True only while Save, MidGameSaveWorld or DeathSaveGame is running; NotSaving reports its
    /// inverse.
    /// </summary>
    public bool Saving;

    public void Save()
    {

        Saving = true;

        DataManager.SetValue(DataManager.SaveData.currentPlayer, CellGrid.Instance.CurrentPlayerNumber);

        // SaveWorld runs before the unit savers, and each of these clears or overwrites its
        // previous data, so a full Save does not build on earlier saves.
        SaveWorld();
        SaveEnemies();
        SaveHero();

        SaveKilledEnemies();

        Saving = false;

    }

    public void NewSave(int currentPlayer)
    {
    }

    public void SaveUpgrades(List<Upgrades> upgrades)
    {
        // Deletion comes before the null check, so a null list still clears the stored upgrades.
        DataManager.Delete(DataManager.HeroData.upgrades);

        if (upgrades == null)
        {
            Debug.LogError("No upgrades to save have been found!");
            return;
        }

        for (int i = 0; i < upgrades.Count; i++)
        {
            // Only upgrades used at least once are kept, each as name, parent name, grandparent
            // name, Used, Max, Unlocked; an upgrade "A" under "B" under "C" with Used 2 and Max 3
            // becomes "A,B,C,2,3," followed by Unlocked's text.
            if (upgrades[i].Used > 0)
                DataManager.AddValue(DataManager.HeroData.upgrades, upgrades[i].transform.name + "," + upgrades[i].transform.parent.name + "," + upgrades[i].transform.parent.parent.name + "," + upgrades[i].Used + "," + upgrades[i].Max + "," + upgrades[i].Unlocked);
        }
        if (DataManager.Instance.ShowDebug)
            Debug.Log("Done saving upgrades");
    }

    public static void SaveUpgradeOverview()
    {
        // Each key is cleared and then set again from UpgradeOverview's current stores; SaveHero
        // writes the same three keys.
        DataManager.Delete(DataManager.HeroData.overviewHeal);
        DataManager.Delete(DataManager.HeroData.overviewJump);
        DataManager.Delete(DataManager.HeroData.overviewRange);

        DataManager.SetValue(DataManager.HeroData.overviewJump, UpgradeOverview.Instance.JumpTextStore);
        DataManager.SetValue(DataManager.HeroData.overviewRange, UpgradeOverview.Instance.RangeTextStore);
        DataManager.SetValue(DataManager.HeroData.overviewHeal, UpgradeOverview.Instance.HealTextStore);
    }

    public static void SaveEnemies()
    {
        Transform unitsParents = DataManager.Instance.UnitParent ;

        //remove all the previous saved units
        for (int i = 0; i < 10; i++)
        {
            // Each EnemyData key with numeric value 0 through 9 is deleted before the null check,
            // so a missing UnitParent still leaves no enemies stored.
            DataManager.Delete((DataManager.EnemyData)i);
        }

        if (unitsParents == null)
        {
            Debug.LogError("No units to save have been found!");
            return;
        }

        List<GameObject> units = new List<GameObject>();

        for (int i = 0; i < unitsParents.transform.childCount; i++)
        {
            units.Add(unitsParents.transform.GetChild(i).gameObject);
        }
        // Every remaining child of UnitParent is treated as an enemy and must carry an Enemy
        // component and a Base/Model child.
        units.Remove(CellGrid.Instance.Hero.gameObject);

        if (DataManager.Instance.ShowDebug)
            Debug.Log(units.Count + " units found");

        foreach (GameObject unit in units)
        {
            Enemy temp = unit.GetComponent<Enemy>();

            // One entry is appended to each of the ten lists per unit, so entry k of every list
            // describes the same unit; the finished entry is also prefixed with the unit's Index
            // and a slash.
            DataManager.AddValue(DataManager.EnemyData.name, unit.name);
            DataManager.AddValue(DataManager.EnemyData.index, temp.Index.ToString());
            // Position is the cell's world x and y, not the unit's own; MidGameSaveWorld matches
            // this text when the unit moves.
            DataManager.AddValue(DataManager.EnemyData.position, temp.Cell.transform.position.x + "," + temp.Cell.transform.position.y);
            DataManager.AddValue(DataManager.EnemyData.rotation, unit.transform.Find("Base").Find("Model").eulerAngles.x + "," + unit.transform.Find("Base").Find("Model").eulerAngles.y + "," + unit.transform.Find("Base").Find("Model").eulerAngles.z);
            DataManager.AddValue(DataManager.EnemyData.offsetCoord, temp.Cell.OffsetCoord.x + "," + temp.Cell.OffsetCoord.y);
            DataManager.AddValue(DataManager.EnemyData.direction, temp.CameFrom.ToString());
            DataManager.AddValue(DataManager.EnemyData.health, temp.HitPoints.ToString());
            DataManager.AddValue(DataManager.EnemyData.finished, temp.Index + "/" + DataManager.ToUpperFirstLetter(temp.Finished.ToString()));
            DataManager.AddValue(DataManager.EnemyData.stunned, DataManager.ToUpperFirstLetter(temp.Stunned.ToString()));
            DataManager.AddValue(DataManager.EnemyData.stunnedDuration, temp.StunDuration.ToString());

        }
    }

    public static void SaveHero()
    {

        // Every hero key is written with SetValue, overwriting its single stored value, so no
        // delete is needed first.
        MyHero hero = CellGrid.Instance.Hero;

        DataManager.SetValue(DataManager.HeroData.position, hero.Cell.transform.position.x + "," + hero.Cell.transform.position.y);
        DataManager.SetValue(DataManager.HeroData.rotation, hero.transform.Find("Base").Find("Model").eulerAngles.x + "," + hero.transform.Find("Base").Find("Model").eulerAngles.y + "," + hero.transform.Find("Base").Find("Model").eulerAngles.z);
        DataManager.SetValue(DataManager.HeroData.offsetCoord, hero.Cell.OffsetCoord.x + "," + hero.Cell.OffsetCoord.y);
        DataManager.SetValue(DataManager.HeroData.direction, hero.CameFrom.ToString());
        DataManager.SetValue(DataManager.HeroData.health, hero.HitPoints);
        DataManager.SetValue(DataManager.HeroData.amountHeal, hero.heal.Amount);
        DataManager.SetValue(DataManager.HeroData.amountRange, hero.range.Amount);
        DataManager.SetValue(DataManager.HeroData.amountJump, hero.jump.Amount);
        DataManager.SetValue(DataManager.HeroData.overviewJump, UpgradeOverview.Instance.JumpTextStore);
        DataManager.SetValue(DataManager.HeroData.overviewRange, UpgradeOverview.Instance.RangeTextStore);
        DataManager.SetValue(DataManager.HeroData.overviewHeal, UpgradeOverview.Instance.HealTextStore);
        DataManager.SetValue(DataManager.HeroData.usedAdditionalAction, DataManager.ToUpperFirstLetter(hero.AdditionTurn.ToString()));
    }

    public static void SaveKilledEnemies()
    {
        // Both lists are cleared first so that re-saving does not add to the names from earlier
        // saves.
        DataManager.Delete(DataManager.SaveData.enemiesKilled);
        DataManager.Delete(DataManager.SaveData.shieldsDestroyed);

        // Instance is needed here because the method is static and the parents are fields of the
        // scene's component.
        for (int i = 0; i < Instance.KilledEnemiesParent.childCount; i++)
        {
            DataManager.AddValue(DataManager.SaveData.enemiesKilled, Instance.KilledEnemiesParent.GetChild(i).name);
        }

        for (int i = 0; i < Instance.DestroyedSheildsParent.childCount; i++)
        {
            DataManager.AddValue(DataManager.SaveData.shieldsDestroyed, Instance.DestroyedSheildsParent.GetChild(i).name);
        }
    }


    public void MidGameSaveWorld(Unit unit)
    {
        Saving = true;
        // The board saved by SaveWorld is patched rather than rebuilt; only the records of the
        // unit's previous and current cells and of item cells change, and the unit part runs only
        // when the grid has units.
        string tempBoard = DataManager.GetString(DataManager.SaveData.world);

        if (CellGrid.Instance.Units.Count > 0)
        {
            // The item on the vacated cell supplies the item position in that cell's record, with
            // "0,0" when there is none, as SaveWorld writes for cells without an item.
            Item tempItem = CellGrid.Instance.Items.Find(j => j.Cell.OffsetCoord.Equals(unit.CellPre.OffsetCoord));

            string prePosition = 0 + "," + 0;

            if (tempItem != null)
                prePosition = tempItem.prePos.x + "," + tempItem.prePos.y;

            // The vacated cell's record is matched using its live IsTaken flag and rewritten with
            // True only when unit.Cell equals unit.CellPre; a unit that moved from (2,3) to (2,4)
            // leaves the (2,3) record marked False. If the rebuilt text differs from what is
            // stored, Replace changes nothing.
            tempBoard = tempBoard.Replace(unit.CellPre.OffsetCoord.x + "," + unit.CellPre.OffsetCoord.y + "," + unit.CellPre.Decoration + "," + unit.CellPre.Item + "," + prePosition + "," + unit.CellPre.Obstacle + "," + DataManager.ToUpperFirstLetter(unit.CellPre.IsTaken.ToString()) + "," + DataManager.ToUpperFirstLetter(unit.CellPre.IsExit.ToString()) + "," + DataManager.ToUpperFirstLetter(unit.CellPre.IsUpgrade.ToString()), unit.CellPre.OffsetCoord.x + "," + unit.CellPre.OffsetCoord.y + "," + unit.CellPre.Decoration + "," + unit.CellPre.Item + "," + prePosition + "," + unit.CellPre.Obstacle + "," + DataManager.ToUpperFirstLetter(unit.Cell.Equals(unit.CellPre).ToString()) + "," + DataManager.ToUpperFirstLetter(unit.CellPre.IsExit.ToString()) + "," + DataManager.ToUpperFirstLetter(unit.CellPre.IsUpgrade.ToString()));
            Item cellItem = CellGrid.Instance.Items.Find(j => j.Cell.OffsetCoord.Equals(unit.Cell.OffsetCoord));
            string position = 0 + "," + 0;
            if (cellItem != null)
                position = cellItem.prePos.x + "," + cellItem.prePos.y;

            // The destination record is rewritten as taken, whatever its stored flag was.
            tempBoard = tempBoard.Replace(unit.Cell.OffsetCoord.x + "," + unit.Cell.OffsetCoord.y + "," + unit.Cell.Decoration + "," + unit.Cell.Item + "," + position + "," + unit.Cell.Obstacle + "," + DataManager.ToUpperFirstLetter(unit.Cell.IsTaken.ToString()) + "," + DataManager.ToUpperFirstLetter(unit.Cell.IsExit.ToString()) + "," + DataManager.ToUpperFirstLetter(unit.Cell.IsUpgrade.ToString()), unit.Cell.OffsetCoord.x + "," + unit.Cell.OffsetCoord.y + "," + unit.Cell.Decoration + "," + unit.Cell.Item + "," + position + "," + unit.Cell.Obstacle + "," + "True" + "," + DataManager.ToUpperFirstLetter(unit.Cell.IsExit.ToString()) + "," + DataManager.ToUpperFirstLetter(unit.Cell.IsUpgrade.ToString()));
            // PlayerNumber 0 is handled as the hero; any other number is handled as an enemy whose
            // entries in the offset and position lists are updated.
            if (unit.PlayerNumber != 0)
            {
                string tempOffsetCoord = DataManager.GetString(DataManager.EnemyData.offsetCoord);
                string tempPosition = DataManager.GetString(DataManager.EnemyData.position);

                // Enemy positions are whole entries of the '|' lists, so only the entry equal to the
                // old one is replaced, not the same text inside another entry.
                if (tempOffsetCoord.Split('|').Contains(unit.CellPre.OffsetCoord.x + "," + unit.CellPre.OffsetCoord.y))
                {
                    tempOffsetCoord = string.Join("|", tempOffsetCoord.Split('|').Select(c => c.Equals(unit.CellPre.OffsetCoord.x + "," + unit.CellPre.OffsetCoord.y) ? unit.Cell.OffsetCoord.x + "," + unit.Cell.OffsetCoord.y : c));
                    DataManager.SetValue(DataManager.EnemyData.offsetCoord, tempOffsetCoord);

                    Debug.Log(unit.name + " OffsetCoords: " + tempOffsetCoord);
                }

                // The old position is matched as the cell's world x and y in the same text form
                // SaveEnemies wrote, so both lists move the unit's entry to its new cell.
                if (tempPosition.Split('|').Contains(unit.CellPre.transform.position.x + "," + unit.CellPre.transform.position.y))
                {
                    tempPosition = string.Join("|", tempPosition.Split('|').Select(p => p.Equals(unit.CellPre.transform.position.x + "," + unit.CellPre.transform.position.y) ? unit.Cell.transform.position.x + "," + unit.Cell.transform.position.y : p));
                    DataManager.SetValue(DataManager.EnemyData.position, tempPosition);

                    Debug.Log(unit.name + " Positions: " + tempPosition);
                }
            }
            else
            {
                // The hero's keys hold one value each, so they are overwritten directly.
                DataManager.SetValue(DataManager.HeroData.offsetCoord, unit.Cell.OffsetCoord.x + "," + unit.Cell.OffsetCoord.y);
                DataManager.SetValue(DataManager.HeroData.position, unit.Cell.transform.position.x + "," + unit.Cell.transform.position.y);
            }
         }


        if (CellGrid.Instance.Items.Count > 0)
        {
            for (int i = 0; i < CellGrid.Instance.Items.Count; i++)
            {
                Item temp = CellGrid.Instance.Items[i];

                // Each item cell's record has its item position changed from prePos to postPos;
                // the matched text uses prePos, so it applies only where the stored record still
                // holds that position.
                tempBoard = tempBoard.Replace(temp.Cell.OffsetCoord.x + "," + temp.Cell.OffsetCoord.y + "," + temp.Cell.Decoration + "," + temp.Cell.Item + "," + temp.prePos.x + "," + temp.prePos.y + "," + temp.Cell.Obstacle + "," + DataManager.ToUpperFirstLetter(temp.Cell.IsTaken.ToString()) + "," + DataManager.ToUpperFirstLetter(temp.Cell.IsExit.ToString()) + "," + DataManager.ToUpperFirstLetter(temp.Cell.IsUpgrade.ToString()), temp.Cell.OffsetCoord.x + "," + temp.Cell.OffsetCoord.y + "," + temp.Cell.Decoration + "," + temp.Cell.Item + "," + temp.postPos.x + "," + temp.postPos.y + "," + temp.Cell.Obstacle + "," + DataManager.ToUpperFirstLetter(temp.Cell.IsTaken.ToString()) + "," + DataManager.ToUpperFirstLetter(temp.Cell.IsExit.ToString()) + "," + DataManager.ToUpperFirstLetter(temp.Cell.IsUpgrade.ToString()));

                // Items whose cell now names "None" lose their game object after their record is
                // written.
                if (temp.Cell.Item.Equals("None"))
                {
                    Destroy(temp.gameObject);
                }
            }
        }
        
        // An empty result is not written back, leaving the stored board as it was.
        if (!string.IsNullOrEmpty(tempBoard))
        {
            DataManager.SetValue(DataManager.SaveData.world, tempBoard);
        }

        Saving = false;
    }

    /// <summary>
    /// Saves the world in the event that the player died
    /// </summary>
    public void DeathSaveGame(Unit unit)
    {
        Saving = true;
        string tempBoard = DataManager.GetString(DataManager.SaveData.world);

        if (CellGrid.Instance.Units.Count > 0)
        {
            Item tempItem = CellGrid.Instance.Items.Find(j => j.Cell.OffsetCoord.Equals(unit.CellPre.OffsetCoord));

            string prePosition = 0 + "," + 0;

            if (tempItem != null)
                prePosition = tempItem.prePos.x + "," + tempItem.prePos.y;

            // The vacated tile is saved free and the unit's current tile taken.
            Item cellItem = CellGrid.Instance.Items.Find(j => j.Cell.OffsetCoord.Equals(unit.Cell.OffsetCoord));
            string position = 0 + "," + 0;
            if (cellItem != null)
                position = cellItem.prePos.x + "," + cellItem.prePos.y;

            // The old cell is matched as stored taken, using a literal "True" rather than its live
            // flag, and rewritten "False"; the current cell is then matched with its live flag and
            // rewritten "True".
            tempBoard = tempBoard.Replace(unit.CellPre.OffsetCoord.x + "," + unit.CellPre.OffsetCoord.y + "," + unit.CellPre.Decoration + "," + unit.CellPre.Item + "," + prePosition + "," + unit.CellPre.Obstacle + "," + "True" + "," + DataManager.ToUpperFirstLetter(unit.CellPre.IsExit.ToString()) + "," + DataManager.ToUpperFirstLetter(unit.CellPre.IsUpgrade.ToString()), unit.CellPre.OffsetCoord.x + "," + unit.CellPre.OffsetCoord.y + "," + unit.CellPre.Decoration + "," + unit.CellPre.Item + "," + prePosition + "," + unit.CellPre.Obstacle + "," + "False" + "," + DataManager.ToUpperFirstLetter(unit.CellPre.IsExit.ToString()) + "," + DataManager.ToUpperFirstLetter(unit.CellPre.IsUpgrade.ToString()));
            tempBoard = tempBoard.Replace(unit.Cell.OffsetCoord.x + "," + unit.Cell.OffsetCoord.y + "," + unit.Cell.Decoration + "," + unit.Cell.Item + "," + position + "," + unit.Cell.Obstacle + "," + DataManager.ToUpperFirstLetter(unit.Cell.IsTaken.ToString()) + "," + DataManager.ToUpperFirstLetter(unit.Cell.IsExit.ToString()) + "," + DataManager.ToUpperFirstLetter(unit.Cell.IsUpgrade.ToString()), unit.Cell.OffsetCoord.x + "," + unit.Cell.OffsetCoord.y + "," + unit.Cell.Decoration + "," + unit.Cell.Item + "," + position + "," + unit.Cell.Obstacle + "," + "True" + "," + DataManager.ToUpperFirstLetter(unit.Cell.IsExit.ToString()) + "," + DataManager.ToUpperFirstLetter(unit.Cell.IsUpgrade.ToString()));

            // The live cells are set to match what was just written, so later patches that rebuild
            // records from IsTaken find the same text.
            unit.CellPre.IsTaken = false;
            unit.Cell.IsTaken = true;
        }
            
        // Items are handled as in MidGameSaveWorld: prePos is rewritten to postPos and items on
        // "None" cells are destroyed.
        if (CellGrid.Instance.Items.Count > 0)
        {
            for (int i = 0; i < CellGrid.Instance.Items.Count; i++)
            {
                Item temp = CellGrid.Instance.Items[i];

                tempBoard = tempBoard.Replace(temp.Cell.OffsetCoord.x + "," + temp.Cell.OffsetCoord.y + "," + temp.Cell.Decoration + "," + temp.Cell.Item + "," + temp.prePos.x + "," + temp.prePos.y + "," + temp.Cell.Obstacle + "," + DataManager.ToUpperFirstLetter(temp.Cell.IsTaken.ToString()) + "," + DataManager.ToUpperFirstLetter(temp.Cell.IsExit.ToString()) + "," + DataManager.ToUpperFirstLetter(temp.Cell.IsUpgrade.ToString()), temp.Cell.OffsetCoord.x + "," + temp.Cell.OffsetCoord.y + "," + temp.Cell.Decoration + "," + temp.Cell.Item + "," + temp.postPos.x + "," + temp.postPos.y + "," + temp.Cell.Obstacle + "," + DataManager.ToUpperFirstLetter(temp.Cell.IsTaken.ToString()) + "," + DataManager.ToUpperFirstLetter(temp.Cell.IsExit.ToString()) + "," + DataManager.ToUpperFirstLetter(temp.Cell.IsUpgrade.ToString()));

                if (temp.Cell.Item.Equals("None"))
                {
                    Destroy(temp.gameObject);
                }
            }
        }



        if (!string.IsNullOrEmpty(tempBoard))
        {
            DataManager.SetValue(DataManager.SaveData.world, tempBoard);
        }

        Saving = false;
    }

    void SaveWorld()
    {
        // The whole board is rebuilt, so the old string is cleared before one record per tile is
        // appended.
        DataManager.Delete(DataManager.SaveData.world);

        if (DataManager.Instance.ShowDebug)
            Debug.Log("Start saving world...");
        
        if (DataManager.Instance.ShowDebug)
            Debug.Log("Finding tiles");

        List<GameObject> tileList = new List<GameObject>();

        for (int i = 0; i < CellGrid.Instance.transform.childCount; i++)
        {
            // Every CellGrid child except the one named "GridSprite" is treated as a tile and must
            // carry a Cell component.
            if (!CellGrid.Instance.transform.GetChild(i).name.Equals("GridSprite"))
                tileList.Add(CellGrid.Instance.transform.GetChild(i).gameObject);
        }

        if (DataManager.Instance.ShowDebug) 
            Debug.Log(tileList.Count + " tiles found.");

        if (DataManager.Instance.ShowDebug) 
            Debug.Log("Storing Data");

        foreach(GameObject cell in tileList)
        {
            string pos = string.Empty;

            // The item position fields are "0,0" when the cell names "None" or no Item in
            // CellGrid.Instance.Items sits on it; otherwise they hold the item's world x and y.
            if (cell.GetComponent<Cell>().Item.Equals("None"))
            {
                pos = 0 + "," + 0;
            }
            else
            {
                Item tempItem = CellGrid.Instance.Items.Find(i => i.Cell.OffsetCoord.Equals(cell.GetComponent<Cell>().OffsetCoord));

                if (tempItem != null)
                {
                    pos = tempItem.transform.position.x + "," + tempItem.transform.position.y;
                }
                else
                {
                    pos = 0 + "," + 0;
                }
            }

            // Each record has eleven comma-separated fields: offset x and y, decoration, item,
            // item x and y, obstacle, then the taken, exit, upgrade and explosive flags. The patch
            // methods match only the first ten fields as a substring, so the explosive flag is
            // left as stored.
            DataManager.AddValue(DataManager.SaveData.world, cell.GetComponent<Cell>().OffsetCoord.x + "," + cell.GetComponent<Cell>().OffsetCoord.y + "," + cell.GetComponent<Cell>().Decoration + "," + cell.GetComponent<Cell>().Item + "," + pos + "," + cell.GetComponent<Cell>().Obstacle + "," + DataManager.ToUpperFirstLetter(cell.GetComponent<Cell>().IsTaken.ToString()) + "," + DataManager.ToUpperFirstLetter(cell.GetComponent<Cell>().IsExit.ToString()) + "," + DataManager.ToUpperFirstLetter(cell.GetComponent<Cell>().IsUpgrade.ToString()) + "," + DataManager.ToUpperFirstLetter(cell.GetComponent<Cell>().IsExplosive.ToString()));
            
        }

        if (DataManager.Instance.ShowDebug) 
            Debug.Log(DataManager.GetString(DataManager.SaveData.world));

        if (DataManager.Instance.ShowDebug) 
            Debug.Log("Done saving world");

    }
    public bool NotSaving()
    {
        return !Saving;
    }
}
