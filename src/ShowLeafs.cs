/*
 * At start, shows the continuous overlay particles and sets two static flags that mark them as on.
 */
using UnityEngine;

public class ShowLeafs : MonoBehaviour
{
    void Start()
    {
        OverlayParticles.ShowContinuousParticles();
        ExampleCanvasController.particlesPlaying = true;
        DisableParticles.Particles = true;
    }
}
