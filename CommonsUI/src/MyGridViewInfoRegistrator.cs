/*
 * Registers the view name "MyGridView" with factories for MyGridView, its MyGridViewInfo and
 * MyGridHandler. The name must match the one MyGridControl asks for and the one
 * MyGridView.ViewName returns.
 */
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Registrator;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Base.Handler;
using DevExpress.XtraGrid.Views.Base.ViewInfo;

namespace CommonsUI
{
	public class MyGridViewInfoRegistrator : GridInfoRegistrator
	{
		public override string ViewName => "MyGridView";

		public override BaseView CreateView(GridControl grid)
		{
			return new MyGridView(grid);
		}

		public override BaseViewInfo CreateViewInfo(BaseView view)
		{
			return new MyGridViewInfo(view as MyGridView);
		}

		public override BaseViewHandler CreateHandler(BaseView view)
		{
			return new MyGridHandler(view as MyGridView);
		}
	}
}
