/// <summary>
/// Raised when a new day of the main campaign starts from the menu.
/// </summary>
public class DayChecker
{
	public static bool checkDays;
}
