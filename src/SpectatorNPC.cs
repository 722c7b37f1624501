using UnityEngine;

public class SpectatorNPC : MonoBehaviour {
	public Transform spawn;
	public Transform despawn;
	public Transform destination;
	public bool onSecondHalf;
	public Transform target;

	// The first half of the walk goes to the destination, the second half to the despawn point.
	public void Init() {
		target = onSecondHalf ? despawn : destination;
	}
}
