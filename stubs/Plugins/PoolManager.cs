// Stands in for PathologicalGames PoolManager: named spawn pools that take despawned instances back.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames {
	public static class PoolManager {
		public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
	}

	public class SpawnPoolsDict : Dictionary<string, SpawnPool> {
	}

	public sealed class SpawnPool : MonoBehaviour {
		void Awake() {
			PoolManager.Pools[gameObject.name] = this;
		}

		public void Despawn(Transform instance) {
			instance.gameObject.SendMessage("OnDespawned");
			instance.gameObject.SetActive(false);
			instance.SetParent(transform);
		}
	}
}
