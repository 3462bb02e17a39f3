/*
 * Keeps grid layouts and editor values of a user control between sessions, in a storage folder
 * obtained from a service built from the current login name. OnLoad finds the grids inside the
 * control, stores each grid's current layout in memory as its default, then applies any saved XML
 * layout and the saved editor values. Save writes each grid's layout and the registered editors to
 * files, and Close only calls Save. Delete removes those files and puts each grid back to its
 * in-memory default. The storage service and file path are set in OnLoad, so Save and Delete
 * depend on it having run.
 */
using CommonsUI.Service;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using NLog;
using MIVORIO.BIZ;
using System;
using System.Collections.Generic;
using System.IO;

namespace CommonsUI
{
    public class PersistedUserControl : XtraUserControl
    {
        /// <summary>
        /// Filled by OnLoad through UIHelper.FindGridControl; Save and Delete walk this list.
        /// </summary>
        private readonly List<GridControl> _gridControls = new List<GridControl>();
        private List<BaseEdit> _additionalControls = new List<BaseEdit>();
        private LayoutStorageService _layoutStorageService;
        private string _storageFullPathExt;
        /// <summary>
        /// Each stream holds a grid's layout from before any saved layout was applied. It is
        /// rewound after every read so it can be read again.
        /// </summary>
        private readonly Dictionary<GridControl, MemoryStream> _defaultLayoutStream = new Dictionary<GridControl, MemoryStream>();
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        public PersistedUserControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Replaces the list rather than adding to it. Call it before OnLoad so the editors get
        /// their saved values.
        /// </summary>
        public void AddControlsToBePersisted(List<BaseEdit> controls)
        {
            _additionalControls = controls;
        }

        public void Close()
        {
            Save();
        }

        public bool HasPersistedControls()
        {
            // Counts grids that have a default layout plus the registered editors. For example, 0
            // grids and 2 editors gives true. Before OnLoad the grid count is 0.
            return _defaultLayoutStream.Keys.Count + _additionalControls.Count > 0;
        }

        public void Delete()
        {
            try
            {
                SuspendLayout();
                _gridControls.ForEach(x =>
                {
                    string xmlPath;
                    if (TryGridPath(x, out xmlPath))
                    {
                        File.Delete(xmlPath);
                    }

                    // Makes sure the view exists before the default layout is applied to it.
                    x.ForceInitialize();
                    if (_defaultLayoutStream.TryGetValue(x, out MemoryStream stream))
                    {
                        x.MainView.RestoreLayoutFromStream(stream);
                        // Rewinds the stream so a later Delete can read the default layout again.
                        stream.Seek(0, SeekOrigin.Begin);
                    }
                });

                if (File.Exists(_storageFullPathExt))
                    File.Delete(_storageFullPathExt);
            }
            catch (Exception x)
            {
                Logger.Error(x, "Error by Deleting Persistable Form:" + x.Message);
            }
            finally
            {
                // Passing true forces a layout pass after all the grids have changed.
                ResumeLayout(true);
            }
        }

        public void Save()
        {
            try
            {
                // The casts below assume a GridView; any other main view throws. The catch then
                // skips the remaining grids and the editors.
                _gridControls.ForEach(x =>
                {
                    ((GridView)x.MainView).OptionsLayout.StoreAllOptions = true;
                    ((GridView)x.MainView).OptionsLayout.StoreAppearance = true;
                    ((GridView)x.MainView).OptionsLayout.StoreDataSettings = true;
                    ((GridView)x.MainView).OptionsLayout.StoreFormatRules = true;
                    ((GridView)x.MainView).OptionsLayout.StoreVisualOptions = true;
                    x.MainView.SaveLayoutToXml(GetPath(x));
                });

                UIHelper.SerializeControls(_additionalControls, _storageFullPathExt);
            }
            catch (Exception x)
            {
                Logger.Error(x, "Error by Saving Persistable Form:" + x.Message);
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            // In the designer, base.OnLoad is not called either, because this return comes before
            // the try.
            if (DesignMode) return;
            try
            {
                // Stays null when there is no session or no logged-in user.
                var login = SessionManager.Current?.LoggedInUser?.Loginname;

                _layoutStorageService = new LayoutStorageService(login);
                _storageFullPathExt = Path.Combine(_layoutStorageService.GetStoragePath(), $"{GetType()}_ext.json");

                UIHelper.FindGridControl(this, _gridControls);

                _gridControls.ForEach(x =>
                {
                    // Captured before the saved layout is applied, so it holds the layout the grid
                    // had before any restore.
                    MemoryStream stream = new MemoryStream();
                    x.MainView.SaveLayoutToStream(stream);
                    stream.Seek(0, SeekOrigin.Begin);
                    if (_defaultLayoutStream.ContainsKey(x))
                        _defaultLayoutStream[x] = stream;
                    else
                        _defaultLayoutStream.Add(x, stream);

                    if (TryGridPath(x, out string xmlPath))
                    {
                        x.ForceInitialize();
                        x.MainView.RestoreLayoutFromXml(xmlPath);
                    }
                });
                UIHelper.DeserializeControls(_additionalControls, _storageFullPathExt);
            }
            catch (Exception x)
            {
                Logger.Error(x, "Error by initializing Persistable Form:" + x.Message);
            }
            finally
            {
                // Runs even when loading fails, so the base load handling still happens.
                base.OnLoad(e);
            }
        }

        private string GetPath(GridControl grid)
        {
            // A control named "A" with a grid named "g1" gives "A_g1" in the storage folder, with
            // no extension. Two grids with the same name share one file.
            return Path.Combine(_layoutStorageService.GetStoragePath(), this.Name + "_" + grid.Name);
        }

        private bool TryGridPath(GridControl grid, out string path)
        {
            // Reports a path only when that file exists.
            var defaultPath = GetPath(grid);
            if (File.Exists(defaultPath))
            {
                path = defaultPath;
                return true;
            }

            path = null;
            return false;
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            ResumeLayout(false);
        }
    }
}
