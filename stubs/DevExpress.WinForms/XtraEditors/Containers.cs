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
            Controls.Add(_label);
            _label.Click += (s, e) => OnClick(e);
            Appearance.Changed += (s, e) => ApplyAppearance();
            SetAutoSizeMode(LabelAutoSizeMode.Default);
        }

        public AppearanceObject Appearance { get; } = new AppearanceObject();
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

    /// <summary>Two panels with a movable splitter (a Windows Forms SplitContainer).</summary>
    public class SplitContainerControl : Control, ISupportInitialize
    {
        private readonly SplitContainer _split = new SplitContainer { Dock = DockStyle.Fill };
        private bool _horizontal = true;
        private int _splitterPosition = -1;

        public SplitContainerControl()
        {
            _split.Panel1.Controls.Add(Panel1);
            _split.Panel2.Controls.Add(Panel2);
            Controls.Add(_split);
            _split.SplitterMoved += (s, e) => _splitterPosition = _split.SplitterDistance;
        }

        public SplitGroupPanel Panel1 { get; } = new SplitGroupPanel { Dock = DockStyle.Fill };
        public SplitGroupPanel Panel2 { get; } = new SplitGroupPanel { Dock = DockStyle.Fill };

        /// <summary>True: the panels stand side by side; false: one above the other.</summary>
        public bool Horizontal
        {
            get => _horizontal;
            set
            {
                _horizontal = value;
                _split.Orientation = value ? Orientation.Vertical : Orientation.Horizontal;
                ApplySplitterPosition();
            }
        }

        public int SplitterPosition
        {
            get => _splitterPosition < 0 ? _split.SplitterDistance : _splitterPosition;
            set
            {
                _splitterPosition = value;
                ApplySplitterPosition();
            }
        }

        private void ApplySplitterPosition()
        {
            if (_splitterPosition < 0) return;
            int length = _horizontal ? _split.Width : _split.Height;
            int max = length - _split.Panel2MinSize - _split.SplitterWidth;
            if (max <= _split.Panel1MinSize) return;
            _split.SplitterDistance = Math.Max(_split.Panel1MinSize, Math.Min(max, _splitterPosition));
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            ApplySplitterPosition();
        }

        public void BeginInit() { }
        public void EndInit() => ApplySplitterPosition();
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
