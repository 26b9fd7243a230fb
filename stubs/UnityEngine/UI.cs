// Stand-in for Unity's UI (UnityEngine.UI), events and pointer interfaces, written for the console
// host: the components hold what the scripts set; the host prints Texts and Images with `show`.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public interface ICanvasRaycastFilter
	{
		bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
	}
	public class Canvas : Behaviour { }
}

// SelectPlayManager names the namespace and uses none of it.
namespace UnityEngine.Events { }

namespace UnityEngine.EventSystems
{
	public class BaseEventData { }
	public class PointerEventData : BaseEventData
	{
		public Vector2 position;
	}
	public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
}

namespace UnityEngine.UI
{
	public class Graphic : Behaviour
	{
		public Color color = Color.white;
	}
	public class MaskableGraphic : Graphic { }

	public class Image : MaskableGraphic
	{
		public enum Type { Simple, Sliced, Tiled, Filled }
		public Sprite sprite;
		public Type type = Type.Simple;
	}

	public class Text : MaskableGraphic
	{
		public string text = "";
		public int fontSize = 14;
	}

	public struct SpriteState
	{
		public Sprite pressedSprite;
	}

	public class Selectable : Behaviour
	{
		public SpriteState spriteState;
		public Image image { get { return GetComponent<Image>(); } }
	}

	public class Button : Selectable { }
}
