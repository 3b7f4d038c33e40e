// Stand-in for the UI particle overlay (OverlayParticles): nothing is drawn, so showing and
// stopping the continuous particles does nothing.
public static class OverlayParticles
{
	public static void ShowContinuousParticles() { }
	public static void StopContinuousParticles() { }
}
