// Stand-in for DevExpress.XtraEditors.ViewInfo / .Drawing / DevExpress.Utils.Drawing: the view info and
// painter through which a text editor draws the strip under its text box.
using System.Drawing;
using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.Utils.Drawing
{
    public class GraphicsPaint
    {
        public void FillRectangle(Graphics graphics, Brush brush, Rectangle bounds) => graphics.FillRectangle(brush, bounds);
    }

    /// <summary>A panel or group whose border and caption a group painter draws.</summary>
    public interface IPanelControlOwner { }

    public class ObjectInfoArgs
    {
        public Graphics Graphics { get; set; }
        public Rectangle Bounds { get; set; }
    }

    public class GroupObjectInfoArgs : ObjectInfoArgs
    {
        public bool Expanded { get; set; } = true;
        public string Caption { get; set; }
    }
}

namespace DevExpress.XtraEditors.ViewInfo
{
    public class BaseEditViewInfo
    {
        public BaseEditViewInfo(RepositoryItem item) { Item = item; }

        public RepositoryItem Item { get; }
        public Rectangle ClientRect { get; set; }
        public object EditValue { get; set; }
    }

    public class TextEditViewInfo : BaseEditViewInfo
    {
        public TextEditViewInfo(RepositoryItem item) : base(item) { }

        /// <summary>The area of the text box inside the editor's content area.</summary>
        protected virtual Rectangle CalcMaskBoxRect(Rectangle content, ref Rectangle contentImageBounds) => content;

        internal Rectangle MaskBoxRect(Rectangle content)
        {
            var image = Rectangle.Empty;
            return CalcMaskBoxRect(content, ref image);
        }
    }
}

namespace DevExpress.XtraEditors.Drawing
{
    using DevExpress.Utils.Drawing;
    using DevExpress.XtraEditors.ViewInfo;

    public class ControlGraphicsInfoArgs
    {
        public ControlGraphicsInfoArgs(BaseEditViewInfo viewInfo, Graphics graphics)
        {
            ViewInfo = viewInfo;
            Graphics = graphics;
        }

        public BaseEditViewInfo ViewInfo { get; }
        public Graphics Graphics { get; }
        public GraphicsPaint Paint { get; } = new GraphicsPaint();
    }

    public class TextEditPainter
    {
        public void Draw(ControlGraphicsInfoArgs info) => DrawTextBoxArea(info);

        /// <summary>Draws the area around the text box; the text itself is drawn by the Windows Forms text box.</summary>
        protected virtual void DrawTextBoxArea(ControlGraphicsInfoArgs info) { }
    }
}
