/*
 * Grid control whose default view is MyGridView. It adds MyGridViewInfoRegistrator to the built-in
 * registrators so that the view name "MyGridView" can be resolved to that view.
 */
using DevExpress.XtraGrid.Views.Base;



namespace CommonsUI
{
    public class MyGridControl : DevExpress.XtraGrid.GridControl
    {
        protected override BaseView CreateDefaultView()
        {
            return CreateView("MyGridView");
        }

        protected override void RegisterAvailableViewsCore(DevExpress.XtraGrid.Registrator.InfoCollection collection)
        {
            base.RegisterAvailableViewsCore(collection);

            collection.Add(new MyGridViewInfoRegistrator());
        }
    }
}
