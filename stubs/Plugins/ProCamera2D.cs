// Stands in for ProCamera2D: the camera component's follow switches.
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D {
	public class ProCamera2D : MonoBehaviour {
		public static ProCamera2D Instance { get; private set; }
		public bool FollowHorizontal = true;
		public bool FollowVertical = true;

		void Awake() {
			Instance = this;
		}
	}
}
