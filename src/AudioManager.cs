/*
 * A single long-lived component plays one-shot clips and two shuffled background loops through
 * three AudioSources, and plays them only when the audio setting read through DataManager is True.
 * Awake keeps the first instance across scene loads and adds a click sound to each active UI
 * Button. OnLevelWasLoaded does the same wiring again and restarts any loop whose source has gone
 * quiet. Each coroutine that starts a clip adds its source to the static ActiveAudioSources list
 * and removes it after the clip's length, and StopAllSounds stops and clears whatever is still
 * listed. Start creates that list, so it must run before any PlaySound call.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AudioManager : MonoBehaviour
{
    #region Audio Clips
    [Header("Hero")]
    public AudioClip HeroMove;
    public AudioClip HeroNormalAttack;
    public AudioClip HeroDeath;
    public AudioClip RangeAttack;
    public AudioClip Heal;
    public AudioClip ItemPickUp;

    [Header("Enemy")]
    public AudioClip RedAttack;
    public AudioClip BlueAttack;
    public AudioClip YellowAttack;
    public AudioClip OrangeAttack;
    public AudioClip BreakShield;
    public AudioClip EnemyReturn;
    public AudioClip EnemyMove;

    [Header("Unit")]
    public AudioClip Rotate;
    public AudioClip Land;
    public AudioClip BigLand;

    [Header("Game")]
    public List<AudioClip> AmbientSounds;
    public List<AudioClip> WindSounds;
    public AudioClip Upgrade;
    public AudioClip FadeIn;
    public AudioClip FadeOut;
    public AudioClip Button;
    public AudioClip MenuAnimation;
    public AudioClip Explosion;
    #endregion

    #region Audio Sources
    public AudioSource background;
    public AudioSource general;
    public AudioSource wind;
    #endregion

    /// <summary>
    /// Set in Awake to the instance that survives, and never cleared here.
    /// </summary>
    public static AudioManager Instance;

    /// <summary>
    /// These handles let StopAmbientNoices end just the two loops; each restart of a loop
    /// overwrites its handle.
    /// </summary>
    public Coroutine AmbientNoices;
    public Coroutine WindNoices;

    /// <summary>
    /// Add does not check for duplicates, so a source holds one entry per clip started on it. A
    /// source shows up twice when a second clip starts before the first one's wait ends.
    /// </summary>
    public static List<AudioSource> ActiveAudioSources;

    // Use this for initialization
    void Awake()
    {
        // The first instance survives scene loads; any later copy destroys its own GameObject
        // and adds no click listeners of its own.
        if (Instance == null)
        {
            DontDestroyOnLoad(gameObject);
            Instance = this;
        }
        else if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }

        // Removing before adding means a button that already has the listener still ends up with
        // one copy; FindObjectsOfType returns only active objects.
        foreach (Button button in GameObject.FindObjectsOfType<Button>())
        {
            button.onClick.RemoveListener(PlayButtonSound);
            button.onClick.AddListener(PlayButtonSound);
        }
    }

    private void Start()
    {
        // Until this line runs the list is null, and any PlaySound that reaches its Add fails.
        ActiveAudioSources = new List<AudioSource>();

        if (background != null)
        {
            AmbientNoices = StartCoroutine(PlayAmbientNoices(background, AmbientSounds, true));
        }

        if (wind != null)
        {
            WindNoices = StartCoroutine(PlayWindNoices(wind, WindSounds, true));
        }
    }

    void OnLevelWasLoaded(int level)
    {
        foreach (Button button in GameObject.FindObjectsOfType<Button>())
        {
            button.onClick.RemoveListener(PlayButtonSound);
            button.onClick.AddListener(PlayButtonSound);
        }

        // A source that is still playing keeps its running loop and the handle to it, so a loop is
        // not doubled and StopAmbientNoices still reaches it.
        if (background != null && !background.isPlaying)
        {
            AmbientNoices = StartCoroutine(PlayAmbientNoices(background, AmbientSounds, true));
        }

        if (wind != null && !wind.isPlaying)
        {
            WindNoices = StartCoroutine(PlayWindNoices(wind, WindSounds, true));
        }

        // bool.Parse accepts only True or False, ignoring case and surrounding spaces; an empty
        // stored setting throws here.
        if (!bool.Parse(DataManager.GetString(DataManager.Settings.audio)))
        {
            // StopAllCoroutines inside StopAllSounds also ends the loops that were just restarted
            // above.
            StopAllSounds();
        }
    }

    private void PlayButtonSound()
    {
        // Started on this component, so StopAllCoroutines in StopAllSounds can end it.
        StartCoroutine(PlaySound(general, Button));
    }

    /// <summary>
    /// Static, so callers can run it on their own components; then StopAllSounds cannot end it,
    /// though it still stops the source. With audio off nothing plays and nothing is registered.
    /// For example, PlaySound(general, Button, 0.5f) waits 0.5 s, registers the source, plays,
    /// waits Button.length and unregisters.
    /// </summary>
    public static IEnumerator PlaySound(AudioSource target, AudioClip sound, float startIn = 0f)
    {
        if (bool.Parse(DataManager.GetString(DataManager.Settings.audio)))
        {
            yield return new WaitForSeconds(startIn);

            ActiveAudioSources.Add(target);

            target.clip = sound;
            target.Play();
            // WaitForSeconds runs on scaled time, so with Time.timeScale 0 the source is never
            // unregistered.
            yield return new WaitForSeconds(sound.length);

            ActiveAudioSources.Remove(target);
        }
    }

    /// <summary>
    /// Plays every clip once in a shuffled order and repeats that same order while loop is true
    /// and there are clips; with loop true and clips the tail after the do-while is never reached.
    /// </summary>
    public static IEnumerator PlayAmbientNoices(AudioSource target, List<AudioClip> sounds, bool loop)
    {
        // The empty check comes first so bool.Parse never sees an unset setting. A source that is
        // already playing makes the call do nothing.
        if (!target.isPlaying && !string.IsNullOrEmpty(DataManager.GetString(DataManager.Settings.audio)) && bool.Parse(DataManager.GetString(DataManager.Settings.audio)))
        {
            ActiveAudioSources.Add(target);

            List<int> playList = new List<int>();
            // Draws indexes until each of 0..Count-1 appears exactly once; an empty list gives an
            // empty order, which plays once and ends.
            for (int i = 0; i < sounds.Count; i++)
            {
                // The int overload excludes the upper bound, which gives 0..Count-1. Drawn values
                // that are already taken are redrawn, so the last picks may need several tries.
                int random = Random.Range(0, sounds.Count);

                while (playList.Contains(random))
                {
                    random = Random.Range(0, sounds.Count);
                }

                playList.Add(random);
            }

            do
            {
                for (int i = 0; i < sounds.Count; i++)
                {
                    target.clip = sounds[playList[i]];
                    target.Play();
                    // Each pass reuses the same shuffled order; waiting the clip's length moves on
                    // to the next clip.
                    yield return new WaitForSeconds(sounds[playList[i]].length);
                }
            }
            while (loop && sounds.Count > 0);

            // Runs only when loop is false or the list is empty.
            ActiveAudioSources.Remove(target);
        }
    }

    /// <summary>
    /// Works the same way as PlayAmbientNoices, with the wind source and the WindNoices handle.
    /// </summary>
    public static IEnumerator PlayWindNoices(AudioSource target, List<AudioClip> sounds, bool loop)
    {
        if (!target.isPlaying && !string.IsNullOrEmpty(DataManager.GetString(DataManager.Settings.audio)) && bool.Parse(DataManager.GetString(DataManager.Settings.audio)))
        {
            ActiveAudioSources.Add(target);

            List<int> playList = new List<int>();
            for (int i = 0; i < sounds.Count; i++)
            {
                int random = Random.Range(0, sounds.Count);

                while (playList.Contains(random))
                {
                    random = Random.Range(0, sounds.Count);
                }

                playList.Add(random);
            }

            do
            {
                for (int i = 0; i < sounds.Count; i++)
                {
                    target.clip = sounds[playList[i]];
                    target.Play();
                    yield return new WaitForSeconds(sounds[playList[i]].length);
                }
            }
            while (loop && sounds.Count > 0);

            ActiveAudioSources.Remove(target);
        }
    }

    public void StopAmbientNoices()
    {
        // Only the two loop coroutines end. The current clip keeps playing to its end, and its
        // source stays in ActiveAudioSources.
        StopCoroutine(AmbientNoices);
        StopCoroutine(WindNoices);
    }

    public void StopAllSounds()
    {
        // Ends only coroutines started on this MonoBehaviour, so the waits that would remove
        // listed sources never finish.
        StopAllCoroutines();

        foreach (AudioSource audioSource in ActiveAudioSources)
        {
            if (audioSource != null)
            {
                audioSource.Stop();
                audioSource.clip = null;
            }
        }

        // A new list replaces the old one; a coroutine still running elsewhere then calls Remove
        // on the new list and finds nothing.
        ActiveAudioSources = new List<AudioSource>();
    }
}
