/*
 * A two-state button tied to one DataManager setting. It shows the On or Off sprite and, when
 * switched, saves the new state as a string. That string is what Settings.UpdateSettings later
 * parses with bool.Parse. Audio and frame-rate switches also apply their effect at once. The other
 * settings are only saved.
 */
using UnityEngine;
using UnityEngine.UI;

public class Toggle : MonoBehaviour
{
    public bool IsOn;
    public DataManager.Settings Setting;

    public Image target;
    public Sprite On;
    public Sprite Off;

    public void Switch()
    {
        IsOn = !IsOn;
        UpdateSprite();
        // bool.ToString yields "True" or "False", which bool.Parse reads back.
        DataManager.SetValue(Setting, DataManager.ToUpperFirstLetter(IsOn.ToString()));
        switch (Setting)
        {
            case DataManager.Settings.audio:
                if (IsOn)
                {
                    StartCoroutine(AudioManager.PlayAmbientNoices(AudioManager.Instance.background,
                        AudioManager.Instance.AmbientSounds, true));
                    StartCoroutine(AudioManager.PlayWindNoices(AudioManager.Instance.wind, 
                        AudioManager.Instance.WindSounds, true));
                }
                else
                {
                    AudioManager.Instance.StopAllSounds();
                }
                break;
            case DataManager.Settings.frame:
                // On caps the target frame rate at 30 and off sets 60.
                if (IsOn)
                    Application.targetFrameRate = 30;
                else
                    Application.targetFrameRate = 60;
                break;
        }
    }

    /// <summary>
    /// ForceOn and ForceOff change the state and sprite without saving or applying any side effect.
    /// </summary>
    public void ForceOn()
    {
        IsOn = true;
        target.sprite = On;
    }

    public void ForceOff()
    {
        IsOn = false;
        target.sprite = Off;
    }

    public void UpdateSprite()
    {
        if (IsOn)
            target.sprite = On;
        else
            target.sprite = Off;
    }
}
