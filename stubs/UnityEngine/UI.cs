// Stands in for Unity UI (UnityEngine.UI) and its event system (UnityEngine.EventSystems): plain data, no drawing.
using UnityEngine.EventSystems;

namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour { }
	public class EventSystem : UIBehaviour { public static EventSystem current { get; set; } }

	public class BaseEventData { public BaseEventData(EventSystem eventSystem) { } }
	public class PointerEventData : BaseEventData { public PointerEventData(EventSystem eventSystem) : base(eventSystem) { } }

	public interface IEventSystemHandler { }
	public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
}

namespace UnityEngine.UI
{
	public class Graphic : UIBehaviour { public Color color = Color.white; }
	public class MaskableGraphic : Graphic { }

	public class Text : MaskableGraphic
	{
		public string text = "";
		public Font font;
	}

	public class Image : MaskableGraphic
	{
		public Sprite sprite;
		Sprite overridden;
		float fill = 1f;
		public Sprite overrideSprite { get => overridden is not null ? overridden : sprite; set => overridden = value; }
		public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
	}

	public class RawImage : MaskableGraphic { public Texture texture; }

	public class Slider : UIBehaviour
	{
		public float minValue, maxValue = 1f;
		float current;
		/// <summary>
		/// Setting the value only clamps it. Unity's Slider also raises onValueChanged, which this
		/// stub lacks.
		/// </summary>
		public float value { get => current; set => current = Mathf.Clamp(value, minValue, maxValue); }
	}

	public class ScrollRect : UIBehaviour { public RectTransform content; }
}
