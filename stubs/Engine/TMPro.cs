// Stands in for the TextMesh Pro API: texts that hold their text, colour and style, and the input field.
using UnityEngine.UI;

namespace TMPro {
	public enum FontStyles { Normal = 0, Bold = 1 }

	public abstract class TMP_Text : Graphic {
		public virtual string text { get; set; } = "";
		public FontStyles fontStyle { get; set; }
		public float fontSize { get; set; } = 36f;
		public float fontSizeMin { get; set; }
		public float fontSizeMax { get; set; }
		public bool enableAutoSizing { get; set; }

		public virtual void ForceMeshUpdate() {
		}
	}

	public class TextMeshProUGUI : TMP_Text {
	}

	public class TMP_InputField : Selectable {
		public string text { get; set; } = "";
	}
}
