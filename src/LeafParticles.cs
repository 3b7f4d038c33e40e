/*
 * Starts or stops the continuous overlay particles and keeps two other classes' static particle
 * flags matching that state.
 */
using UnityEngine;

public class LeafParticles : MonoBehaviour
{
	public void Leafs()
	{
		OverlayParticles.ShowContinuousParticles();
		ExampleCanvasController.particlesPlaying = true;
		DisableParticles.Particles = true;
	}

	public void StopLeafs()
	{
		OverlayParticles.StopContinuousParticles();
		ExampleCanvasController.particlesPlaying = false;
		DisableParticles.Particles = false;
	}
}
