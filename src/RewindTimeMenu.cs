/*
 * Fills the rewind-time day buttons from the files in the profile's day-saves folder, sorted in
 * ascending order. Each shown button gets a localized title and the number it loads, and the
 * buttons beyond the number of files are hidden.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class RewindTimeMenu : MonoBehaviour {
	public RewindTimeDay[] days;

	public void Init() {
		List<int> saved = new List<int>();
		foreach (FileInfo file in new DirectoryInfo(InGameSaveManager.profileDaySavesPath).GetFiles()) {
			// The two characters at index 11 of each file name are read through GiveIntFromString,
			// and that number becomes both the title and the index.
			saved.Add(InGameSaveManager.GiveIntFromString(file.Name.Substring(11, 2)));
		}
		saved.Sort();
		for (int i = 0; i < days.Length; i++) {
			days[i].gameObject.SetActive(i < saved.Count);
			if (i < saved.Count) {
				days[i].title.text = DaysHandler.DayInLanguage(saved[i]);
				days[i].index = saved[i];
			}
		}
	}
}
