using UnityEngine;

public class Positioner : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SetCorrectPosition()
    {
        // Converts the PC's world position to screen pixels so this rect sits over the character.
        GetComponent<RectTransform>().position = Camera.main.WorldToScreenPoint(Game.Instance.PC.transform.position);
    }
}
