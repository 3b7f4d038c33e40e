/*
 * While the static alreadyPurchased flag is set, each frame restores the time scale captured on
 * Awake, hides both overlays and stops the overlay particles. Nothing here clears the flag, so
 * this repeats every frame once it is set.
 */
using UnityEngine;

public class PurchaseChecker : MonoBehaviour
{
    public static bool alreadyPurchased = false;
    public GameObject Overlay1;
    public GameObject Overlay2;
    float currentTimeScale;

    void Awake()
    {
        currentTimeScale = Time.timeScale;
    }

    void Update()
    {
        if(alreadyPurchased)
        {
            Time.timeScale = currentTimeScale;
            Overlay1.SetActive(false);
            Overlay2.SetActive(false);
            OverlayParticles.StopContinuousParticles();
            ExampleCanvasController.particlesPlaying = false;
            DisableParticles.Particles = false;
        }
    }
}
