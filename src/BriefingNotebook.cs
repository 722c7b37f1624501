/// <summary>
/// Offers a Hide call that currently does nothing.
/// </summary>
public static class BriefingNotebook {
	public static void Hide() {
	}
}
