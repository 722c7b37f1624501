using System.Collections.Generic;
using System.Globalization;

public static class GameSettings {

	// Display name -> locale code, in the order the options menu lists them (and the Language enum).
	public static Dictionary<string, string> Languages = new Dictionary<string, string>() {
		{ "English", "en" },
		{ "Deutsch", "de" }
	};

	// The system language when the game has it, otherwise English.
	public static string LocaleID = Languages.ContainsValue(CultureInfo.CurrentUICulture.TwoLetterISOLanguageName) ? CultureInfo.CurrentUICulture.TwoLetterISOLanguageName : "en";

	// Percent of the normal speed.
	public static List<int> ConversationSpeed = new List<int>() { 50, 75, 100, 150, 200 };

	// Launch options.
	public static bool ExpoMode;
	public static bool CustomLaunchSettings;
	public static bool RecordingMode;
}
