/*
 * Walks each registered passer-by in a straight line toward its despawn point at speed units per
 * second and destroys it on arrival. MoveLoadedPasserby registers an object, or sets a new target
 * when it is already registered.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CrowdGenerator : MonoBehaviour {
	public float speed = 1f;
	public Dictionary<GameObject, Vector3> passersby = new Dictionary<GameObject, Vector3>();

	public void MoveLoadedPasserby(GameObject passerby, Vector3 despawnPosition, bool isSimplePasserby) {
		passersby[passerby] = despawnPosition;
	}

	// Walks each passer-by to its despawn point, where it is destroyed.
	void Update() {
		// The keys are copied because entries are removed inside the loop, and changing the
		// dictionary while enumerating it would throw.
		foreach (GameObject GO in new List<GameObject>(passersby.Keys)) {
			if (GO == null) {
				passersby.Remove(GO);
				continue;
			}
			Vector3 from = GO.transform.position;
			Vector3 to = passersby[GO];
			float dx = to.x - from.x, dy = to.y - from.y, dz = to.z - from.z;
			float length = (float)Math.Sqrt(dx * dx + dy * dy + dz * dz);
			float step = speed * Time.deltaTime;
			// With speed 1 and deltaTime 0.02, a passer-by within 0.02 units of its target is
			// destroyed instead of moved.
			if (length <= step) {
				passersby.Remove(GO);
				Destroy(GO);
			} else {
				// A Lerp fraction of step/length moves exactly step units; for a length of 4 and a
				// step of 0.02 the fraction is 0.005.
				GO.transform.position = Vector3.Lerp(from, to, step / length);
			}
		}
	}
}
