using System;
using System.Collections.Generic;

using Commons.API.Stepper;

namespace CommonsUI.Stepper
{
    /// <summary>
    /// Keeps exactly one menu of the wizard selected. A click on an enabled menu asks
    /// MenuSelectionChanging first (which may cancel) and then reports MenuSelectionChanged; a click
    /// on the lock mark reports MenuUnlocked.
    /// </summary>
    public class StepperMenuRadioController<T> where T : IStepperData
    {
        private readonly List<StepperMenu> _menus = new List<StepperMenu>();
        private StepperMenu _selected;

        public event EventHandler<MenuSelectionEvent> MenuSelectionChanged;
        public event EventHandler<SelectionChangingEventArg> MenuSelectionChanging;
        public event EventHandler<MenuUnlockEventArg> MenuUnlocked;

        public void AddMenus(List<StepperMenu> menus)
        {
            foreach (var menu in menus)
            {
                if (_menus.Contains(menu)) continue;
                _menus.Add(menu);
                menu.MenuClick += (s, e) => MenuClicked(menu);
                menu.LockClick += (s, e) => MenuUnlocked?.Invoke(this, new MenuUnlockEventArg(menu, true));
            }
        }

        /// <summary>
        /// Marks the menu as the selected one without raising any event.
        /// </summary>
        public void Select(StepperMenu menu)
        {
            _selected = menu;
            _menus.ForEach(m => m.MenuSelected = ReferenceEquals(m, menu));
        }

        /// <summary>
        /// Marks the selected menu as valid or invalid.
        /// </summary>
        public void SetMenuAsValid(bool valid)
        {
            if (_selected != null) _selected.Valid = valid;
        }

        private void MenuClicked(StepperMenu menu)
        {
            if (ReferenceEquals(menu, _selected)) return;
            var changing = new SelectionChangingEventArg(menu);
            MenuSelectionChanging?.Invoke(this, changing);
            if (changing.Cancel) return;
            MenuSelectionChanged?.Invoke(this, new MenuSelectionEvent(menu));
        }
    }
}
