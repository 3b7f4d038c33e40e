/*
 * Tags an object with the input platform it is for; PlatformCheck calls Initialize at Awake to
 * remove it on the other platform.
 */
using UnityEngine;
using System.Collections;

public class PlatformSpecificComponent : MonoBehaviour
{
    public PlatformCheck.Platform UseOn;

    public bool ActiveOnStart;

    public void Initialize()
    {
        PlatformCheck.Instance.CheckPlatform(gameObject, UseOn);

        // Destroy is deferred, so the grandparent is still hidden here when ActiveOnStart is
        // false, even on the wrong platform.
        if (transform.parent != null && !ActiveOnStart)
        {
            if (transform.parent.parent != null)
            {
                transform.parent.parent.gameObject.SetActive(false);
            }
        }
    }

    public void Start()
    {
       
    }

    public IEnumerator Check()
    {
        PlatformCheck.Instance.CheckPlatform(gameObject, UseOn);
        yield return null;
    }
}
