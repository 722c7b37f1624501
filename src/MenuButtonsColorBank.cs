/*
 * On tvOS and Android TV, keeps a copy of the button's colour block and hands out its normal and
 * disabled colours.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuButtonsColorBank : MonoBehaviour
{

	private ColorBlock colors;

	// Use this for initialization
	void Start()
	{
		if(Game.IsAndroidTV == false && Game.isTvOS == false) Object.Destroy(this);
		colors = GetComponent<Button>().colors;
	}

	public Color getStandardColor()
	{
		return colors.normalColor;
	}

	public Color getDisabledColor()
	{
		return colors.disabledColor;
	}
}
