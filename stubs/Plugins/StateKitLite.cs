// Stands in for Prime31 StateKitLite: a state machine that calls the subclass's <State>_Enter/_Tick/_Exit methods.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Prime31.StateKitLite {
	public class StateKitLite<TEnum> : MonoBehaviour where TEnum : struct {
		Dictionary<TEnum, Action> enter = new Dictionary<TEnum, Action>();
		Dictionary<TEnum, Action> tick = new Dictionary<TEnum, Action>();
		Dictionary<TEnum, Action> exit = new Dictionary<TEnum, Action>();
		TEnum state;

		protected TEnum currentState {
			get { return state; }
			set {
				if (EqualityComparer<TEnum>.Default.Equals(state, value)) {
					return;
				}
				TEnum old = state;
				state = value;
				Run(exit, old);
				Run(enter, value);
			}
		}

		protected TEnum initialState {
			set {
				state = value;
				Run(enter, value);
			}
		}

		protected virtual void Awake() {
			foreach (TEnum s in Enum.GetValues(typeof(TEnum))) {
				Find(enter, s, "_Enter");
				Find(tick, s, "_Tick");
				Find(exit, s, "_Exit");
			}
		}

		protected virtual void Update() {
			Run(tick, state);
		}

		void Find(Dictionary<TEnum, Action> methods, TEnum s, string suffix) {
			MethodInfo m = GetType().GetMethod(s + suffix, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (m != null) {
				methods[s] = (Action)Delegate.CreateDelegate(typeof(Action), this, m);
			}
		}

		void Run(Dictionary<TEnum, Action> methods, TEnum s) {
			Action a;
			if (methods.TryGetValue(s, out a)) {
				a();
			}
		}
	}
}
