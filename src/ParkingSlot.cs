using UnityEngine;

public class ParkingSlot : MonoBehaviour {
	public int number;
	public Car parkedCar;
	public TrafficCar trafficCar;
	public bool? forceTicketsActivation;
	public bool isReservedForEventCars;
	// Game minute (Game.GameTimeToSave) at which the paid time runs out.
	public float paidTimer;

	public bool IsFull { get { return parkedCar != null; } }

	public int GetTimeLeftToPaidTimerComplete() {
		return Mathf.FloorToInt(paidTimer - Game.Instance.GameTimeToSave);
	}
}
