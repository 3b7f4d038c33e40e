/*
 * Binds a slider to the saved fps setting and applies it as the target frame rate when the object
 * is disabled or the app loses focus.
 */
using UnityEngine;

public class FPSSetting : MonoBehaviour {

    public UnityEngine.UI.Slider Input;
    private bool initializing = true;

    void OnEnable() {
        Input.value = DataManager.GetInt(DataManager.Settings.fps);
    }

    void OnDisable() {
        // The first OnDisable only clears the flag, so nothing is saved or applied on that call.
        if (!initializing)
        {
            DataManager.SetValue(DataManager.Settings.fps, (int)Input.value);
            // The stored index maps to multiples of 30: 0 gives 30 fps and 1 gives 60.
            Application.targetFrameRate = 30 * (DataManager.GetInt(DataManager.Settings.fps) + 1);
        }
        else
        {
            initializing = false;
        }

    }

    public void Toggle ()
    {
    }

    void OnApplicationFocus(bool focus)
    {
        if (!focus)
        {
            DataManager.SetValue(DataManager.Settings.fps, (int)Input.value);
            Application.targetFrameRate = 30 * (DataManager.GetInt(DataManager.Settings.fps) + 1);
        }
    }
}
