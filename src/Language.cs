// In the order of GameSettings.Languages.
public enum Language {
	English,
	German
}
