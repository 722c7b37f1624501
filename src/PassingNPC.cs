/*
 * Holds a passer-by's spawn and despawn transforms and its simple and panicked flags.
 */
using UnityEngine;

public class PassingNPC : MonoBehaviour {
	public Transform spawn;
	public Transform despawn;
	public bool isSimplePasserby;
	public bool isPanicked;
}
