// Stand-in for Unity's UI module (UnityEngine.UI): graphics and controls as plain state holders,
// no layout, meshes or rendering; cross-fades jump straight to their target.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(CanvasRenderer))]
    public abstract class Graphic : UIBehaviour
    {
        private Color m_Color = Color.white;
        private CanvasRenderer m_CanvasRenderer;

        public virtual Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        public CanvasRenderer canvasRenderer
        {
            get
            {
                if (m_CanvasRenderer == null)
                {
                    m_CanvasRenderer = GetComponent<CanvasRenderer>();
                    if (m_CanvasRenderer == null)
                        m_CanvasRenderer = gameObject.AddComponent<CanvasRenderer>();
                }
                return m_CanvasRenderer;
            }
        }

        // The fade tints the canvas renderer, not color, as in Unity.
        public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            canvasRenderer.SetAlpha(alpha);
        }

        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha)
        {
            if (!useAlpha)
                targetColor.a = canvasRenderer.GetColor().a;
            canvasRenderer.SetColor(targetColor);
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        private string m_Text = string.Empty;

        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? string.Empty; }
        }

        public Font font { get; set; }

        public int fontSize { get; set; } = 14;

        /// <summary>
        /// Rich text is off by default in this stub. Unity's Text has it on by default.
        /// </summary>
        public bool supportRichText { get; set; }
    }

    public class Image : MaskableGraphic
    {
        private Sprite m_OverrideSprite;

        public Sprite sprite { get; set; }

        // Reads back whichever sprite is shown: the override when set, otherwise sprite.
        public Sprite overrideSprite
        {
            get { return m_OverrideSprite != null ? m_OverrideSprite : sprite; }
            set { m_OverrideSprite = value; }
        }

        public bool preserveAspect { get; set; }

        // Sizes the rect to the shown sprite's pixel size, scaled by its pixels per unit against
        // the canvas's default reference of 100.
        public virtual void SetNativeSize()
        {
            Sprite shown = overrideSprite;
            if (shown == null)
                return;
            float scale = shown.pixelsPerUnit > 0f ? shown.pixelsPerUnit / 100f : 1f;
            RectTransform rt = rectTransform;
            rt.anchorMax = rt.anchorMin;
            rt.sizeDelta = new Vector2(shown.rect.width / scale, shown.rect.height / scale);
        }
    }

    public class RawImage : MaskableGraphic
    {
    }

    public struct SpriteState
    {
        public Sprite highlightedSprite { get; set; }
        public Sprite pressedSprite { get; set; }
        public Sprite disabledSprite { get; set; }
    }

    public class Selectable : UIBehaviour
    {
        private bool m_Interactable = true;
        private Graphic m_TargetGraphic;

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        public SpriteState spriteState { get; set; }

        // Unset, it falls back to the Graphic on the same object, as the editor wires it.
        public Graphic targetGraphic
        {
            get
            {
                if (m_TargetGraphic == null)
                    m_TargetGraphic = GetComponent<Graphic>();
                return m_TargetGraphic;
            }
            set { m_TargetGraphic = value; }
        }

        public Image image
        {
            get { return targetGraphic as Image; }
            set { targetGraphic = value; }
        }

        // Interactable only if no CanvasGroup above it (itself included) turns interaction off;
        // a group that ignores parent groups ends the search.
        public virtual bool IsInteractable()
        {
            if (!m_Interactable)
                return false;
            for (Transform t = transform; t != null; t = t.parent)
            {
                CanvasGroup group = t.GetComponent<CanvasGroup>();
                if (group == null)
                    continue;
                if (!group.interactable)
                    return false;
                if (group.ignoreParentGroups)
                    break;
            }
            return true;
        }

        public virtual void Select()
        {
            EventSystem system = EventSystem.current;
            if (system != null)
                system.SetSelectedGameObject(gameObject);
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }

        private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
            set { m_OnClick = value; }
        }

        // A tap: runs the listeners unless the button is inactive or not interactable.
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // The event data is ignored here, so any pointer counts as a click. Unity's Button
            // only reacts to the left button.
            if (!IsActive() || !IsInteractable())
                return;
            m_OnClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool> { }

        private bool m_IsOn;

        public ToggleEvent onValueChanged = new ToggleEvent();

        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value)
                    return;
                m_IsOn = value;
                onValueChanged.Invoke(value);
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (!IsActive() || !IsInteractable())
                return;
            isOn = !isOn;
        }
    }

    public class InputField : Selectable
    {
        public delegate char OnValidateInput(string text, int charIndex, char addedChar);

        public class OnChangeEvent : UnityEvent<string> { }

        private string m_Text = string.Empty;
        private int m_CaretPosition;
        private OnChangeEvent m_OnValueChanged = new OnChangeEvent();

        public OnValidateInput onValidateInput;

        public OnChangeEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        // Setting a different text raises onValueChanged; onValidateInput only sees typed characters.
        public string text
        {
            get { return m_Text; }
            set
            {
                value = value ?? string.Empty;
                if (m_Text == value)
                    return;
                m_Text = value;
                m_CaretPosition = Mathf.Min(m_CaretPosition, m_Text.Length);
                m_OnValueChanged.Invoke(m_Text);
            }
        }

        public int caretPosition
        {
            get { return m_CaretPosition; }
            set { m_CaretPosition = Mathf.Clamp(value, 0, m_Text.Length); }
        }

        public bool isFocused { get; private set; }

        public void ActivateInputField()
        {
            if (IsActive() && IsInteractable())
                isFocused = true;
        }

        public override void Select()
        {
            base.Select();
            ActivateInputField();
        }

        // Stands in for typing on the keyboard (protected in Unity): the character goes through
        // onValidateInput, is dropped if that returns '\0', else is inserted at the caret.
        public virtual void Append(char input)
        {
            if (onValidateInput != null)
                input = onValidateInput(m_Text, m_CaretPosition, input);
            if (input == '\0')
                return;
            m_Text = m_Text.Insert(m_CaretPosition, input.ToString());
            m_CaretPosition++;
            m_OnValueChanged.Invoke(m_Text);
        }

        public void Append(string input)
        {
            foreach (char c in input)
                Append(c);
        }
    }

    public class ScrollRect : UIBehaviour
    {
        public enum MovementType
        {
            Unrestricted,
            Elastic,
            Clamped
        }

        public RectTransform content { get; set; }
        public bool horizontal { get; set; } = true;
        public bool vertical { get; set; } = true;
        public bool inertia { get; set; } = true;
        public MovementType movementType { get; set; } = MovementType.Elastic;
    }

    public class CanvasScaler : UIBehaviour
    {
        public float dynamicPixelsPerUnit { get; set; } = 1f;
    }
}
