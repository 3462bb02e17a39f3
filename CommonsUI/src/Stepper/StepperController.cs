/*
 * Runs a multi-page wizard inside a DevExpress form. It keeps an ordered list of pages, puts the
 * current page's control into the content panel, lists every page's menu in the navigation panel
 * and sets up the back and forward buttons. Navigation comes from the two buttons or from menu
 * selection events raised by the menu controller. Each path validates and saves the page, or asks
 * the user when the page is dirty, before it calls BeforePageLeave and LoadPage. Pages and
 * callbacks are registered through chained calls before LoadWizard, and pressing forward on the
 * last page runs the completed action.
 */
using Commons.API.Stepper;
using DevExpress.XtraEditors;
using NLog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using WaitCursor = CommonsUI.WaitCursor;

namespace CommonsUI.Stepper
{

    public class StepperController<T> : IDisposable where T : IStepperData
    {

        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        private readonly List<IStepperItem<T>> _items = new List<IStepperItem<T>>();
        private readonly SimpleButton _buttonBackwards;
        private readonly SimpleButton _buttonForward;
        /// <summary>
        /// Owns the radio-style selection among the page menus and raises the changing, changed and
        /// unlock events handled below.
        /// </summary>
        private readonly StepperMenuRadioController<T> _menuController = new StepperMenuRadioController<T>();
        private readonly Panel _content;
        private readonly Panel _panelNav;
        /// <summary>
        /// Both callbacks are optional and are invoked with a null check, so leaving them unset is
        /// allowed.
        /// </summary>
        private Action _completedAction;
        private Action<string> _notificationAction;
        

        /// <summary>
        /// Attaches the button and menu handlers at once, so the buttons act as soon as LoadWizard
        /// has shown a page.
        /// </summary>
        public StepperController(XtraForm parent,  T model,SimpleButton buttonBackwards, SimpleButton buttonForward, Panel content,
            Panel panelNav)
        {
            Parent = parent;
            Model = model;
            _panelNav = panelNav;
            _content = content;
            _buttonForward = buttonForward;
            _buttonBackwards = buttonBackwards;
            _buttonForward.Click += ButtonForwardClick;
            _buttonBackwards.Click += ButtonBackwardsClick;
            _menuController.MenuSelectionChanged += MenuSelectionChanged;
            _menuController.MenuSelectionChanging += MenuSelectionChanging;
            _menuController.MenuUnlocked += MenuUnlock;
        }

        /// <summary>
        /// Stays null until the first LoadPage, which is why the button handlers return early on
        /// null.
        /// </summary>
        private IStepperItem<T> Current { get; set; }

        public T Model { get; set; }

        public StepperController<T> NotificationAction(Action<string> notificationAction)
        {
            _notificationAction = notificationAction;
            return this;
        }

        /// <summary>
        /// Gives the page a back reference so it can reach Parent and NotifyPersistDataChanged;
        /// page order here is navigation order.
        /// </summary>
        public StepperController<T> AddPage(IStepperItem<T> page)
        {
            Logger.Debug($"Added Page {page.Title}");
            page.Controller = this;
            _items.Add(page);
            return this;
        }

        public StepperController<T> CompletedAction(Action action)
        {
            _completedAction = action;
            return this;
        }
        /// <summary>
        /// Must run after all AddPage calls, because menus are built from the pages present at this
        /// moment; layout is suspended so the panel is rebuilt in one pass.
        /// </summary>
        public StepperController<T> LoadWizard(LoadStrategy strategy)
        {
            Logger.Debug("Loading wizard");
            List<StepperMenu> menus = _items.Select(x => x.Menu).ToList();
            _menuController.AddMenus(menus);
            _panelNav.SuspendLayout();
            _panelNav.Controls.Clear();
            _panelNav.Controls.AddRange(menus.ToArray());
            _panelNav.ResumeLayout();
            _panelNav.Update();
            GoToPage(strategy);
            // Runs after the start page is chosen so every page sees the loaded state.
            NotifyPersistDataChanged();
            return this;
        }

        /// <summary>
        /// Detaches the button click handlers attached in the constructor.
        /// </summary>
        public void Dispose()
        {
            _buttonForward.Click -= ButtonForwardClick;
            _buttonBackwards.Click -= ButtonBackwardsClick;
        }

        public XtraForm Parent { get; }
        /// <summary>
        /// Hands every page the full page list, so each can recompute itself from the others'
        /// stored state.
        /// </summary>
        public void NotifyPersistDataChanged()
        {
            _items.ForEach(x=>x.PersistentDataChanged(_items));   
        }

        /// <summary>
        /// Only the side effect of Stored() is wanted: in StepperItem it refreshes each menu's
        /// stored marker. The return values are ignored.
        /// </summary>
        private void BeforePageLeave()
        {
            _items.ForEach(x => x.Stored());
        }
        
        private void GoToPage(LoadStrategy strategy)
        {
            if (strategy == LoadStrategy.LAST_STORED_PAGE)
            {
                LoadLastValidPage();
            }
            else
            {
                // First() throws InvalidOperationException when no page was added.
                LoadPage(_items.First());
            }
        }

