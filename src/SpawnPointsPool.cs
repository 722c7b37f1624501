/*
 * Keeps a static name-to-object map of random spawn points; randomPointsForSave returns that same
 * dictionary rather than a copy.
 */
using System.Collections.Generic;
using UnityEngine;

public static class SpawnPointsPool {
	public static Dictionary<string, GameObject> randomPoints = new Dictionary<string, GameObject>();

	public static Dictionary<string, GameObject> randomPointsForSave() {
		return randomPoints;
	}
}
