/// <summary>
/// Static flag for whether time skipping is active.
/// </summary>
public static class SkipTime {
	public static bool IsActive;
}
