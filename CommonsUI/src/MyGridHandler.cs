/*
 * Grid key handler that first runs the default key processing. It then deletes the focused row on
 * a plain Delete key, but only when the embedded navigator's Remove button is visible and the view
 * is in normal, non-editing state.
 */
using System;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.Handler;

namespace CommonsUI
{
	public class MyGridHandler : GridHandler
	{
		public MyGridHandler(GridView gridView) : base(gridView)
		{
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			try
			{
				base.OnKeyDown(e);
				if (View.GridControl.EmbeddedNavigator.Buttons.Remove.Visible &&
				    (e.KeyData == Keys.Delete) && (View.State == GridState.Normal))
				{
					View.DeleteRow(View.FocusedRowHandle);
				}
			}
			catch (Exception)
			{
				// ignored
			}
		}
	}
}
