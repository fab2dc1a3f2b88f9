// Stand-in for Unity's UnityEngine.UI.InputField: the typed text, its limit and its events (no keyboard).
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        [Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }

        public Text textComponent;

        public int characterLimit;

        [SerializeField]
        private string _text = string.Empty;

        [NonSerialized]
        private UnityEvent<string> _onValueChanged;

        [NonSerialized]
        private UnityEvent<string> _onEndEdit;

        public OnChangeEvent onValueChanged => (OnChangeEvent)(_onValueChanged ?? (_onValueChanged = new OnChangeEvent()));

        public SubmitEvent onEndEdit => (SubmitEvent)(_onEndEdit ?? (_onEndEdit = new SubmitEvent()));

        public int caretPosition { get; set; }

        public string text
        {
            get
            {
                return _text;
            }
            set
            {
                string newText = value ?? string.Empty;
                if (characterLimit > 0 && newText.Length > characterLimit)
                {
                    newText = newText.Substring(0, characterLimit);
                }
                if (_text == newText)
                {
                    return;
                }
                _text = newText;
                if (textComponent != null)
                {
                    textComponent.text = _text;
                }
                onValueChanged.Invoke(_text);
            }
        }

        public void MoveTextEnd(bool shift) => caretPosition = _text.Length;
    }
}
