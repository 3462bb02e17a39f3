/*
 * Base for grid context-menu decorators. The constructor hooks the view's PopupMenuShowing event
 * and forwards each occurrence to the subclass's ShowMenu, and Dispose unhooks it. The constructor
 * also installs a grid localizer. It replaces the column-view error message with a project
 * resource and leaves every other string to the default localizer.
 */
using System;
using CommonsUI.Properties;
using DevExpress.Utils.Localization;
using DevExpress.XtraGrid.Localization;
using DevExpress.XtraGrid.Views.Grid;

namespace CommonsUI.Decorators
{
    public abstract class GridViewContexMenuDecoratorBase<T> : IDecorator<T>, IDisposable
    {
        protected readonly GridView _view;
        protected readonly bool _enabled;

        protected GridViewContexMenuDecoratorBase(GridView view, bool enabled = true)
        {
            _view = view;
            _enabled = enabled;

            // GridLocalizer.Active is static, so this affects every grid in the process, and each
            // new decorator installs a fresh instance.
            GridLocalizer.Active = new CustomLocalizer();

            _view.PopupMenuShowing += gridView_PopupMenuShowing;
        }

        protected abstract void ShowMenu(PopupMenuShowingEventArgs e);

        private void gridView_PopupMenuShowing(object sender, PopupMenuShowingEventArgs e)
        {
            ShowMenu(e);
        }

        public void Dispose()
        {
            _view.PopupMenuShowing -= gridView_PopupMenuShowing;
        }

        private class CustomLocalizer : GridLocalizer
        {
            public override string GetLocalizedString(GridStringId id)
            {
                switch (id)
                {
                    case GridStringId.ColumnViewExceptionMessage:
                        return Resources.CustomLocalizer_GetLocalizedString_Wollen_Sie_den_Wert_korrigieren_;
                    default:
                        return base.GetLocalizedString(id);
                }
            }
        }

        public abstract void Decorate(T item);
    }
}
