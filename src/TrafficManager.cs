/*
 * Shared traffic state reached through Instance, which Awake sets: parking slots and ticketed cars
 * keyed by int, a parking ban flag, and car names queued for spawning.
 */
using System.Collections.Generic;
using UnityEngine;

public class TrafficManager : MonoBehaviour {
	public static TrafficManager Instance { get; private set; }

	public Dictionary<int, ParkingSlot> slots = new Dictionary<int, ParkingSlot>();
	public Dictionary<int, GameObject> CarsWithTicket = new Dictionary<int, GameObject>();
	public bool IsParkingDisallowed;
	public List<string> carsToSpawn = new List<string>();

	void Awake() {
		Instance = this;
	}

	public void AddSpecificEventCar(string car) {
		carsToSpawn.Add(car);
	}
}
