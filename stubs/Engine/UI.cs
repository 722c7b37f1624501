// Stands in for the Unity engine API: textures, canvases, UnityEvents, the event system and the UI components.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine {
	public class Texture : Object {
	}

	public sealed class Texture2D : Texture {
		int width, height;
		Color[] pixels;
		bool readable;

		public Texture2D(int width, int height) : this(width, height, new Color[width * height]) {
		}

		public Texture2D(int width, int height, Color[] pixels, bool readable = true) {
			this.width = width;
			this.height = height;
			this.pixels = pixels;
			this.readable = readable;
		}

		public Color GetPixel(int x, int y) {
			if (!readable) throw new UnityException("Texture '" + name + "' is not readable, the texture memory can not be accessed from scripts.");
			// Out-of-range coordinates always clamp to the edge here, so x = -3 reads column 0;
			// Unity clamps or repeats them according to the texture's wrap mode.
			return pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)];
		}
	}

	public sealed class Sprite : Object {
		public Rect textureRect { get; set; }
		public Vector4 border { get; set; }
		public Texture2D texture { get; set; }
	}

	public sealed class SpriteRenderer : Component {
		public Color color { get; set; } = Color.white;
	}

	public sealed class Canvas : Behaviour {
		public bool overrideSorting { get; set; }
		public int sortingOrder { get; set; }
	}

	public sealed class CanvasGroup : Behaviour {
		public float alpha { get; set; } = 1f;
	}

	public interface ICanvasRaycastFilter {
		bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
	}
}

namespace UnityEngine.Events {
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public abstract class UnityEventBase {
		internal List<Delegate> calls = new List<Delegate>();

		public void RemoveAllListeners() { calls.Clear(); }

		/// <summary>
		/// Unity's Instantiate copies only serialized listeners, but this stub also copies those
		/// added with AddListener, pointing each one whose target was cloned at the clone.
		/// </summary>
		internal UnityEventBase Copy(Dictionary<object, object> map) {
			UnityEventBase e = (UnityEventBase)MemberwiseClone();
			e.calls = new List<Delegate>();
			foreach (Delegate d in calls) {
				e.calls.Add(d.Target is Object t && map.TryGetValue(t, out object n) ? Delegate.CreateDelegate(d.GetType(), n, d.Method) : d);
			}
			return e;
		}

		internal void Call(params object[] args) {
			foreach (Delegate d in calls.ToArray()) {
				try {
					d.DynamicInvoke(args);
				} catch (System.Reflection.TargetInvocationException e) {
					Debug.LogException(e.InnerException);
				}
			}
		}
	}

	public class UnityEvent : UnityEventBase {
		public void AddListener(UnityAction call) { calls.Add(call); }
		public void RemoveListener(UnityAction call) { calls.RemoveAll(c => c.Equals(call)); }
		public void Invoke() { Call(); }
	}

	public class UnityEvent<T0> : UnityEventBase {
		public void AddListener(UnityAction<T0> call) { calls.Add(call); }
		public void RemoveListener(UnityAction<T0> call) { calls.RemoveAll(c => c.Equals(call)); }
		public void Invoke(T0 arg0) { Call(arg0); }
	}
}

namespace UnityEngine.EventSystems {
	public abstract class UIBehaviour : MonoBehaviour {
		public virtual bool IsActive() { return isActiveAndEnabled; }
	}

	public class EventSystem : UIBehaviour {
		internal static GameObject selected;

		public static EventSystem current { get; set; }
		public GameObject currentSelectedGameObject { get { return selected; } }

		/// <summary>
		/// Selection is one static field shared by every EventSystem, and none of the select or
		/// deselect events that Unity sends are sent here.
		/// </summary>
		public void SetSelectedGameObject(GameObject selected) { EventSystem.selected = selected; }

		void OnEnable() { current = this; }
	}
}

namespace UnityEngine.UI {
	public struct ColorBlock {
		public Color normalColor { get; set; }
		public Color disabledColor { get; set; }
	}

	public struct Navigation {
		public Selectable selectOnUp { get; set; }
		public Selectable selectOnDown { get; set; }
		public Selectable selectOnLeft { get; set; }
		public Selectable selectOnRight { get; set; }
	}

	public class Selectable : UIBehaviour {
		public enum Transition { None, ColorTint }

		public bool interactable { get; set; } = true;
		public Navigation navigation { get; set; }
		public Transition transition { get; set; } = Transition.ColorTint;
		public ColorBlock colors { get; set; } = new ColorBlock { normalColor = Color.white, disabledColor = new Color(0.78f, 0.78f, 0.78f, 0.5f) };
		Image targetImage;

		public Image image { get { return targetImage != null ? targetImage : GetComponent<Image>(); } set { targetImage = value; } }

		public virtual void Select() { EventSystem.selected = gameObject; }
	}

	public class Button : Selectable {
		public class ButtonClickedEvent : UnityEvent {
		}

		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
	}

	public class Toggle : Selectable {
		public class ToggleEvent : UnityEvent<bool> {
		}

		bool state;

		public ToggleEvent onValueChanged = new ToggleEvent();
		public bool isOn {
			get { return state; }
			set {
				if (state == value) return;
				state = value;
				onValueChanged.Invoke(value);
			}
		}
	}

	public class Slider : Selectable {
		public class SliderEvent : UnityEvent<float> {
		}

		float current;

		public SliderEvent onValueChanged { get; set; } = new SliderEvent();
		/// <summary>
		/// Unlike Unity, there is no clamp to minValue and maxValue, so any float is stored.
		/// </summary>
		public float value {
			get { return current; }
			set {
				if (current == value) return;
				current = value;
				onValueChanged.Invoke(value);
			}
		}

		public void SetValueWithoutNotify(float input) { current = input; }
	}

	public class Scrollbar : Selectable {
		public class ScrollEvent : UnityEvent<float> {
		}

		float current;

		public ScrollEvent onValueChanged { get; set; } = new ScrollEvent();
		public float value {
			get { return current; }
			set {
				value = Mathf.Clamp(value, 0f, 1f);
				if (current == value) return;
				current = value;
				onValueChanged.Invoke(value);
			}
		}
	}

	public class ScrollRect : UIBehaviour {
		public float verticalNormalizedPosition { get; set; }
	}

	public class Mask : UIBehaviour {
		public RectTransform rectTransform { get { return (RectTransform)transform; } }
	}

	public abstract class Graphic : UIBehaviour {
		public virtual Color color { get; set; } = Color.white;

		/// <summary>
		/// Sets color at once and ignores duration and ignoreTimeScale; Unity tweens the
		/// CanvasRenderer's color and leaves the color property unchanged.
		/// </summary>
		public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha) {
			color = useAlpha ? targetColor : new Color(targetColor.r, targetColor.g, targetColor.b, color.a);
		}
	}

	public class Image : Graphic {
		public enum Type { Simple, Sliced }

		public Sprite sprite { get; set; }
		public Type type { get; set; }
		public float fillAmount { get; set; } = 1f;
	}

	public class Text : Graphic {
		public virtual string text { get; set; } = "";
	}

	public class Outline : UIBehaviour {
		public Color effectColor { get; set; } = new Color(0f, 0f, 0f, 0.5f);
		public Vector2 effectDistance { get; set; } = new Vector2(1f, -1f);
	}

	public class GraphicRaycaster : MonoBehaviour {
	}
}
