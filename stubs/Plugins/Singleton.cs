// Stands in for Stan's Assets SA.Common.Pattern.Singleton: one object named after T, which also delivers the plug-in's callbacks on a later frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SA.Common.Pattern {
	public abstract class Singleton<T> : MonoBehaviour where T : MonoBehaviour {
		static T instance;
		List<Action> pending = new List<Action>();
		List<Action> ready = new List<Action>();

		public static T Instance {
			get {
				if (instance == null) {
					GameObject go = GameObject.Find(typeof(T).Name);
					instance = go != null ? go.GetComponent<T>() : null;
				}
				if (instance == null) {
					instance = new GameObject(typeof(T).Name).AddComponent<T>();
					DontDestroyOnLoad(instance.gameObject);
				}
				return instance;
			}
		}

		internal void Later(Action action) {
			pending.Add(action);
		}

		protected void Update() {
			List<Action> run = ready;
			ready = pending;
			pending = new List<Action>();
			foreach (Action action in run) {
				action();
			}
		}
	}
}
