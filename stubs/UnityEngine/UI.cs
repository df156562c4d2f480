// Stand-in for UnityEngine.UI (Unity UI): Graphic, Image, RawImage, Text, InputField (text, limit,
// validation, caret, focus), Scrollbar, ScrollRect and CanvasScaler hold their values; nothing is drawn.
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
    }

    public class Text : MaskableGraphic
    {
        private string _text = string.Empty;

        public string text
        {
            get { return _text; }
            set { _text = value ?? string.Empty; }
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public abstract class Selectable : UIBehaviour
    {
    }

    public class InputField : Selectable
    {
        public enum ContentType
        {
            Standard,
            Autocorrected,
            IntegerNumber,
            DecimalNumber,
            Alphanumeric,
            Name,
            EmailAddress,
            Password,
            Pin,
            Custom
        }

        public enum InputType
        {
            Standard,
            AutoCorrect,
            Password
        }

        public enum CharacterValidation
        {
            None,
            Integer,
            Decimal,
            Alphanumeric,
            Name,
            EmailAddress
        }

        public enum LineType
        {
            SingleLine,
            MultiLineSubmit,
            MultiLineNewline
        }

        private string _text = string.Empty;
        private int _caret;
        private int _characterLimit;

        public string text
        {
            get { return _text; }
            set
            {
                var filtered = new string((value ?? string.Empty).Where(Accepts).ToArray());
                if (lineType == LineType.SingleLine)
                {
                    filtered = filtered.Replace("\n", string.Empty).Replace("\r", string.Empty);
                }
                _text = characterLimit > 0 && filtered.Length > characterLimit ? filtered.Substring(0, characterLimit) : filtered;
                caretPosition = _caret;
            }
        }

        public int characterLimit
        {
            get { return _characterLimit; }
            set
            {
                _characterLimit = System.Math.Max(0, value);
                text = _text;
            }
        }

        public CharacterValidation characterValidation { get; set; }

        public ContentType contentType { get; set; }

        public InputType inputType { get; set; }

        public TouchScreenKeyboardType keyboardType { get; set; }

        public LineType lineType { get; set; }

        public int caretPosition
        {
            get { return _caret; }
            set
            {
                _caret = Mathf.Clamp(value, 0, _text.Length);
                selectionAnchorPosition = _caret;
                selectionFocusPosition = _caret;
            }
        }

        public int selectionAnchorPosition { get; set; }

        public int selectionFocusPosition { get; set; }

        public bool isFocused { get; private set; }

        public void ActivateInputField()
        {
            isFocused = true;
            caretPosition = _text.Length;
            if (EventSystem.current != null)
            {
                EventSystem.current.SetSelectedGameObject(gameObject);
            }
        }

        public void DeactivateInputField()
        {
            isFocused = false;
        }

        private bool Accepts(char c)
        {
            switch (characterValidation)
            {
                case CharacterValidation.Integer:
                    return char.IsDigit(c) || c == '-';
                case CharacterValidation.Decimal:
                    return char.IsDigit(c) || c == '-' || c == '.';
                case CharacterValidation.Alphanumeric:
                    return char.IsLetterOrDigit(c) && c < 128;
                case CharacterValidation.Name:
                    return char.IsLetter(c) || c == ' ' || c == '\'';
                case CharacterValidation.EmailAddress:
                    return c > ' ' && c < 127;
                default:
                    return true;
            }
        }
    }

    public class Scrollbar : Selectable
    {
        private float _value;

        public float value
        {
            get { return _value; }
            set { _value = Mathf.Clamp01(value); }
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour
    {
        private float _verticalPosition = 1f;

        public Scrollbar verticalScrollbar { get; set; }

        public float verticalNormalizedPosition
        {
            get { return _verticalPosition; }
            set
            {
                _verticalPosition = Mathf.Clamp01(value);
                if (verticalScrollbar != null)
                {
                    verticalScrollbar.value = _verticalPosition;
                }
            }
        }
    }

    [RequireComponent(typeof(Canvas))]
    public class CanvasScaler : UIBehaviour
    {
        public Vector2 referenceResolution { get; set; } = new Vector2(800f, 600f);
    }
}

namespace UnityEngine
{
    public enum TouchScreenKeyboardType
    {
        Default,
        ASCIICapable,
        NumbersAndPunctuation,
        URL,
        NumberPad,
        PhonePad,
        NamePhonePad,
        EmailAddress
    }
}
