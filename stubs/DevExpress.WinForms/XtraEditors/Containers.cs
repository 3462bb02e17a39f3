// Stand-in for the DevExpress.XtraEditors forms, labels, buttons, panels, split containers, message box and
// dialogs: each is the matching Windows Forms control, form or dialog with the settings the callers make.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Svg;
using DevExpress.XtraEditors.Controls;

namespace DevExpress.XtraEditors
{
    public enum LabelAutoSizeMode { Default, None, Horizontal, Vertical }

    public enum DropDownArrowStyle { Default, SplitButton, Show, Hide }

    public enum ImageAlignToText { None, LeftTop, LeftCenter, LeftBottom, RightTop, RightCenter, RightBottom, TopLeft, TopCenter, TopRight, BottomLeft, BottomCenter, BottomRight }

    public enum ImageLocation { Default, TopLeft, TopCenter, TopRight, MiddleLeft, MiddleCenter, MiddleRight, BottomLeft, BottomCenter, BottomRight }

    /// <summary>The image settings of a label or button.</summary>
    public class ImageOptions
    {
        public SvgImage SvgImage { get; set; }
        public Size SvgImageSize { get; set; }
        public ImageAlignToText ImageToTextAlignment { get; set; }
        public int ImageToTextIndent { get; set; }
        public ImageLocation Location { get; set; }
    }

    public class FormIconOptions
    {
        public SvgImage SvgImage { get; set; }
        public bool ShowIcon { get; set; } = true;
    }

    public class XtraForm : Form
    {
        public FormIconOptions IconOptions { get; } = new FormIconOptions();

        public AppearanceObject Appearance { get; } = new AppearanceObject();

        /// <summary>
        /// No skin is applied here: LookAndFeel is kept but never read, and IconOptions.SvgImage is
        /// never shown, unlike DevExpress, where the form takes its skin and SVG icon from these
        /// settings.
        /// </summary>
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();

        protected override void OnLoad(EventArgs e)
        {
            ShowIcon = IconOptions.ShowIcon;
            if (Appearance.Options.UseBackColor && !Appearance.BackColor.IsEmpty) BackColor = Appearance.BackColor;
            if (Appearance.Options.UseForeColor && !Appearance.ForeColor.IsEmpty) ForeColor = Appearance.ForeColor;
            if (Appearance.Options.UseFont && Appearance.Font != null) Font = Appearance.Font;
            base.OnLoad(e);
        }
    }

    public class XtraUserControl : UserControl
    {
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();
    }

