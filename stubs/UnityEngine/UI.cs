// A plain stand-in for the Unity engine's UI: graphics hold state only.
using UnityEngine;

namespace UnityEngine.UI {

	public class Graphic : MonoBehaviour {
		public Color color { get; set; } = Color.white;
		public RectTransform rectTransform { get { return transform as RectTransform; } }

		public void SetAllDirty() { }
	}

	public class Image : Graphic {
		public Sprite sprite { get; set; }
		public float fillAmount { get; set; } = 1;
	}

	public class Text : Graphic {
		public string text { get; set; } = string.Empty;
	}
}

namespace UnityEngine.EventSystems {

	public class EventSystem : MonoBehaviour { }
}
