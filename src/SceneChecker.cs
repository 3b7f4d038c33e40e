/*
 * A singleton kept across scene loads that loads the scene for the main or quick game mode based
 * on the saved level. Levels 1 to CycleInterval load the first variant. Later levels are grouped
 * into blocks of CycleInterval, and the blocks cycle through the variant list. A stored 0 counts
 * as level 1.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

[Prefab("SceneChecker", true)]
public class SceneChecker : Singleton<SceneChecker>
{
    public int Step { get; set; }

    [Range(1, 10)]
    public int CycleInterval;

    [Tooltip("Add here the scene names that the game cycles through. Double check the names.")]
    public List<string> M_Variants;

    [Tooltip("Add here the scene names that the game cycles through. Double check the names.")]
    public List<string> Q_Variants;

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    public void LoadMain()
    {
        int level = DataManager.GetInt(DataManager.SaveData.level) != 0 ? DataManager.GetInt(DataManager.SaveData.level) : 1;

        if (level > CycleInterval)
        {
            // The block works out to (level-1)/CycleInterval. With CycleInterval 3, levels 4 to 6
            // give block 1 and levels 7 to 9 give block 2, and with two variants block 2 wraps
            // back to variant 0.
            int block = level % CycleInterval == 0 ? ((level / CycleInterval) - 1) : (level - (level % CycleInterval)) / CycleInterval;
            int variant = block % (M_Variants.Count);

            SceneManager.LoadScene(M_Variants[variant]);
        }
        else
            SceneManager.LoadScene(M_Variants[0]);
    }

    public void LoadQuick()
    {
        int level = PlayerPrefs.GetInt(CellGrid.GameModes.Quick.ToString() + DataManager.SaveData.level.GetType().ToString() + DataManager.SaveData.level.ToString());
        level = level != 0 ? level : 1;

        if (level > CycleInterval)
        {
            int block = level % CycleInterval == 0 ? ((level / CycleInterval) - 1) : (level - (level % CycleInterval)) / CycleInterval;
            int variant = block % (Q_Variants.Count);

            SceneManager.LoadScene(Q_Variants[variant]);
        }
        else
            SceneManager.LoadScene(Q_Variants[0]);
    }
}
