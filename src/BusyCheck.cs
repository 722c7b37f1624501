/*
 * Each frame, makes the button interactable only while the player character reports NotBusy,
 * writing the flag only when it differs; with no PC it is left unchanged.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class BusyCheck : MonoBehaviour
{
    public Button button;

    private void Update()
    {
        if (Game.Instance.PC)
        {
            if (Game.Instance.PC.NotBusy && !button.interactable)
            {
                button.interactable = true;
            }

            if (!Game.Instance.PC.NotBusy && button.interactable)
            {
                button.interactable = false;
            }
        }
    }
}
