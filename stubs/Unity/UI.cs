// Stand-in for the Unity engine: the UI graphics and button (nothing is drawn).
namespace UnityEngine.UI
{
	/// <summary>Its object's transform is a RectTransform.</summary>
	[RequireComponent(typeof(RectTransform))]
	public abstract class Graphic : MonoBehaviour
	{
		public Color color { get; set; } = Color.white;
		public bool raycastTarget { set { } }

		public RectTransform rectTransform
		{
			get { return (RectTransform)transform; }
		}

		/// <summary>Does nothing: there is no renderer to fade.</summary>
		public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
		{
		}
	}

	public class Text : Graphic
	{
		public string text { get; set; } = "";
		public int fontSize { get; set; } = 14;
		public int resizeTextMaxSize { get; set; } = 40;
	}

	public class Image : Graphic
	{
		public Sprite sprite { get; set; }
	}

	public class RawImage : Graphic
	{
		public Texture texture { get; set; }
	}

	public class Button : MonoBehaviour
	{
		public bool interactable { get; set; } = true;
	}
}
