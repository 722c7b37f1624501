/*
 * Keeps notebook entries in three tab lists created up front, so entries[tab] always finds a list.
 * ForceClearTab empties one tab, while Clear empties all three and resets the unseen count.
 */
using System.Collections.Generic;

public static class Notebook {
	public enum Tabs { APB, Notes, Story }

	public class Entry {
		public string text;
	}

	public static int unseenCount;

	public static Dictionary<Tabs, List<Entry>> entries = new Dictionary<Tabs, List<Entry>>() {
		{ Tabs.APB, new List<Entry>() },
		{ Tabs.Notes, new List<Entry>() },
		{ Tabs.Story, new List<Entry>() }
	};

	public static void ForceClearTab(Tabs tab) {
		entries[tab].Clear();
	}

	public static void Clear() {
		foreach (List<Entry> tab in entries.Values) {
			tab.Clear();
		}
		unseenCount = 0;
	}
}
