/*
 * Holds fire event data: the fire type, burning building and truck flag are static and shared by
 * all fires, while each instance has its own event and truck delay.
 */
using UnityEngine;

public class Fire : MonoBehaviour {
	public enum Firetype { Building, Person }

	public static Firetype type;
	public static FireBuilding CurrentFireBuilding;
	public static bool TruckCalled;

	public Story.Event storyEvent;
	public float firetruckDelay;
}
