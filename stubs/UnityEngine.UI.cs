// Stand-in for Unity's UI package (UnityEngine.UI): the controls keep the values the scripts set;
// nothing is drawn.
using UnityEngine;

namespace UnityEngine.UI {
	public class Text : Behaviour {
		public string text { get; set; } = "";
		public Color color { get; set; } = Color.black;
	}

	public class Image : Behaviour {
		public Sprite sprite { get; set; }
	}

	public struct SpriteState {
		public Sprite pressedSprite { get; set; }
	}

	public class Button : Behaviour {
		public SpriteState spriteState { get; set; }
	}

	/// <summary>The value stays between minValue and maxValue.</summary>
	public class Slider : Behaviour {
		float current;
		public float minValue { get; set; }
		public float maxValue { get; set; } = 1;
		public float value { get { return current; } set { current = Mathf.Clamp(value, minValue, maxValue); } }
	}

	public class ScrollRect : Behaviour {
		public float verticalNormalizedPosition { get; set; }
	}

	public class LayoutElement : Behaviour {
		public float preferredWidth { get; set; }
		public float preferredHeight { get; set; }
	}
}
