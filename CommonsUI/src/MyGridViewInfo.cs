/*
 * Adjusts the grid layout. Rows may be two pixels shorter than the default minimum, and the row
 * indicator is made wide enough for the row numbers that MyGridView draws.
 */
using System;
using System.Drawing;
using DevExpress.Utils.Drawing;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace CommonsUI
{
	public class MyGridViewInfo : GridViewInfo
	{
		public MyGridViewInfo(GridView gridView) : base(gridView)
		{
		}

		protected override int CalcRowAutoHeight(Graphics graphics, GridColumnsInfo columns, int rowHandle,
			int min, bool useCache, int level)
		{
			// The caller's min argument is ignored, and the reduced MinRowHeight is always passed
			// in its place.
			return base.CalcRowAutoHeight(graphics, columns, rowHandle, MinRowHeight, useCache, level);
		}

		public override int MinRowHeight => base.MinRowHeight - 2;

		protected override int CalcMinIndicatorWidth()
		{
			int result = DevExpress.XtraGrid.Views.Grid.Drawing.GridPainter.Indicator.ImageSize.Width;
			var g = GInfo.AddGraphics(null);
			try
			{
				IndicatorObjectInfoArgs info = new IndicatorObjectInfoArgs(Painter.ElementsPainter.GetIndicatorImages(DevExpress.XtraGrid.Views.Grid.Drawing.GridPainter.Indicator));
				info.Graphics = g;
				info.SetAppearance(PaintAppearance.HeaderPanel);
				info.Bounds = new Rectangle(0, 0, result, 16);
				result = Painter.ElementsPainter.Indicator.CalcObjectMinBounds(info).Width;
				// The width is at least the measured width of the sample text in the header font,
				// which leaves room for multi-digit row numbers even when the indicator image
				// alone is narrower.
				result = Math.Max(result, info.Graphics.MeasureString("MMMMl", info.Appearance.Font).ToSize().Width);
			}
			finally
			{
				GInfo.ReleaseGraphics();
			}

			return result;
		}
	}
}
