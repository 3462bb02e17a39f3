// Stand-in for DevExpress.Skins: a skin whose colours are the Windows Forms system colours, and the group
// painter base that draws a group's caption, border and button with ControlPaint.
using System.Drawing;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Utils.Drawing;

namespace DevExpress.Skins
{
    public static class CommonColors
    {
        public const string DisabledControl = "DisabledControl";
        public const string Highlight = "Highlight";
    }

    public class SkinColors
    {
        /// <summary>The colour of a named element; an unknown name gives Color.Empty.</summary>
        public Color this[string name]
        {
            get
            {
                switch (name)
                {
                    case CommonColors.DisabledControl: return SystemColors.Control;
                    case CommonColors.Highlight: return SystemColors.Highlight;
                    default: return Color.Empty;
                }
            }
        }
    }

    public class Skin
    {
        public SkinColors Colors { get; } = new SkinColors();

        /// <summary>System colours stay as they are; this skin does not tint colours.</summary>
        public Color TranslateColor(Color color) => color;
    }

    public static class CommonSkins
    {
        private static readonly Skin DefaultSkin = new Skin();

        public static Skin GetSkin(UserLookAndFeel lookAndFeel) => DefaultSkin;
    }

    public interface ISkinProvider { }

    public class SkinGroupObjectPainter
    {
        public SkinGroupObjectPainter(IPanelControlOwner owner, ISkinProvider provider)
        {
            Owner = owner;
            Provider = provider;
        }

        public IPanelControlOwner Owner { get; }
        public ISkinProvider Provider { get; }

        public void Draw(GroupObjectInfoArgs info)
        {
            DrawBorder(info);
            DrawCaption(info);
        }

        protected virtual void DrawCaption(GroupObjectInfoArgs info)
        {
            if (info.Graphics != null && !string.IsNullOrEmpty(info.Caption))
                TextRenderer.DrawText(info.Graphics, info.Caption, System.Windows.Forms.Control.DefaultFont, info.Bounds.Location, SystemColors.ControlText);
        }

        protected virtual void DrawBorder(GroupObjectInfoArgs info)
        {
            if (info.Graphics != null) ControlPaint.DrawBorder(info.Graphics, info.Bounds, SystemColors.ControlDark, ButtonBorderStyle.Solid);
        }

        protected virtual void DrawButton(GroupObjectInfoArgs info)
        {
            if (info.Graphics == null) return;
            var bounds = new Rectangle(info.Bounds.Right - 16, info.Bounds.Top + 2, 12, 12);
            ControlPaint.DrawScrollButton(info.Graphics, bounds, info.Expanded ? ScrollButton.Up : ScrollButton.Down, ButtonState.Flat);
        }
    }
}
