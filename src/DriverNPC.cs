/*
 * Holds a driver's car, parking slot, destination and exit flag. ForceInitialState sets the state
 * and enables or disables the script in one call.
 */
using UnityEngine;

public enum DriverNPCState { }

public class DriverNPC : MonoBehaviour {
	public Car currentCar;
	public ParkingSlot slot;
	public bool exitImmediately;
	public Transform currentDestination;

	public DriverNPCState CurrentState { get; private set; }

	public void ForceInitialState(DriverNPCState state, bool enableDriverScript) {
		CurrentState = state;
		enabled = enableDriverScript;
	}
}
