/// <summary>
/// Static flag for whether garbage handling is active.
/// </summary>
public static class GarbageManager {
	public static bool IsActive;
}
