/*
 * Sets the Text found by GetComponentInChildren to "NEW CAMPAIGN" when no board is stored under
 * SaveData.world, and to "CONTINUE" otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class SaveGameChecker : MonoBehaviour
{
    public Button StartNewGame;

    void Start()
    {
        if (string.IsNullOrEmpty(DataManager.GetString(DataManager.SaveData.world)))
        {
            GetComponentInChildren<Text>().text = "NEW CAMPAIGN";
        }
        else
        {
            GetComponentInChildren<Text>().text = "CONTINUE";
        }
    }

}
