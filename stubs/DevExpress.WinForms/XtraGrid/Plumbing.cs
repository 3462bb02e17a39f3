// Stand-in for the DevExpress.XtraGrid view registration, view info, handler, painter and localizer parts
// that a custom grid view overrides: the view info gives the row indicator's width and the handler gets the
// grid's key presses.
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Base.Handler;
using DevExpress.XtraGrid.Views.Base.ViewInfo;
using DevExpress.XtraGrid.Views.Grid;

namespace DevExpress.Utils.Drawing
{
    public class IndicatorObjectInfoArgs : ObjectInfoArgs
    {
        public IndicatorObjectInfoArgs(object images) { Images = images; }

        public object Images { get; }
        public AppearanceObject Appearance { get; private set; } = new AppearanceObject();

        public void SetAppearance(AppearanceObject appearance) => Appearance = appearance;
    }

    public class IndicatorObjectPainter
    {
        /// <summary>The smallest bounds that hold the indicator image.</summary>
        public Rectangle CalcObjectMinBounds(ObjectInfoArgs info) => new Rectangle(info.Bounds.Location, new Size(Math.Max(info.Bounds.Width, 12), info.Bounds.Height));
    }

    public class GraphicsInfo
    {
        private Graphics _graphics;
        private Bitmap _bitmap;

        public Graphics AddGraphics(Graphics graphics)
        {
            if (graphics != null) return _graphics = graphics;
            _bitmap = new Bitmap(1, 1);
            return _graphics = Graphics.FromImage(_bitmap);
        }

        public void ReleaseGraphics()
        {
            if (_bitmap != null)
            {
                _graphics.Dispose();
                _bitmap.Dispose();
                _bitmap = null;
            }
            _graphics = null;
        }
    }
}

namespace DevExpress.XtraGrid.Views.Grid.Drawing
{
    public class ImageCollection
    {
        public Size ImageSize { get; set; } = new Size(11, 11);
    }

    public class GridElementsPainter
    {
        public IndicatorObjectPainter Indicator { get; } = new IndicatorObjectPainter();
        public object GetIndicatorImages(ImageCollection images) => images;
    }

    public class GridPainter
    {
        public static ImageCollection Indicator { get; } = new ImageCollection();
        public GridElementsPainter ElementsPainter { get; } = new GridElementsPainter();
    }
}

namespace DevExpress.XtraGrid.Views.Grid.ViewInfo
{
    using DevExpress.XtraGrid.Views.Grid.Drawing;

    public class GridColumnsInfo { }

    public class GridViewAppearances
    {
        public AppearanceObject HeaderPanel { get; } = new AppearanceObject { Font = Control.DefaultFont };
        public AppearanceObject Row { get; } = new AppearanceObject();
    }

    public class GridViewInfo : BaseViewInfo
    {
        public GridViewInfo(GridView view) : base(view) { }

        public new GridView View => (GridView)base.View;
        public GraphicsInfo GInfo { get; } = new GraphicsInfo();
        public GridPainter Painter { get; } = new GridPainter();
        public GridViewAppearances PaintAppearance { get; } = new GridViewAppearances();

        public virtual int MinRowHeight => Math.Max(16, Control.DefaultFont.Height + 4);

        /// <summary>
        /// This stub returns the minimum height unchanged, whereas DevExpress measures the row's
        /// cell contents to find its auto height.
        /// </summary>
        protected virtual int CalcRowAutoHeight(Graphics graphics, GridColumnsInfo columns, int rowHandle, int min, bool useCache, int level) => min;

        protected virtual int CalcMinIndicatorWidth() => GridPainter.Indicator.ImageSize.Width + 4;

        internal int IndicatorWidth() => CalcMinIndicatorWidth();
    }
}

namespace DevExpress.XtraGrid.Views.Grid.Handler
{
    public class GridHandler : BaseViewHandler
    {
        public GridHandler(GridView view) : base(view) { }
        public GridView View => (GridView)BaseView;
    }
}

namespace DevExpress.XtraGrid.Registrator
{
    using DevExpress.XtraGrid.Views.Grid.Handler;
    using DevExpress.XtraGrid.Views.Grid.ViewInfo;

    public abstract class BaseInfoRegistrator
    {
        public abstract string ViewName { get; }
        public abstract BaseView CreateView(GridControl grid);
        public abstract BaseViewInfo CreateViewInfo(BaseView view);
        public abstract BaseViewHandler CreateHandler(BaseView view);
    }

    public class GridInfoRegistrator : BaseInfoRegistrator
    {
        public override string ViewName => "GridView";
        public override BaseView CreateView(GridControl grid) => new GridView(grid);
        public override BaseViewInfo CreateViewInfo(BaseView view) => new GridViewInfo((GridView)view);
        public override BaseViewHandler CreateHandler(BaseView view) => new GridHandler((GridView)view);
    }

    public class InfoCollection : Collection<BaseInfoRegistrator>
    {
        public BaseInfoRegistrator this[string viewName]
        {
            get
            {
                for (int i = Count - 1; i >= 0; i--)
                    if (this[i].ViewName == viewName) return this[i];
                return null;
            }
        }
    }
}

namespace DevExpress.XtraGrid.Localization
{
    public enum GridStringId { ColumnViewExceptionMessage, ColumnViewExceptionCaption }

    /// <summary>The texts the grid shows; Active can be replaced by a subclass.</summary>
    public class GridLocalizer
    {
        public static GridLocalizer Active { get; set; } = new GridLocalizer();

        public virtual string GetLocalizedString(GridStringId id)
        {
            switch (id)
            {
                case GridStringId.ColumnViewExceptionMessage: return "Do you want to correct the value?";
                default: return "Error";
            }
        }
    }
}

namespace DevExpress.Utils.Localization
{
    /// <summary>Namespace of the localizer base types.</summary>
    internal static class LocalizationNamespace { }
}
