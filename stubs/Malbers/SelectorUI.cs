// Stand-in for the character selector UI (MalbersAnimations.Selector.SelectorUI): Selected
// tells the characters that the player confirmed the one on show.
namespace MalbersAnimations.Selector
{
	public class SelectorUI : UnityEngine.MonoBehaviour
	{
		public static bool Selected;
	}
}
