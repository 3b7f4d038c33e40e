/*
 * Sorts the running platform into touch or mouse-and-keyboard at Awake, then has each
 * PlatformSpecificComponent in the scene remove itself when it targets the other kind. Instance
 * finds the component on the object named "PlatformChecker" on first use.
 */
using UnityEngine;
using System;

public class PlatformCheck : MonoBehaviour
{

    public enum Platform { Touch, MouseKeyboard };

    public Platform CurrentPlatform;

    public static PlatformCheck _instance;

    public static PlatformCheck Instance
    {
        get
        {

            if (_instance == null)
            {
                _instance = GameObject.Find("PlatformChecker").GetComponent<PlatformCheck>();
            }
            return _instance;

        }
    }


    void Awake()
    {
        // Platforms not listed keep whatever value CurrentPlatform already held.
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
            case RuntimePlatform.IPhonePlayer:
                CurrentPlatform = Platform.Touch;
                break;
            case RuntimePlatform.OSXEditor:
            case RuntimePlatform.WindowsPlayer:
            case RuntimePlatform.OSXPlayer:
            case RuntimePlatform.WindowsEditor:
                CurrentPlatform = Platform.MouseKeyboard;
                break;
        }




        // Only active objects are found, so components on inactive objects are not initialized
        // here.
        PlatformSpecificComponent[] temp =
                FindObjectsOfType(typeof(PlatformSpecificComponent)) as PlatformSpecificComponent[];

        for (int i = 0; i < temp.Length; i++)
        {
            temp[i].Initialize();
        }
    }

    public void CheckPlatform(GameObject obj, Platform platform)
    {
        if (!platform.Equals(CurrentPlatform))
        {
            Destroy(obj);
        }
    }

    /// <summary>
    /// Opposite sense to CheckPlatform: the script is destroyed when the platform matches, not when
    /// it differs.
    /// </summary>
    public void DestroyIf(MonoBehaviour script, Platform platform)
    {
        if (CurrentPlatform.Equals(platform))
        {
            Destroy(script);
        }
    }
}
