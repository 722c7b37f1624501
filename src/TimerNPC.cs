/// <summary>
/// Plain class, not a Unity component, holding one integer time field.
/// </summary>
public class TimerNPC {
	public int time;
}
