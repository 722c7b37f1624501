/// <summary>
/// Passes the day number as the single format argument to the localized code string M_DAY.
/// </summary>
public static class DaysHandler {

	public static string DayInLanguage(int day) {
		return string.Format(Strings.GetCodeString("M_DAY"), day);
	}
}