        /// <summary>
        /// Walks pages in order, loading each, and opens every stored one until it reaches the
        /// first unstored page. Example: A and B stored, C not, gives A, then B as current, then
        /// stop. If the very first page is unstored, it falls back to the first page. If all are
        /// stored, it ends on the last.
        /// </summary>
        private void LoadLastValidPage()
        {
            foreach (IStepperItem<T> item in _items)
            {
                _notificationAction?.Invoke($"Lade Seite {item.Title}..");
                item.Load();
                if (item.Stored())
                {
                    LoadPage(item);
                }
                else
                {
                    if (Current == null)
                    {
                        LoadPage(_items.First());
                    }

                    break;
                }
            }
        }

        /// <summary>
        /// The order matters: Current must be set before NextItem and UpdateNavUI read it, and the
        /// control is placed before Load fills it.
        /// </summary>
        private void LoadPage(IStepperItem<T> item)
        {
            Logger.Debug($"Loading Page {item.Title}");
            using (new WaitCursor())
            {
                if (item == null) return;
                Current = item;
                Current.Selected = true;
                // Enabling marks the page as reached in its menu; MenuUnlock later filters on this
                // flag.
                Current.Enabled = true;
                _menuController.Select(Current.Menu);
                UpdatePageContent(Current);
                IStepperItem<T> next = NextItem();
                Current.Load();
                // Opens the controls for editing only when the page is not locked.
                Current.Unlock(!Current.Locked);
                UpdateNavUI(Current, next);
            }
        }

        /// <summary>
        /// The panel is hidden while its child is swapped so the intermediate empty state is not
        /// painted.
        /// </summary>
        private void UpdatePageContent(IStepperItem<T> item)
        {
            Logger.Debug($"Updateing Page Content {item.Title}");
            using (new WaitCursor())
            {
                _content.Visible = false;
                _content.Controls.Clear();
                _content.Controls.Add(item.Content);
                item.Content.Dock = DockStyle.Fill;
                item.Content.Visible = true;
                _content.Refresh();
                _content.Visible = true;
            }
        }

        /// <summary>
        /// Example: three pages with current at index 2 gives 3, which is not below Count, so null.
        /// If Current is not in the list, IndexOf gives -1 and the first page is returned.
        /// </summary>
        private IStepperItem<T> NextItem()
        {
            Logger.Debug("Getting Next Item");
            int current = _items.IndexOf(Current) + 1;
            if (_items.Count <= current)
            {
                return null;
            }

            return _items[current];
        }

        /// <summary>
        /// Returns null on the first page, because index 0 minus one is negative.
        /// </summary>
        private IStepperItem<T> PreviousItem()
        {
            Logger.Debug("Getting Previous Item");
            int current = _items.IndexOf(Current) - 1;
            if (current < 0)
            {
                return null;
            }

            return _items[current];
        }

        /// <summary>
        /// Compares by reference, not by equality.
        /// </summary>
        private bool IsFirstItem()
        {
            return ReferenceEquals(_items.First(), Current);
        }

        private bool IsLastItem()
        {
            return ReferenceEquals(_items.Last(), Current);
        }

        /// <summary>
        /// With a single page it is both first and last; the first branch wins, so the button shows
        /// Continue, not Finish.
        /// </summary>
        private void UpdateNavUI(IStepperItem<T> current, IStepperItem<T> next)
        {
            Logger.Debug("UpdateNavUI");
            
            
            _buttonBackwards.Visible = !IsFirstItem();
        
            if (IsFirstItem())
            {
                _buttonForward.Image = Properties.Resources.Forward_32x32;
                _buttonForward.Text = Properties.Resources.StepperController_UpdateNavUI_Continue;
                _buttonBackwards.Enabled = false;
                _buttonForward.Enabled = true;
            }
            else if (IsLastItem())
            {
                _buttonForward.Enabled = true;
                _buttonBackwards.Enabled = true;
                _buttonForward.Text = Properties.Resources.StepperController_UpdateNavUI_Finish;
                _buttonForward.Image = Properties.Resources.Close_32x32;
            }
            else
            {
                _buttonForward.Image = Properties.Resources.Forward_32x32;
                _buttonBackwards.Enabled = true;
                _buttonForward.Enabled = next != null || next.Optional;
                _buttonForward.Text = Properties.Resources.StepperController_UpdateNavUI_Continue;
            }
        }

        /// <summary>
        /// Example: pages A, B, C, D all enabled with B current at index 1 gives toRemove C, D.
        /// Reversed, that is D, C. D is deleted and disabled. C is deleted but stays enabled,
        /// because it is the last entry after the reverse.
        /// </summary>
        private void MenuUnlock(object sender, MenuUnlockEventArg e)
        {
            Logger.Debug($"Unlocking menu {e.Source.MenuLabel}");
            var currentIndex = _items.IndexOf(Current);
            List<IStepperItem<T>> enabledItems = _items.Where(x => x.Enabled).ToList();
            List<IStepperItem<T>> toRemove = enabledItems.Where(x =>
            {
                return enabledItems.IndexOf(x) > currentIndex;
            }).OrderBy(x => enabledItems.IndexOf(x)).ToList();

            // Reversing makes deletion run from the farthest page back towards the current one.
            toRemove.Reverse();
            foreach (IStepperItem<T> itemToRemove in toRemove)
            {
                Logger.Debug($"Deleting step {itemToRemove.Title}");
                itemToRemove.Delete();
                if (!ReferenceEquals(itemToRemove, toRemove.Last()))
                {
                    itemToRemove.Enabled = false;
                }
            }

            // Pages are notified after all deletes so they recompute once from the final state.
            NotifyPersistDataChanged();
            Logger.Debug($"Unlocking page {Current.Title}");
            Current.Unlock(e.Unlock);
        }

