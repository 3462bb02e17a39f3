/*
 * Shows or hides a grid's embedded navigator buttons for adding, removing and editing, depending
 * on the focused row. Each focus change casts the focused row to TW and runs Decorate. Decorate
 * asks the three stored predicates about that row and its handle, then toggles the matching
 * buttons. ForceDisableAll sets a flag that overrides all three predicates. The configuration
 * methods return the decorator so calls can be chained. The constructor turns off filtering and
 * sorting until AllowFilter or AllowSort turns them back on.
 */
using System;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;

namespace CommonsUI.Decorators
{
    public class GridViewAllowNavigationDecorator<TW> : IDecorator<TW>
    {
        private readonly GridView _view;
        private bool _disableAll;
        /// <summary>
        /// The default predicates answer false, so until they are replaced every button stays
        /// visible after each focus change.
        /// </summary>
        private Func<TW, int, bool> _disableAddFunction = UIHelper.AlwaysFalse<TW>();
        private Func<TW, int, bool> _disableRemoveFunction = UIHelper.AlwaysFalse<TW>();
        private Func<TW, int, bool> _disableEditFunction = UIHelper.AlwaysFalse<TW>();
        /// <summary>
        /// This position is restored whenever adding is enabled again. A value set later only
        /// reaches the view on the next DisableAdd(false).
        /// </summary>
        private NewItemRowPosition _newItemRowPosition = NewItemRowPosition.Bottom;

        public GridViewAllowNavigationDecorator(GridView view, bool disableAdd = false, bool disableRemove = false, bool disableEdit = false)
        {
            _view = view;
            // These bool arguments bind to the private DisableAdd(bool) overloads, which change
            // the view at once, not to the public predicate setters.
            if (disableAdd)
                DisableAdd(true);
            if (disableRemove)
                DisableRemove(true);
            if (disableEdit)
                DisableEdit(true);

            _view.OptionsCustomization.AllowFilter = false;
            _view.OptionsCustomization.AllowSort = false;

            _view.FocusedRowChanged += OnFocusedRowChange;
        }

        public GridViewAllowNavigationDecorator<TW> DisableRemove(Func<TW, int, bool> disableRemoveFunction)
        {
            _disableRemoveFunction = disableRemoveFunction;
            return this;
        }

        public GridViewAllowNavigationDecorator<TW> DisableAdd(Func<TW, int, bool> disableAddFunction)
        {
            _disableAddFunction = disableAddFunction;
            return this;
        }

        public GridViewAllowNavigationDecorator<TW> DisableEdit(Func<TW, int, bool> disableEditFunction)
        {
            _disableEditFunction = disableEditFunction;
            return this;
        }

        public GridViewAllowNavigationDecorator<TW> AllowFilter()
        {
            _view.OptionsCustomization.AllowFilter = true;
            return this;
        }

        public GridViewAllowNavigationDecorator<TW> AllowSort()
        {
            _view.OptionsCustomization.AllowSort = true;
            return this;
        }

        /// <summary>
        /// The flag is applied to the buttons right away. Passing false shows all buttons again
        /// without asking the predicates, until the next focus change calls Decorate.
        /// </summary>
        public void ForceDisableAll(bool disableAll)
        {
            _disableAll = disableAll;
            DisableAdd(_disableAll);
            DisableRemove(_disableAll);
            DisableEdit(_disableAll);
        }

        public GridViewAllowNavigationDecorator<TW> NewItemRwoPosition(NewItemRowPosition pos)
        {
            _newItemRowPosition = pos;
            return this;
        }

        public void Decorate(TW source)
        {
            if (source == null)
               return;

            // An invalid focused handle leaves the buttons as they were.
            int rowHandle = _view.FocusedRowHandle;
            if (!_view.IsValidRowHandle(rowHandle))
                return;
         
            // With _disableAll set, the || short-circuits and the predicates are not called at
            // all.
            DisableAdd(_disableAll || _disableAddFunction(source, rowHandle));
            DisableRemove(_disableAll || _disableRemoveFunction(source, rowHandle));
            DisableEdit(_disableAll || _disableEditFunction(source, rowHandle));
        }

        private void OnFocusedRowChange(object sender, FocusedRowChangedEventArgs e)
        {
            var activeRow = (TW)_view.GetFocusedRow();
            Decorate(activeRow);
        }

        private void DisableEdit(bool disableEdit)
        {
            _view.GridControl.EmbeddedNavigator.Buttons.Edit.Visible = !disableEdit;
            _view.GridControl.EmbeddedNavigator.Buttons.CancelEdit.Visible = !disableEdit;
            _view.GridControl.EmbeddedNavigator.Buttons.EndEdit.Visible = !disableEdit;
        }

        private void DisableAdd(bool disableAdd)
        {
            _view.GridControl.EmbeddedNavigator.Buttons.Append.Visible = !disableAdd;
            // Hiding Append alone would still leave the new-item row for adding, so that row is
            // also removed with NewItemRowPosition.None.
            _view.OptionsView.NewItemRowPosition = disableAdd
                ? NewItemRowPosition.None
                : _newItemRowPosition;
        }

        private void DisableRemove(bool disableRemove)
        {
            _view.GridControl.EmbeddedNavigator.Buttons.Remove.Visible = !disableRemove;
        }
    }
}
