/*
 * Grants three revives and records the claim under the FreeRevives key. It then flags both revive
 * counters to refresh, shows the Continue button so a revive can be spent, and hides its own
 * object.
 */
using UnityEngine;

public class FreeRevives : MonoBehaviour
{

    public void FreeStuff()
    {
        StartCoroutine(AudioManager.PlaySound(AudioManager.Instance.general, AudioManager.Instance.Button));
        PlayerPrefs.SetInt("FreeRevives", 1);
        PlayerPrefs.SetInt("Revives", PlayerPrefs.GetInt("Revives") + 3);
        Revives.updateRevive = true;
        RevivesRemaining.updateRevive = true;
        GameObject.Find("Canvas").transform.Find("Continue").gameObject.SetActive(true);
        gameObject.SetActive(false);
    }
}
