/*
 * Every frame, lists the in-day saves folder and makes the button interactable only when it holds
 * at least one file; while the path is null the button keeps its state.
 */
using UnityEngine;
using System.IO;
using UnityEngine.UI;

public class LoadOnDemandButtonScript : MonoBehaviour
{

	// Update is called once per frame
	void Update()
	{
		if(InGameSaveManager.profileInDaySavesPath != null)
		{
			string path = InGameSaveManager.profileInDaySavesPath;
			DirectoryInfo di = new DirectoryInfo(path);
			FileInfo[] autoSaves = di.GetFiles();
			
			this.GetComponent<Button>().interactable = autoSaves.Length > 0;
		}
	}
}
