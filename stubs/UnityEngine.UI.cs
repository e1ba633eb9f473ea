// Stand-in for the engine's UI components: they hold what the scripts set; nothing is drawn.
namespace UnityEngine.UI
{
	public class Text : Component
	{
		public string text;
	}

	public class Image : Component
	{
		public Sprite sprite;
		public Color color = new Color(1f, 1f, 1f, 1f);
	}

	public class RawImage : Component
	{
		public Texture texture;
	}

	/// <summary>The host taps a button only while it is interactable.</summary>
	public class Button : Component
	{
		public bool interactable = true;
	}

	public class ScrollRect : Component
	{
		public RectTransform content;
	}
}
