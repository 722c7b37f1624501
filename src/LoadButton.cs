/*
 * Holds one save entry's display texts and file; pressing it copies the path and name into
 * LoadGameMenu's static fields, which acceptBtn later reads.
 */
using UnityEngine;
using TMPro;

public class LoadButton : MonoBehaviour
{
	public TextMeshProUGUI GameTimeText;
	public TextMeshProUGUI StatsText;
	public TextMeshProUGUI DateText;
	public string savePath;
	public string saveName;
	float lastTimeButtonPressed = -1f;
    // Use this for initialization
    void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{
        // Reset every frame because reparenting under the list keeps the world scale.
        GetComponent<RectTransform>().localScale = Vector3.one;
	}

	public void onButtonPress()
	{
		LoadGameMenu.savePath = savePath;
		LoadGameMenu.saveName = saveName;
		lastTimeButtonPressed = Time.time;
	}
}
