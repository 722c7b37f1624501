/*
 * Ending the debrief scene sets the game state to Briefing; Instance is the last Debrief to wake.
 */
using UnityEngine;

public class Debrief : MonoBehaviour {
	public static Debrief Instance { get; private set; }

	void Awake() {
		Instance = this;
	}

	public void EndScene() {
		Game.Instance.CurrentState = GameState.Briefing;
	}
}
