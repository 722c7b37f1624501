/*
 * Links a car object to its database entry, its info and whether it has been searched.
 */
using UnityEngine;

public class Car : MonoBehaviour {
	public string dbEntry;
	public CarInfo info;
	public bool isSearched;
}
