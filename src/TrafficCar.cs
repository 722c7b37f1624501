/*
 * Unity component carrying one flag, isSpecificParkingCar, for a traffic car.
 */
using UnityEngine;

public class TrafficCar : MonoBehaviour {
	public bool isSpecificParkingCar;
}
