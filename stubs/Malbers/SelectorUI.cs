// Stand-in for the character selector UI (MalbersAnimations.Selector.SelectorUI): the player
// confirms the character on show, which the selector keeps as PlayerPrefs "SelectedCharacter";
// Selected tells the characters that a choice was made.
namespace MalbersAnimations.Selector
{
	public class SelectorUI : UnityEngine.MonoBehaviour
	{
		public static bool Selected;

		/// <summary>Chooses the character on show, by its number (1 for the first).</summary>
		public void Select(int character)
		{
			UnityEngine.PlayerPrefs.SetInt("SelectedCharacter", character);
			Selected = true;
		}
	}
}
