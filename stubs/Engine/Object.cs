// Stands in for the Unity engine API: objects, components, game objects, transforms and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		string objName;
		internal bool destroyed;

		public virtual string name { get { return objName; } set { objName = value; } }

		public static bool operator ==(Object x, Object y) {
			bool xNull = (object)x == null || x.destroyed;
			bool yNull = (object)y == null || y.destroyed;
			if (xNull || yNull) return xNull && yNull;
			return ReferenceEquals(x, y);
		}
		public static bool operator !=(Object x, Object y) { return !(x == y); }
		public static implicit operator bool(Object exists) { return exists != null; }
		public override bool Equals(object other) { return (other == null || other is Object) && this == (other as Object); }
		public override int GetHashCode() { return base.GetHashCode(); }

		public static void Destroy(Object obj) { EngineHost.destroyQueue.Add(obj); }

		public static void DontDestroyOnLoad(Object target) {
			GameObject go = target as GameObject ?? ((Component)target).gameObject;
			go.keepOnLoad = true;
		}

		public static T Instantiate<T>(T original) where T : Object {
			// Only game objects and components can be cloned here, and anything else fails this
			// cast; Unity's Instantiate also copies other objects, such as ScriptableObjects.
			GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
			Dictionary<object, object> map = new Dictionary<object, object>();
			List<Object> made = new List<Object>();
			CloneTree(source, map, made);
			foreach (Object o in made) {
				foreach (FieldInfo f in EngineHost.Fields(o.GetType())) {
					object v = f.GetValue(o);
					object n = Remap(v, map);
					if (!ReferenceEquals(v, n)) f.SetValue(o, n);
				}
				if (o is MonoBehaviour b) {
					b.awoken = false;
					b.started = false;
					b.on = false;
				}
			}
			GameObject copy = (GameObject)map[source];
			copy.name = source.name + "(Clone)";
			copy.keepOnLoad = false;
			copy.tf.parentT = null;
			copy.tf.Attach(null);
			if (copy.activeInHierarchy) EngineHost.Activate(copy);
			return (T)map[original];
		}

		static void CloneTree(GameObject g, Dictionary<object, object> map, List<Object> made) {
			Object c = (Object)g.MemberwiseClone();
			map[g] = c;
			made.Add(c);
			foreach (Component comp in g.components) {
				Object cc = (Object)comp.MemberwiseClone();
				map[comp] = cc;
				made.Add(cc);
			}
			foreach (Transform t in g.tf.children) CloneTree(t.gameObject, map, made);
		}

		internal static object Remap(object v, Dictionary<object, object> map) {
			if (v is Object o) return map.TryGetValue(o, out object n) ? n : v;
			if (v is Events.UnityEventBase e) return e.Copy(map);
			if (v is Array a && typeof(Object).IsAssignableFrom(a.GetType().GetElementType())) {
				Array copy = (Array)a.Clone();
				for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
				return copy;
			}
			if (v is IList list && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>)
				&& typeof(Object).IsAssignableFrom(v.GetType().GetGenericArguments()[0])) {
				IList copy = (IList)Activator.CreateInstance(v.GetType());
				foreach (object item in list) copy.Add(Remap(item, map));
				return copy;
			}
			return v;
		}
	}

	public class Component : Object {
		internal GameObject go;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.tf; } }
		public override string name { get { return go.name; } set { go.name = value; } }

		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }
		public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }
	}

	public class Behaviour : Component {
		bool isEnabled = true;

		public bool enabled {
			get { return isEnabled; }
			set {
				isEnabled = value;
				if (this is MonoBehaviour b && b.awoken && go.activeInHierarchy) EngineHost.SetOn(b, value);
			}
		}
		public bool isActiveAndEnabled { get { return isEnabled && go.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken, started, on;

		public Coroutine StartCoroutine(IEnumerator routine) {
			if (!gameObject.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine();
			co.routine = routine;
			co.owner = this;
			EngineHost.coroutines.Add(co);
			EngineHost.Step(co);
			return co;
		}

		public void StopAllCoroutines() { EngineHost.StopCoroutines(this); }
	}

	public sealed class GameObject : Object {
		internal List<Component> components = new List<Component>();
		internal RectTransform tf;
		internal bool keepOnLoad;

		public string tag { get; set; } = "Untagged";
		public bool activeSelf { get; private set; } = true;
		public bool activeInHierarchy { get { return activeSelf && (tf.parentT == null || tf.parentT.go.activeInHierarchy); } }
		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return tf; } }

		public GameObject() : this("New Game Object") {
		}

		public GameObject(string name) {
			this.name = name;
			// Every game object gets a RectTransform in this stub, while in Unity a new
			// GameObject(name) gets a plain Transform.
			tf = new RectTransform();
			tf.go = this;
			components.Add(tf);
			tf.Attach(null);
		}

		public static GameObject Find(string name) {
			foreach (GameObject g in EngineHost.All()) {
				if (g.name == name && g.activeInHierarchy) return g;
			}
			return null;
		}

		public void SetActive(bool value) {
			if (activeSelf == value) return;
			bool was = activeInHierarchy;
			activeSelf = value;
			if (was == activeInHierarchy) return;
			if (value) EngineHost.Activate(this);
			else EngineHost.Deactivate(this);
		}

		/// <summary>
		/// RequireComponent is not honoured here: Unity's AddComponent also adds the components a
		/// type requires, but this stub adds only T.
		/// </summary>
		public T AddComponent<T>() where T : Component {
			T c = Activator.CreateInstance<T>();
			c.go = this;
			components.Add(c);
			if (c is MonoBehaviour b && activeInHierarchy) EngineHost.Wake(b);
			return c;
		}

		public T GetComponent<T>() {
			foreach (Component c in components) {
				if (c is T t) return t;
			}
			return default(T);
		}

		public T[] GetComponentsInChildren<T>() {
			List<T> found = new List<T>();
			CollectInChildren(found);
			return found.ToArray();
		}

		void CollectInChildren<T>(List<T> found) {
			if (!activeInHierarchy) return;
			foreach (Component c in components) {
				if (c is T t) found.Add(t);
			}
			foreach (Transform child in tf.children) child.go.CollectInChildren(found);
		}

		public T GetComponentInParent<T>() {
			for (Transform t = tf; t != null; t = t.parentT) {
				T c = t.go.GetComponent<T>();
				if (c != null) return c;
			}
			return default(T);
		}

		public void SendMessage(string methodName) {
			foreach (Component c in components.ToArray()) {
				if (c is MonoBehaviour b) EngineHost.Send(b, methodName);
			}
		}
	}

	public class Transform : Component {
		internal Transform parentT;
		internal List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get; set; }
		public Vector3 localScale { get; set; } = Vector3.one;
		/// <summary>
		/// World position here is the sum of the local positions up the parent chain, so local
		/// (1,0,0) under a parent at (2,3,0) gives (3,3,0); Unity also applies each parent's
		/// rotation and scale, which this stub ignores.
		/// </summary>
		public Vector3 position {
			get {
				if (parentT == null) return localPosition;
				Vector3 p = parentT.position;
				return new Vector3(p.x + localPosition.x, p.y + localPosition.y, p.z + localPosition.z);
			}
			set {
				Vector3 p = parentT == null ? Vector3.zero : parentT.position;
				localPosition = new Vector3(value.x - p.x, value.y - p.y, value.z - p.z);
			}
		}
		public Transform parent { get { return parentT; } set { SetParent(value); } }
		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index) { return children[index]; }

		public int GetSiblingIndex() { return parentT == null ? EngineHost.roots.IndexOf(go) : parentT.children.IndexOf(this); }

		public void SetParent(Transform p) {
			Vector3 world = position;
			bool was = go.activeInHierarchy;
			Attach(p);
			position = world;
			if (was == go.activeInHierarchy) return;
			if (was) EngineHost.Deactivate(go);
			else EngineHost.Activate(go);
		}

		internal void Attach(Transform p) {
			if (parentT != null) parentT.children.Remove(this);
			else EngineHost.roots.Remove(go);
			parentT = p;
			if (p != null) p.children.Add(this);
			else EngineHost.roots.Add(go);
		}
	}

	public sealed class RectTransform : Transform {
		public Vector2 sizeDelta { get; set; }
		public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 anchoredPosition {
			get { return localPosition; }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}
		/// <summary>
		/// Unity derives rect from the anchors and sizeDelta; this stub has no anchors and takes
		/// sizeDelta as the size, so 100 by 50 with the default pivot spans -50..50 and -25..25.
		/// </summary>
		public Rect rect { get { return new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y); } }
	}

	public class YieldInstruction {
	}

	public sealed class Coroutine : YieldInstruction {
		internal IEnumerator routine;
		internal MonoBehaviour owner;
		internal object wait;
		internal int frame;
		internal float until;
		internal bool done;
	}

	public sealed class WaitForSeconds : YieldInstruction {
		internal float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction {
	}

	public class UnityException : Exception {
		public UnityException(string message) : base(message) {
		}
	}

	public class TextAreaAttribute : Attribute {
	}

	public class HideInInspector : Attribute {
	}

	public class RangeAttribute : Attribute {
		public RangeAttribute(float min, float max) {
		}
	}

	public class TooltipAttribute : Attribute {
		public TooltipAttribute(string tooltip) {
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute {
		public RequireComponent(Type requiredComponent) {
		}
	}
}
