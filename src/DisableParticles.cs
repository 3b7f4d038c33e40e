/*
 * Each frame copies the static Particles flag onto the assigned particles object, so one
 * assignment toggles every instance.
 */
using UnityEngine;

public class DisableParticles : MonoBehaviour
{
    public GameObject particles;

    // Update is called once per frame
    void Update()
    {
        if (Particles) {
            particles.gameObject.SetActive(true);
        }

        if (!Particles) {
            particles.gameObject.SetActive(false);
        }
    }
    
    public static bool Particles = true;
}
