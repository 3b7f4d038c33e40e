/*
 * Wipes all saved data through the data manager, then reloads the start menu scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class DeleteConfirmation : MonoBehaviour
{
    public void DeleteAll()
    {
        DataManager.Instance.DeleteAll();
        SceneManager.LoadScene("_StartMenu");
    }
}
