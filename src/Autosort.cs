/*
 * Holds only a doNotUpdate flag and has no behaviour of its own.
 */
using UnityEngine;

public class Autosort : MonoBehaviour {
	public bool doNotUpdate;
}
