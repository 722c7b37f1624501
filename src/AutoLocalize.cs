using System.Text.RegularExpressions;

public static class AutoLocalize {

	const int LineWidth = 40;

	public static string RemoveConstantSizesFromString(string text) {
		return Regex.Replace(text, "<size=[^>]*>|</size>", string.Empty);
	}

	// Breaks text between words so that no line is longer than LineWidth characters (unless one
	// word is).
	public static string SplitToLines(string text, bool flag) {
		string result = string.Empty;
		int lineLength = 0;
		foreach (string word in text.Split(' ')) {
			if (lineLength > 0 && lineLength + 1 + word.Length > LineWidth) {
				result += "\n";
				lineLength = 0;
			} else if (lineLength > 0) {
				result += " ";
				lineLength++;
			}
			result += word;
			int newLine = word.LastIndexOf('\n');
			lineLength = newLine < 0 ? lineLength + word.Length : word.Length - newLine - 1;
		}
		return result;
	}
}
