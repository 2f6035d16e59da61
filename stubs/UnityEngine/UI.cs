// Stand-in for Unity's UI (UnityEngine.UI Text, Image, Scrollbar, and RectTransform): each holds what
// the scripts set and read back; nothing is drawn.
namespace UnityEngine
{
	public class RectTransform : Component
	{
		public Vector2 sizeDelta;
	}
}

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text = "";
		public Color color = Color.white;
	}

	public class Image : Behaviour
	{
		public Color color = Color.white;
		public Sprite sprite;
	}

	public class Scrollbar : Behaviour
	{
		public float value;
	}
}
