// Stand-in for the UI particle overlay (OverlayParticles): it keeps whether the continuous
// particles are on; nothing is drawn.
public static class OverlayParticles
{
	public static bool Playing { get; private set; }
	public static void ShowContinuousParticles() { Playing = true; }
	public static void StopContinuousParticles() { Playing = false; }
}
