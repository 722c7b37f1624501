/// <summary>
/// LoadNotes is a static entry point with an empty body.
/// </summary>
public static class Notes {
	public static void LoadNotes() {
	}
}