        /// <summary>
        /// Runs before a menu switch; setting e.Cancel keeps the current page selected.
        /// </summary>
        private void MenuSelectionChanging(object sender, SelectionChangingEventArg e)
        {
            // Single throws unless exactly one page owns the chosen menu.
            IStepperItem<T> forward = _items.Single(x => x.Menu == e.Item);
            Logger.Debug($"MenuSelectionChanging {forward.Title}");
            // Clears any invalid marker left by an earlier failed attempt before this one is
            // judged.
            _menuController.SetMenuAsValid(true);
            // A clean page is left without a prompt or a save.
            if (Current.Dirty == false)
            {
                BeforePageLeave();
                return;
            }
            DialogResult result = XtraMessageBox.Show(Properties.Resources.StepperController_MenuSelectionChanging_Möchten_Sie_die_Änderungen_speichern_,
                Properties.Resources.StepperController_MenuSelectionChanging_Änderungen_speichern, MessageBoxButtons.YesNoCancel,
                MessageBoxIcon.Question);

            switch (result)
            {
                case DialogResult.Yes:
                {
                    using (new WaitCursor())
                    {
                        if (!Current.ValidatePage())
                        {
                            _menuController.SetMenuAsValid(false);
                            e.Cancel = true;
                            // This break leaves the switch with the cancel flag set, so Save is
                            // skipped.
                            break;
                        }

                        Current.Save();
                        BeforePageLeave();
                    }

                    break;
                }
                case DialogResult.No:
                    BeforePageLeave();
                    break;
                case DialogResult.Cancel:
                    e.Cancel = true;
                    break;
            }
        }

        /// <summary>
        /// Resolves the chosen menu back to its page and loads it; Single throws unless exactly one
        /// page owns the menu.
        /// </summary>
        private void MenuSelectionChanged(object sender, MenuSelectionEvent e)
        {
            var forward = _items.Single(x => x.Menu == e.Selected);
            Logger.Debug($"MenuSelectionChanged => go to page {forward.Title}");
            LoadPage(forward);
        }

        private void ButtonBackwardsClick(object sender, EventArgs e)
        {
            Logger.Debug("ButtonBackwardsClick");
            _menuController.SetMenuAsValid(true);
            if (Current == null)
            {
                return;
            }
            // A clean page moves back without a prompt.
            if (Current.Dirty == false)
            {
                BeforePageLeave();
                LoadPage(PreviousItem());

                return;
            }

            DialogResult result = XtraMessageBox.Show(Properties.Resources.StepperController_MenuSelectionChanging_Möchten_Sie_die_Änderungen_speichern_,
                Properties.Resources.StepperController_MenuSelectionChanging_Änderungen_speichern, MessageBoxButtons.YesNoCancel,
                MessageBoxIcon.Question);

            switch (result)
            {
                case DialogResult.Yes:
                    using (new WaitCursor())
                    {
                        if (!Current.ValidatePage())
                        {
                            _menuController.SetMenuAsValid(false);
                            // A failed validation keeps the user on the current page with the menu
                            // marked invalid.
                            break;
                        }

                        Current.Save();
                        BeforePageLeave();
                        LoadPage(PreviousItem());
                    }

                    break;
                // Moves back without Save or BeforePageLeave, so the edits are dropped. Cancel has
                // no case and leaves everything as it is.
                case DialogResult.No:
                    LoadPage(PreviousItem());
                    break;
            }
        }

        /// <summary>
        /// Unlike the other paths, forward always validates and saves, even when the page is not
        /// dirty.
        /// </summary>
        private void ButtonForwardClick(object sender, EventArgs e)
        {
            Logger.Debug("ButtonForwardClick");
            _menuController.SetMenuAsValid(true);
            if (Current == null)
            {
                return;
            }

            if (!Current.ValidatePage())
            {
                _menuController.SetMenuAsValid(false);
                return;
            }

            using (new WaitCursor())
            {
                Current.Save();
                BeforePageLeave();
            }

            // On the last page the save above is followed by the completed action instead of a
            // page change.
            if (IsLastItem())
            {
                NotifyWizardCompleted();
                return;
            }

            IStepperItem<T> item = NextItem();
            LoadPage(item);
            // A page that is neither stored nor locked gets its InitAction after loading, so only
            // fresh pages are initialised.
            if (!item.Stored() && !item.Locked)
            {
                item.InitAction();
            }
        }



        private void NotifyWizardCompleted()
        {
            _completedAction?.Invoke();
        }
    }
}
