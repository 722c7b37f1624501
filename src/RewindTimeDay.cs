/*
 * Loads the day stored in index through Menus when its handler runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class RewindTimeDay : MonoBehaviour {

    public Text title;
    public Text description;
    public int index;

    public void OnMouseDownHandler() {

        Menus.Instance.LoadDay(index);

    }
}
