using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace CommonsUI
{
	public class MyGridView : GridView
	{
		public MyGridView() : this(null)
		{
		}

		public MyGridView(GridControl grid) : base(grid)
		{
			CustomDrawRowIndicator += MyGridView_CustomDrawRowIndicator;
		}

		/// <summary>
		/// Shows 1-based row numbers in the indicator, so handle 0 shows "1". Negative handles (group
		/// rows, special rows and the invalid handle int.MinValue) keep their default text.
		/// </summary>
		private void MyGridView_CustomDrawRowIndicator(object sender, RowIndicatorCustomDrawEventArgs e)
		{
			if (e.RowHandle >= 0)
			{
				e.Info.DisplayText = (e.RowHandle + 1).ToString();
			}
		}

		protected override string ViewName => "MyGridView";
	}
}
