/*
 * Shows which of a set of buttons is selected by swapping sprites, using one static selection
 * shared by every instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class TVsButtonsHighlight : MonoBehaviour {
	public Sprite selectedSprite, defaultSprite;
	public Transform SlotsTransform;
	public static Button selected;
	// Use this for initialization
	void Start () {

    }
    public void TVsSelectButton(int no)
    {
        // -1 resolves to this object's own Button; any other value indexes the children of
        // SlotsTransform.
        if (no == -1)
        {
            no = transform.GetSiblingIndex();
            selected = transform.parent.GetChild(no).GetComponent<Button>();
        }
        else
            selected = SlotsTransform.GetChild(no).GetComponent<Button>();
    }
	// Update is called once per frame
	void LateUpdate () {
		// Each instance compares the shared selection with its own Button every frame and sets the
		// matching sprite.
		if (selected == GetComponent<Button>()) {
			GetComponent<Button> ().image.sprite = selectedSprite;
		} else {
			GetComponent<Button> ().image.sprite = defaultSprite;
		}
	}
}
