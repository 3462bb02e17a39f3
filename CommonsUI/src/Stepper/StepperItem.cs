/*
 * Base class for a wizard page that binds a data model, a user control and a navigation menu
 * entry. Subclasses supply how the model is loaded, saved, deleted and checked as stored. Load,
 * Save and Delete wrap those hooks: they move data between the model and the control and send any
 * exception to the controller's parent form instead of throwing it. Property setters copy the
 * dirty, enabled, locked, selected and stored state onto the menu so the navigation panel mirrors
 * the page. Controller and UserControls must be set before any of these members run, since they
 * are dereferenced without checks.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Commons.API.Stepper;
using NLog;
using WaitCursor = CommonsUI.WaitCursor;

namespace CommonsUI.Stepper
{
    
    public abstract class StepperItem<T>  : IStepperItem<T> where T : IStepperData
    {
        
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        
        private bool _enabled;
        private bool _selected;
        private bool _dirty;
        private bool _locked;
        private IStepperUserControl<T> _userControls;

        protected abstract void LoadModel();
        protected abstract void SaveModel();
        protected abstract void DeleteModel();
        protected abstract bool ModelStored();
        public abstract void PersistentDataChanged(List<IStepperItem<T>> items);
        /// <summary>
        /// Every page creates its own menu with a back reference, so the controller can map menus
        /// to pages.
        /// </summary>
        protected StepperItem()
        {
            Menu = new StepperMenu
            {
                StepperItem = this
            };
        }
        
        
        /// <summary>
        /// Chainable; it only flags the menu.
        /// </summary>
        public StepperItem<T> DisableLock()
        {
            Menu.DisableLock = true;
            return this;
        }

        public void Load()
        {
            Logger.Debug($"Loading data for stepper Page {Title}");
            try
            {
                // Old validation messages are cleared first so they do not remain after reloading.
                ClearErrorMessages();
                LoadModel();
                UserControls.ToUI(Model);
            }
            catch (Exception e)
            {
                UIExceptionHandler.HandleException(Controller.Parent, e);
            }
        }

        public void Save()
        {
            Logger.Debug($"Saving data for stepper Page {Title}");
            try
            {
                UserControls.FromUI(Model);
                SaveModel();
                NotifyPersistDataChanged();
            }
            catch (Exception e)
            {
                UIExceptionHandler.HandleException(Controller.Parent, e);
            }
        }

        /// <summary>
        /// Reloads after DeleteModel so the control shows the model state after the delete, then
        /// lets every page react.
        /// </summary>
        public void Delete()
        {
            Logger.Debug($"Deleting data for stepper Page {Title}");
            try
            {
                DeleteModel();
                Load();
                
                NotifyPersistDataChanged();
            }
            catch (Exception e)
            {
                UIExceptionHandler.HandleException(Controller.Parent, e);
            }
        }

        private void NotifyPersistDataChanged()
        {
            Controller.NotifyPersistDataChanged();
        }

        public string Title
        {
            get { return Menu.MenuLabel; }
            set { Menu.MenuLabel = value; }
        }

        public int Id { get; set; }

        public IStepperUserControl<T> UserControls
        {
            get => _userControls;
            // The setter links the control back to this page.
            set
            {
                _userControls = value;
                _userControls.StepperItem = this;
            }
        }

        public StepperController<T> Controller { get; set; }

        public StepperMenu Menu { get; set; }

        public UserControl Content => UserControls.Content;

        public void Unlock(bool unlock)
        {
            UserControls.Unlock(unlock);
        }

        /// <summary>
        /// Error texts are cleared first so only this run's messages remain.
        /// </summary>
        public bool ValidatePage()
        {
            ClearErrorMessages();
            return UserControls.ValidateUI();
        }

        public void InitAction()
        {
            UserControls.InitAction();
            NotifyPersistDataChanged();
        }

        public T Model { get; set; }

        public bool Optional { get; set; }

        public bool Dirty
        {
            get => _dirty;
            set
            {
                _dirty = value;
                Menu.MenuDirty = _dirty;
            }
        }

        public bool Enabled
        {
            get => _enabled;
            set
            {
                _enabled = value;
                Menu.MenuEnabled = _enabled;
            }
        }

        public bool Locked
        {
            get => _locked;
            set
            {
                _locked = value;
                Menu.Locked = _locked;
            }
        }

        /// <summary>
        /// Each call refreshes the menu's stored marker as well as returning the value.
        /// </summary>
        public bool Stored()
        {
            bool stored = ModelStored();
            Menu.Stored = stored;
            return stored;
        }

        public bool Selected
        {
            get => _selected;
            set
            {
                _selected = value;
                Menu.MenuSelected = _selected;
            }
        }

        public override string ToString()
        {
            return $"IStepperItem[{Title}]";
        }
        
        /// <summary>
        /// Clears ErrorText on every DevExpress editor anywhere in the content tree, not only on
        /// direct children.
        /// </summary>
        private void ClearErrorMessages()
        {
            ControlProcessor(Content.Controls, c =>
            {
                if (c is DevExpress.XtraEditors.BaseEdit baseEdit)
                {
                    baseEdit.ErrorText = null;
                }
            });
        }
        
        /// <summary>
        /// Depth-first: each control is handled before its children.
        /// </summary>
        private void ControlProcessor(Control.ControlCollection controls, Action<Control> controlFunc)
        {
            foreach (Control control in controls)
            {
                controlFunc?.Invoke(control);
                if (control.Controls.Count > 0)
                {
                    ControlProcessor(control.Controls, controlFunc);
                }
            }
        }
    }
}
