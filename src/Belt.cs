/*
 * Wires the ticket and report-car buttons and applies the two stored flags to them when
 * CheckElementAvailability is called; the last Belt to wake becomes Instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class Belt : MonoBehaviour {
	public static Belt Instance { get; private set; }

	public Button ticketButton;
	public Button reportCarButton;

	public bool IsActive { get; set; }
	public bool isTicketVisible;
	public bool isReportCarBtnEnabled;

	void Awake() {
		Instance = this;
	}

	public void CheckElementAvailability() {
		ticketButton.gameObject.SetActive(isTicketVisible);
		reportCarButton.interactable = isReportCarBtnEnabled;
	}
}
