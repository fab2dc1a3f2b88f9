// Stand-in for Unity's UnityEngine.UI.Text: keeps the string and its settings.
namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        [SerializeField]
        private string _text = string.Empty;

        public int fontSize;

        public FontStyle fontStyle;

        public TextAnchor alignment;

        public HorizontalWrapMode horizontalOverflow;

        public string text
        {
            get
            {
                return _text;
            }
            set
            {
                _text = value ?? string.Empty;
            }
        }
    }
}
