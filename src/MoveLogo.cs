/*
 * Shows one of two blur-and-logo pairs: those marked initialLogo until the main menu first reaches
 * ChooseProfile, and the others from then on.
 */
using UnityEngine;
using UnityEngine.UI;

public class MoveLogo : MonoBehaviour {

	public bool initialLogo = false;
	/// <summary>
	/// Static, so one instance that sees ChooseProfile switches every instance, and nothing here
	/// sets it back to false.
	/// </summary>
	private static bool afterInitialize = false;
	public Image Blur;
	public Image Logo;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		if (MainMenu.Instance.GetCurrentState() == MainMenuStates.ChooseProfile)
		{
			afterInitialize = true;
		}

		if (initialLogo == false)
		{
			if (afterInitialize == true)
			{
				Blur.enabled = true;
				Logo.enabled = true;

			}
			else
			{
				Blur.enabled = false;
				Logo.enabled = false;
			}
		}
		else
		{
			if (afterInitialize == true)
			{
				Blur.enabled = false;
				Logo.enabled = false;

			}
			else
			{
				Blur.enabled = true;
				Logo.enabled = true;
			}
		}
	}
}
