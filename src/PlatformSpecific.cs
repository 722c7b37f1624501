/*
 * Deactivates its object on Awake unless the mobile flag is set.
 */
using UnityEngine;

public class PlatformSpecific : MonoBehaviour {

	public bool mobile, standalone, console;

	void Awake () {
		if (!mobile) {
			gameObject.SetActive(false);
		}
	}
}
