/*
 * Unity component holding the top menu's continue, restart and options text labels.
 */
using UnityEngine;
using TMPro;

public class TopMenu : MonoBehaviour {
	public TextMeshProUGUI continueText;
	public TextMeshProUGUI restartText;
	public TextMeshProUGUI optionsText;
}
