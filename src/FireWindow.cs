using UnityEngine;

public class FireWindow : MonoBehaviour {
	public int individualNumber;
	public bool isLast;
	public bool IHU;
	public float FD;
	public float FDL;
	public float FDR;

	// A window burns while some of its fire duration is left.
	public bool IsBurning() {
		return FDL > 0f;
	}
}
