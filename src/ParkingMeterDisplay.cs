/*
 * Shows the one meter graphic that matches the slot's remaining paid time, and rebuilds it every
 * frame. All entries in values are hidden first, and then a single entry is chosen by time-left
 * bands.
 */
using UnityEngine;

public class ParkingMeterDisplay : MonoBehaviour {

	public GameObject[] values;
	public RectTransform meterTransform;
	public ParkingSlot slot;

	public void Close(){
		gameObject.SetActive(false);
	}

	void Update(){
		foreach (var value in values) {
			value.SetActive (false);
		}
		// The bands map to indices 0 to 11, so values needs at least 12 entries. For example, 20
		// falls in 18 to 22 and shows values[7]. A negative time matches no band, so every entry
		// stays hidden.
		int timeLeft = slot.GetTimeLeftToPaidTimerComplete ();
		if (timeLeft >= 90){
			values [11].SetActive (true); //90
		}else if (timeLeft >= 45 && timeLeft <= 89) {
			values [10].SetActive (true); //45
		}else if (timeLeft >= 28 && timeLeft <= 44) {
			values [9].SetActive (true); //28
		}else if (timeLeft >= 23 && timeLeft <= 27) {
			values [8].SetActive (true); //23
		}else if (timeLeft >= 18 && timeLeft <= 22) {
			values [7].SetActive (true); //18
		}else if (timeLeft >= 13 && timeLeft <= 17) {
			values [6].SetActive (true); //13
		}else if (timeLeft >= 8 && timeLeft <= 12) {
			values [5].SetActive (true); //8
		}else if (timeLeft >= 4 && timeLeft <= 7) {
			values [4].SetActive (true); //4
		}else if (timeLeft == 3) {
			values [3].SetActive (true); //3
		}else if (timeLeft == 2) {
			values [2].SetActive (true); //2
		}else if (timeLeft == 1) {
			values [1].SetActive (true); //1
		}else if (timeLeft == 0) {
			values[0].SetActive(true); //0
		}
	}
}