    public static class XtraMessageBox
    {
        /// <summary>
        /// Shows the plain Windows message box, so skin settings have no effect here, unlike the
        /// skinned DevExpress message box.
        /// </summary>
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon) => MessageBox.Show(text, caption ?? string.Empty, buttons, icon);
        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon) => MessageBox.Show(owner, text, caption ?? string.Empty, buttons, icon);
    }

    /// <summary>A label whose look comes from an AppearanceObject.</summary>
    public class LabelControl : BaseControl
    {
        private readonly Label _label = new Label { Dock = DockStyle.Fill, AutoEllipsis = true };
        private LabelAutoSizeMode _autoSizeMode;

        public LabelControl()
        {
            // A label may be tinted with a half-transparent colour.
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            Controls.Add(_label);
            _label.Click += (s, e) => OnClick(e);
            Appearance.Changed += (s, e) => ApplyAppearance();
            SetAutoSizeMode(LabelAutoSizeMode.Default);
        }

        public AppearanceObject Appearance { get; } = new AppearanceObject();
        /// <summary>
        /// ImageOptions is stored but never drawn, so the label shows text only, unlike DevExpress,
        /// which displays the image beside or around the text.
        /// </summary>
        public ImageOptions ImageOptions { get; } = new ImageOptions();

        public BorderStyles BorderStyle
        {
            get => _label.BorderStyle == System.Windows.Forms.BorderStyle.None ? BorderStyles.NoBorder : BorderStyles.Simple;
            set => _label.BorderStyle = value == BorderStyles.NoBorder || value == BorderStyles.Default ? System.Windows.Forms.BorderStyle.None : System.Windows.Forms.BorderStyle.FixedSingle;
        }

        public LabelAutoSizeMode AutoSizeMode
        {
            get => _autoSizeMode;
            set => SetAutoSizeMode(value);
        }

        public override string Text
        {
            get => _label.Text;
            set { _label.Text = value; base.Text = value; FitSize(); }
        }

        private void SetAutoSizeMode(LabelAutoSizeMode value)
        {
            _autoSizeMode = value;
            FitSize();
        }

        private void FitSize()
        {
            // Vertical mode leaves the size unchanged here, unlike DevExpress, where it wraps the
            // text and grows the label's height to fit.
            if (_autoSizeMode != LabelAutoSizeMode.Default && _autoSizeMode != LabelAutoSizeMode.Horizontal) return;
            var size = TextRenderer.MeasureText(_label.Text ?? string.Empty, _label.Font);
            Size = new Size(size.Width + Padding.Horizontal + 2, Math.Max(size.Height, 13) + Padding.Vertical);
        }

        private void ApplyAppearance()
        {
            if (Appearance.Options.UseBackColor && !Appearance.BackColor.IsEmpty) BackColor = _label.BackColor = Appearance.BackColor;
            if (Appearance.Options.UseForeColor && !Appearance.ForeColor.IsEmpty) _label.ForeColor = Appearance.ForeColor;
            if (Appearance.Options.UseFont && Appearance.Font != null) _label.Font = Appearance.Font;
            if (Appearance.Options.UseTextOptions) _label.TextAlign = Appearance.TextOptions.ToContentAlignment();
            FitSize();
        }
    }

    public class SimpleButton : Button
    {
        private static readonly System.Windows.Forms.ToolTip SharedToolTip = new System.Windows.Forms.ToolTip();
        private string _toolTip;

        /// <summary>
        /// ImageOptions on a button is stored but never drawn, unlike DevExpress, which shows the
        /// image on the button.
        /// </summary>
        public ImageOptions ImageOptions { get; } = new ImageOptions();
        public AppearanceObject Appearance { get; } = new AppearanceObject();

        public string ToolTip
        {
            get => _toolTip;
            set { _toolTip = value; SharedToolTip.SetToolTip(this, value); }
        }
    }

    /// <summary>A button that opens its DropDownControl (a PopupMenu) below itself when clicked.</summary>
    public class DropDownButton : SimpleButton
    {
        public object DropDownControl { get; set; }
        /// <summary>
        /// DropDownArrowStyle is stored but ignored, so no arrow or split part is drawn, unlike
        /// DevExpress.
        /// </summary>
        public DropDownArrowStyle DropDownArrowStyle { get; set; }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            if (DropDownControl is XtraBars.PopupMenu menu) menu.ShowPopup(this, new Point(0, Height));
        }
    }

    public class PanelControl : Panel, ISupportInitialize, IPanelControlOwner
    {
        private BorderStyles _borderStyle;

        public PanelControl()
        {
            Appearance.Changed += (s, e) => ApplyAppearance();
        }

        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();

        public new BorderStyles BorderStyle
        {
            get => _borderStyle;
            set
            {
                _borderStyle = value;
                base.BorderStyle = value == BorderStyles.NoBorder ? System.Windows.Forms.BorderStyle.None : System.Windows.Forms.BorderStyle.FixedSingle;
            }
        }

        private void ApplyAppearance()
        {
            if (Appearance.Options.UseBackColor && !Appearance.BackColor.IsEmpty) BackColor = Appearance.BackColor;
            if (Appearance.Options.UseFont && Appearance.Font != null) Font = Appearance.Font;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (Appearance.Options.UseBorderColor && _borderStyle != BorderStyles.NoBorder)
                ControlPaint.DrawBorder(e.Graphics, ClientRectangle, Appearance.BorderColor, ButtonBorderStyle.Solid);
        }

        public void BeginInit() { }
        public void EndInit() { }
    }

    public class GroupControl : GroupBox, ISupportInitialize, IPanelControlOwner
    {
        /// <summary>
        /// AppearanceCaption is never applied, so the caption keeps the GroupBox font and colour,
        /// unlike DevExpress.
        /// </summary>
        public AppearanceObject AppearanceCaption { get; } = new AppearanceObject();

        public void BeginInit() { }
        public void EndInit() { }
    }

    /// <summary>One side of a SplitContainerControl.</summary>
    public class SplitGroupPanel : Panel, ISupportInitialize
    {

        public void BeginInit() { }
        public void EndInit() { }
    }

    /// <summary>
    /// Two panels with a bar between them that the mouse moves. The panels are sized at once whenever the
    /// size or the splitter position changes, so that controls anchored in them keep their designed margins.
    /// </summary>
    public class SplitContainerControl : Control, ISupportInitialize
    {
        private const int BarWidth = 5;
        private readonly Control _bar = new Control();
        private bool _scaling;
        private bool _horizontal = true;
        private int _splitterPosition = 100;
        private int _dragStart = -1;

        public SplitContainerControl()
        {
            Controls.Add(Panel1);
            Controls.Add(_bar);
            Controls.Add(Panel2);
            _bar.MouseDown += (s, e) => _dragStart = _splitterPosition - (_horizontal ? e.X : e.Y);
            _bar.MouseMove += (s, e) => { if (_dragStart != int.MinValue && e.Button == MouseButtons.Left) SplitterPosition = _dragStart + (_horizontal ? e.X : e.Y); };
            _bar.MouseUp += (s, e) => _dragStart = int.MinValue;
            _dragStart = int.MinValue;
            ApplyLayout();
        }

        public SplitGroupPanel Panel1 { get; } = new SplitGroupPanel();
        public SplitGroupPanel Panel2 { get; } = new SplitGroupPanel();

        /// <summary>True: the panels stand side by side; false: one above the other.</summary>
        public bool Horizontal
        {
            get => _horizontal;
            set
            {
                _horizontal = value;
                ApplyLayout();
            }
        }

        public int SplitterPosition
        {
            get => _splitterPosition;
            set
            {
                _splitterPosition = Math.Max(0, value);
                ApplyLayout();
            }
        }

        /// <summary>Scales the splitter position with the control; the panels scale themselves with their children.</summary>
        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
            _scaling = true;
            try
            {
                base.ScaleControl(factor, specified);
                _splitterPosition = (int)Math.Round(_splitterPosition * (_horizontal ? factor.Width : factor.Height));
            }
            finally
            {
                _scaling = false;
            }
        }

        private void ApplyLayout()
        {
            if (_scaling) return;
            var size = ClientSize;
            int length = _horizontal ? size.Width : size.Height;
            int first = Math.Min(_splitterPosition, Math.Max(0, length - BarWidth));
            int second = Math.Max(0, length - first - BarWidth);
            if (_horizontal)
            {
                Panel1.SetBounds(0, 0, first, size.Height);
                _bar.SetBounds(first, 0, BarWidth, size.Height);
                Panel2.SetBounds(first + BarWidth, 0, second, size.Height);
                _bar.Cursor = Cursors.VSplit;
            }
            else
            {
                Panel1.SetBounds(0, 0, size.Width, first);
                _bar.SetBounds(0, first, size.Width, BarWidth);
                Panel2.SetBounds(0, first + BarWidth, size.Width, second);
                _bar.Cursor = Cursors.HSplit;
            }
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            ApplyLayout();
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            ApplyLayout();
            base.OnLayout(e);
        }

        public void BeginInit() { }
        public void EndInit() => ApplyLayout();
    }

    public class XtraSaveFileDialog : Component
    {
        public string Filter { get; set; }
        public int FilterIndex { get; set; } = 1;
        public string FileName { get; set; } = string.Empty;
        public bool ShowHelp { get; set; }
        public bool OverwritePrompt { get; set; } = true;
        public bool RestoreDirectory { get; set; }

        public DialogResult ShowDialog() => ShowDialog(null);

        public DialogResult ShowDialog(IWin32Window owner)
        {
            using (var dialog = new SaveFileDialog
            {
                Filter = Filter, FilterIndex = FilterIndex, FileName = FileName, ShowHelp = ShowHelp, OverwritePrompt = OverwritePrompt, RestoreDirectory = RestoreDirectory
            })
            {
                var result = owner == null ? dialog.ShowDialog() : dialog.ShowDialog(owner);
                FileName = dialog.FileName;
                FilterIndex = dialog.FilterIndex;
                return result;
            }
        }
    }

    public class XtraFolderBrowserDialog : Component
    {
        public string Description { get; set; }
        public Environment.SpecialFolder RootFolder { get; set; } = Environment.SpecialFolder.Desktop;
        public string SelectedPath { get; set; } = string.Empty;

        public DialogResult ShowDialog() => ShowDialog(null);

        public DialogResult ShowDialog(IWin32Window owner)
        {
            using (var dialog = new FolderBrowserDialog { Description = Description, RootFolder = RootFolder, SelectedPath = SelectedPath })
            {
                var result = owner == null ? dialog.ShowDialog() : dialog.ShowDialog(owner);
                SelectedPath = dialog.SelectedPath;
                return result;
            }
        }
    }
}
