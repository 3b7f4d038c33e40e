/*
 * Builds a score from saved progress: Level and KillCount come from DataManager, NoUpgrades counts
 * levels cleared without upgrades, and TotalScore weights and adds them.
 */
using UnityEngine;

public static class ScoreManager
{
    public static int NoUpgrades {
        get {
            if(CellGrid.Instance.GameMode.Equals(CellGrid.GameModes.Main)) {
                var totalUpgrades = 0;
                CellGrid.Instance.Upgrades.FindAll(u => u.Used > 0).ForEach(u => {totalUpgrades += u.Used;});

                // Every level after the first counts once, minus one per recorded upgrade use; for
                // example, Level 4 with 1 use gives 2.
                if (Level - 1 > 0 && !UpgradeController.Instance.UsedUpgrade) {
                    return Level - 1 - totalUpgrades;
                } else if (Level == totalUpgrades - 1) {
                    return 0;
                } else if (UpgradeController.Instance.UsedUpgrade) {
                    return Level - 1 - (totalUpgrades - 1);
                } else {
                    return 0;
                }
            }
            return Level - 1;
            
        }
    }
    public static int KillCount { 
        get {
            return DataManager.GetInt(DataManager.SaveData.killCount);
        }

    }
    public static int Level { 
        get {
            return DataManager.GetInt(DataManager.SaveData.level);
        }
    }
    public static int TotalScore { 
        get {
            // Level 3, NoUpgrades 1 and KillCount 5 give 1000 * 4 + 30 * 5 = 4150.
            return Mathf.RoundToInt(1000 * (Level + NoUpgrades) + 30.0f * KillCount);
        }
    }
}
