/*
 * Grants three restocks, records the claim under the FreeRestocks key, and flags the restock
 * display and the item overlay to refresh.
 */
using UnityEngine;

public class FreeRestocks : MonoBehaviour
{

    public void FreeStuff()
    {
        StartCoroutine(AudioManager.PlaySound(AudioManager.Instance.general, AudioManager.Instance.Button));
        PlayerPrefs.SetInt("FreeRestocks", 1);
        PlayerPrefs.SetInt("Restocks", PlayerPrefs.GetInt("Restocks") + 3);
        Restocks.updateRestock = true;
        ItemOverlay.lightenOverlay = true;
    }
}
