// Stands in for UnityEngine.UI: the controls' state and events the code reads and writes (no layout, no rendering).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Graphic : UIBehaviour
	{
		public Color color = Color.white;
		public bool raycastTarget = true;
		public Material material;
		public RectTransform rectTransform { get { return transform as RectTransform; } }
		/// <summary>
		/// Sets the alpha of color at once, ignoring duration and ignoreTimeScale; Unity fades the
		/// canvas renderer's alpha over time and leaves color unchanged.
		/// </summary>
		public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { color.a = alpha; }
		public void SetAllDirty() { }
	}
	public class MaskableGraphic : Graphic { public bool maskable = true; }


	public class Text : MaskableGraphic
	{
		[SerializeField] string m_Text = "";
		public Text() { color = new Color(0.19607843f, 0.19607843f, 0.19607843f, 1f); }
		public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
		public Font font;
		public int fontSize = 14;
		public FontStyle fontStyle;
		public TextAnchor alignment = TextAnchor.UpperLeft;
		public bool supportRichText = true, resizeTextForBestFit;
		public float lineSpacing = 1f;
		public HorizontalWrapMode horizontalOverflow;
		public VerticalWrapMode verticalOverflow;
		/// <summary>
		/// A rough estimate of half fontSize per character of the longest line; Unity measures the
		/// font's glyphs.
		/// </summary>
		public float preferredWidth
		{
			get
			{
				int longest = 0;
				foreach (var line in m_Text.Split('\n')) longest = Math.Max(longest, line.Length);
				return longest * fontSize * 0.5f;
			}
		}
		/// <summary>
		/// Assumes 1.2 times fontSize per line, scaled by lineSpacing; Unity measures the laid-out
		/// lines.
		/// </summary>
		public float preferredHeight { get { return m_Text.Split('\n').Length * fontSize * 1.2f * lineSpacing; } }
	}

	public class Image : MaskableGraphic
	{
		public enum Type { Simple, Sliced, Tiled, Filled }
		public enum FillMethod { Horizontal, Vertical, Radial90, Radial180, Radial360 }
		public Sprite sprite;
		public Sprite overrideSprite;
		public Type type;
		public FillMethod fillMethod;
		public float fillAmount = 1f;
		public bool preserveAspect, fillClockwise = true;
		public void SetNativeSize() { }
	}
	public class RawImage : MaskableGraphic
	{
		public Texture texture;
		public Rect uvRect = new Rect(0, 0, 1, 1);
	}

	public class Selectable : UIBehaviour
	{
		public bool interactable = true;
		public Graphic targetGraphic;
		public Image image { get { return targetGraphic as Image; } set { targetGraphic = value; } }
		/// <summary>
		/// Reads interactable only; Unity also returns false under a CanvasGroup that blocks
		/// interaction.
		/// </summary>
		public bool IsInteractable() { return interactable; }
		public void Select() { }
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}

	public class Toggle : Selectable
	{
		public class ToggleEvent : UnityEvent<bool> { }
		public ToggleEvent onValueChanged = new ToggleEvent();
		public ToggleGroup group;
		[SerializeField] bool m_IsOn = true;
		public bool isOn
		{
			get { return m_IsOn; }
			// The group is never consulted, so turning one toggle on leaves the others in its
			// group on; Unity's ToggleGroup switches them off.
			set { if (m_IsOn == value) return; m_IsOn = value; onValueChanged.Invoke(value); }
		}
	}
	public class ToggleGroup : UIBehaviour { public bool allowSwitchOff; }

	public class Slider : Selectable
	{
		public class SliderEvent : UnityEvent<float> { }
		public SliderEvent onValueChanged = new SliderEvent();
		public float minValue = 0f, maxValue = 1f;
		public bool wholeNumbers;
		[SerializeField] float m_Value;
		public float value
		{
			get { return m_Value; }
			set
			{
				var v = Mathf.Clamp(value, minValue, maxValue);
				if (wholeNumbers) v = Mathf.Round(v);
				if (m_Value == v) return;
				m_Value = v;
				onValueChanged.Invoke(v);
			}
		}
		public float normalizedValue { get { return Mathf.InverseLerp(minValue, maxValue, m_Value); } set { this.value = Mathf.Lerp(minValue, maxValue, value); } }
	}

	public class InputField : Selectable
	{
		public class OnChangeEvent : UnityEvent<string> { }
		public class SubmitEvent : UnityEvent<string> { }
		public OnChangeEvent onValueChanged = new OnChangeEvent();
		public SubmitEvent onEndEdit = new SubmitEvent();
		public int characterLimit;
		public Text textComponent;
		public Graphic placeholder;
		[SerializeField] string m_Text = "";
		public string text
		{
			get { return m_Text; }
			set
			{
				var v = value ?? "";
				if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
				if (m_Text == v) return;
				m_Text = v;
				onValueChanged.Invoke(v);
			}
		}
	}

	public class ScrollRect : UIBehaviour
	{
		public class ScrollRectEvent : UnityEvent<Vector2> { }
		public ScrollRectEvent onValueChanged = new ScrollRectEvent();
		public RectTransform content;
		public bool horizontal = true, vertical = true, inertia = true;
		public Vector2 velocity;
		[SerializeField] Vector2 m_Position = new Vector2(0f, 1f);
		public Vector2 normalizedPosition
		{
			get { return m_Position; }
			// Only stores the value and raises the event; Unity also moves content to match.
			set { if (m_Position == value) return; m_Position = value; onValueChanged.Invoke(value); }
		}
		public float horizontalNormalizedPosition { get { return m_Position.x; } set { normalizedPosition = new Vector2(value, m_Position.y); } }
		public float verticalNormalizedPosition { get { return m_Position.y; } set { normalizedPosition = new Vector2(m_Position.x, value); } }
		public void StopMovement() { velocity = Vector2.zero; }
	}

	public class Mask : UIBehaviour { public bool showMaskGraphic = true; }
	public class LayoutElement : UIBehaviour { public float minWidth = -1, minHeight = -1, preferredWidth = -1, preferredHeight = -1; public bool ignoreLayout; }
	public class GridLayoutGroup : UIBehaviour { public Vector2 cellSize = new Vector2(100, 100), spacing; public int constraintCount = 2; }
}

namespace UnityEngine
{
	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
	public enum HorizontalWrapMode { Wrap, Overflow }
	public enum VerticalWrapMode { Truncate, Overflow }
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
}
