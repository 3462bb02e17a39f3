// Stand-in for DevExpress.Utils (appearance objects, DefaultBoolean, text options, format info):
// plain value holders; the controls apply them through the matching Windows Forms properties.
using System;
using System.Drawing;

namespace DevExpress.Utils
{
    public enum DefaultBoolean { True, False, Default }

    public enum HorzAlignment { Default, Near, Center, Far }

    public enum VertAlignment { Default, Top, Center, Bottom }

    public enum WordWrap { Default, Wrap, NoWrap }

    public enum FormatType { None, Numeric, DateTime, Custom }

    public class TextOptions
    {
        private HorzAlignment _hAlignment;
        private VertAlignment _vAlignment;
        private WordWrap _wordWrap;
        internal event EventHandler Changed;

        public HorzAlignment HAlignment { get => _hAlignment; set { _hAlignment = value; Changed?.Invoke(this, EventArgs.Empty); } }
        public VertAlignment VAlignment { get => _vAlignment; set { _vAlignment = value; Changed?.Invoke(this, EventArgs.Empty); } }
        public WordWrap WordWrap { get => _wordWrap; set { _wordWrap = value; Changed?.Invoke(this, EventArgs.Empty); } }

        internal ContentAlignment ToContentAlignment()
        {
            int col = HAlignment == HorzAlignment.Center ? 1 : HAlignment == HorzAlignment.Far ? 2 : 0;
            int row = VAlignment == VertAlignment.Center ? 1 : VAlignment == VertAlignment.Bottom ? 2 : 0;
            return (ContentAlignment)(1 << (row * 4 + col));
        }
    }

    public class AppearanceOptions
    {
        private bool _useBackColor, _useFont, _useTextOptions, _useBorderColor, _useForeColor;
        internal event EventHandler Changed;

        public bool UseBackColor { get => _useBackColor; set { _useBackColor = value; Changed?.Invoke(this, EventArgs.Empty); } }
        public bool UseFont { get => _useFont; set { _useFont = value; Changed?.Invoke(this, EventArgs.Empty); } }
        public bool UseTextOptions { get => _useTextOptions; set { _useTextOptions = value; Changed?.Invoke(this, EventArgs.Empty); } }
        public bool UseBorderColor { get => _useBorderColor; set { _useBorderColor = value; Changed?.Invoke(this, EventArgs.Empty); } }
        public bool UseForeColor { get => _useForeColor; set { _useForeColor = value; Changed?.Invoke(this, EventArgs.Empty); } }
    }

    /// <summary>Colours, font and text options of a control or of a grid row/cell.</summary>
    public class AppearanceObject
    {
        private Color _backColor, _backColor2, _foreColor, _borderColor;
        private Font _font;

        public AppearanceObject()
        {
            Options.Changed += (s, e) => OnChanged();
            TextOptions.Changed += (s, e) => OnChanged();
        }

        /// <summary>Raised whenever a value is set, so the owning control can apply it.</summary>
        public event EventHandler Changed;

        public AppearanceOptions Options { get; } = new AppearanceOptions();
        public TextOptions TextOptions { get; } = new TextOptions();

        public Color BackColor { get => _backColor; set { _backColor = value; _options().UseBackColor = !value.IsEmpty; OnChanged(); } }
        public Color BackColor2 { get => _backColor2; set { _backColor2 = value; OnChanged(); } }
        public Color ForeColor { get => _foreColor; set { _foreColor = value; _options().UseForeColor = !value.IsEmpty; OnChanged(); } }
        public Color BorderColor { get => _borderColor; set { _borderColor = value; _options().UseBorderColor = !value.IsEmpty; OnChanged(); } }
        public Font Font { get => _font; set { _font = value; _options().UseFont = value != null; OnChanged(); } }

        private AppearanceOptions _options() => Options;

        protected void OnChanged() => Changed?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>Display format of a grid column.</summary>
    public class FormatInfo
    {
        public string FormatString { get; set; } = string.Empty;
        public FormatType FormatType { get; set; }

        internal string Format(object value)
        {
            if (value == null || FormatType == FormatType.None || string.IsNullOrEmpty(FormatString)) return value?.ToString();
            return FormatString.Contains("{0") ? string.Format(FormatString, value) : string.Format("{0:" + FormatString + "}", value);
        }
    }
}
