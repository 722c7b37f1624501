/// <summary>
/// Holds a car's sprite name and its park time.
/// </summary>
public class CarInfo {
	public string sprite;
	public int parkTime;
}
