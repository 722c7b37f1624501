/*
 * Holds an interior occupant's patron chance, lock flags for newcomers and patrons, collider flag,
 * attached event and interacting state; lastRandom is shared by all instances.
 */
using UnityEngine;

public class InteriorNPC : MonoBehaviour {
	public class Patrons {
		public float chance;
	}

	public static int lastRandom;

	public Patrons patrons;
	public bool isLockedForNewcomers;
	public bool isLockedForPatrons;
	public bool collider2denabled;
	public InteriorsManager.InteriorEvent attachedEvent;
	public bool interacting;
}
