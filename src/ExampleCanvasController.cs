/*
 * Tracks whether continuous overlay particles are playing. ToggleParticles stops or starts them
 * and sets DisableParticles.Particles to match, so particle objects follow. Start resets the flag,
 * so the first toggle shows them.
 */
using UnityEngine;
using UnityEngine.UI;

public class ExampleCanvasController : MonoBehaviour {
    public Button PlayStopToggleButton;

    public static bool particlesPlaying = false;

    public void Start () {
        particlesPlaying = false;
    }


    void ToggleParticles () {
        if (particlesPlaying) {
            OverlayParticles.StopContinuousParticles();
            particlesPlaying = false;
            DisableParticles.Particles = false;
        } else {
            OverlayParticles.ShowContinuousParticles();
            particlesPlaying = true;
            DisableParticles.Particles = true;
        }
    }
}
