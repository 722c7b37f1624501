/*
 * Player component whose NotBusy flag starts out true.
 */
using UnityEngine;

public class PlayerCharacter : MonoBehaviour {
	public bool NotBusy = true;
}
