/*
 * Keeps the list of helicopter arrival times; Instance is the last controller to wake.
 */
using System.Collections.Generic;
using UnityEngine;

public class HelicopterController : MonoBehaviour {
	public static HelicopterController Instance { get; private set; }

	public List<int> currentArrivalTimes = new List<int>();

	void Awake() {
		Instance = this;
	}
}
