/*
 * Holds a burning building's windows, plus the CFW window and the NBW window list.
 */
using System.Collections.Generic;
using UnityEngine;

public class FireBuilding : MonoBehaviour {
	public List<FireWindow> windows = new List<FireWindow>();
	public FireWindow CFW;
	public List<FireWindow> NBW = new List<FireWindow>();
}
