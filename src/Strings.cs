/*
 * Loads every language when the class is first used and selects one from the saved localeID
 * preference, or else from GameSettings.LocaleID. Both lookup methods then read from the two
 * tables chosen for that language.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Texts of the current language from Data/Strings.json: locale code -> "Code" (menu texts) and
/// "Strings" (game texts) tables. A missing id returns the id itself.
/// </summary>
public static class Strings {

	/// <summary>
	/// Static field initializers run before the static constructor, so this table is filled by the
	/// time ChangeLanguage is first called.
	/// </summary>
	static Dictionary<string, Dictionary<string, Dictionary<string, string>>> languages =
		JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, Dictionary<string, string>>>>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", "Strings.json")));
	static Dictionary<string, string> codeStrings;
	static Dictionary<string, string> strings;

	static Strings() {
		ChangeLanguage(CodeToLanguage(PlayerPrefs.HasKey("localeID") ? PlayerPrefs.GetString("localeID") : GameSettings.LocaleID));
	}

	public static string GetCodeString(string id) {
		string text;
		return codeStrings.TryGetValue(id, out text) ? text : id;
	}

	public static string GetString(string id) {
		string text;
		return strings.TryGetValue(id, out text) ? text : id;
	}

	public static Language CodeToLanguage(string code) {
		// The enum value is the code's position among the GameSettings.Languages values; a code
		// that is not found gives -1 cast to Language.
		return (Language)GameSettings.Languages.Values.ToList().IndexOf(code);
	}

	public static void ChangeLanguage(Language language) {
		// Maps the position back to a locale code; a code with no entry in the JSON, or one
		// lacking either table, makes a dictionary indexer throw.
		Dictionary<string, Dictionary<string, string>> tables = languages[GameSettings.Languages.Values.ElementAt((int)language)];
		codeStrings = tables["Code"];
		strings = tables["Strings"];
	}
}
