/*
 * Static helpers for WinForms and DevExpress screens. They cover delayed callbacks, saving and
 * restoring editor values to a file, recursive searches over control trees, enabling or locking
 * controls, skin colour lookups, menu items, and finding or closing open forms. The save and
 * restore pair share the private BaseEditControl shape, one JSON object per line, and match
 * controls back by Name. The close helpers find the open form named "MainForm" and act on its MDI
 * children, or on its owned forms when it has none.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Commons;
using Commons.Exceptions;
using DevExpress.LookAndFeel;
using DevExpress.Skins;
using DevExpress.Utils.Menu;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraSplashScreen;
using DevExpress.XtraTab;
using DevExpress.XtraVerticalGrid;

using DevExpress.Utils;

using Newtonsoft.Json;

using NLog;

namespace CommonsUI
{
    public static class UIHelper
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Runs action once after interval milliseconds, e.g. after three seconds with the default
        /// 3000. It uses a WinForms timer, so the callback runs on the message loop of the thread
        /// that created it. The tick handler stops the timer before calling action, so the action
        /// cannot fire a second time.
        /// </summary>
        public static void DoSomethingAfterCertainAmountOfTime<T>(T control, Action<T> action, int interval = 3000)
        {
            Timer timer = new ()
                          {
                              Interval = interval
                          };
            timer.Tick += (source, e) =>
                          {
                              timer.Stop();
                              action(control);
                          };
            timer.Start();
        }

        /// <summary>
        /// Replaces the whole file with one JSON line per control. A null or empty list, or an
        /// empty path, returns without writing. Any failure while serialising or writing becomes a
        /// ManagedException that carries the path and the original message.
        /// </summary>
        public static void SerializeControls(List<BaseEdit> additionalControls, string path)
        {
            if (additionalControls.IsNullOrEmpty())
                return;

            if (path.IsNullOrEmpty())
            {
                Logger.Warn($"Path not set for deserialization: {additionalControls.FirstOrDefault()}");
                return ;
            }

            List<string> serialized = new ();
            try
            {
                additionalControls.ForEach(x =>
                                           {
                                               Logger.Debug($"Serializing additional control {x.Name}:{x.EditValue}");
                                               // Wraps each editor in BaseEditControl so only its
                                               // runtime type, Name and EditValue are written,
                                               // never the control object itself.
                                               serialized.Add(JsonConvert.SerializeObject(new BaseEditControl(x)));
                                           });
                Logger.Debug("Path " + path + " exists");
                File.WriteAllText(path, String.Join(Environment.NewLine, serialized));

            }
            catch (Exception e)
            {
                throw new ManagedException(string.Format(Properties.Resources.XtraForm_OnFormClosed_Es_war_nicht_möglich_die_UI_Einstellungen_in__0__zu_speichern__1_, path, e.Message));
            }

            Logger.Debug("Additional controls stored to  " + path);
        }

        /// <summary>
        /// Copies each stored EditValue onto the first listed control with the same Name. Lines
        /// naming no listed control are ignored, controls missing from the file keep their values,
        /// and a missing file is only logged. Because EditValue is typed object, Json.NET restores
        /// it as a general JSON value, e.g. a saved int comes back as a long.
        /// </summary>
        public static void DeserializeControls(List<BaseEdit> additionalControls, string path)
        {
            if (additionalControls.IsNullOrEmpty())
                return;

            if (path.IsNullOrEmpty())
            {
                Logger.Warn($"Path not set for deserialization: {additionalControls.FirstOrDefault()}");
                return ;
            }

            if (File.Exists(path))
            {
                Logger.Debug("File " + path + " found, deserializing");
                try
                {
                    var list = File.ReadAllLines(path).ToList();
                    foreach (string s in list)
                    {
                        Logger.Debug("Deserializing " + s);
                        var stored     = JsonConvert.DeserializeObject<BaseEditControl>(s);
                        // Matching uses Name alone; the stored Type is not compared.
                        var controlFor = additionalControls.FirstOrDefault(x => x.Name == stored?.Name);
                        if (controlFor != null)
                        {
                            Logger.Debug($"Control {controlFor.Name} found, setting value {stored?.EditValue}");
                            controlFor.EditValue = stored?.EditValue;
                        }
                    }
                }

                catch (Exception e)
                {
                    // One unreadable or unparsable line aborts the rest of the file and surfaces
                    // as ManagedException. Values from earlier lines have already been applied by
                    // then.
                    throw new ManagedException(string.Format(Properties.Resources.XtraForm_InitControlsToForceInitialize_Es_war_nicht_möglich_die_UI_Einstellungen_zu_lesen_vom__0___1_, path, e.Message));
                }
            }
            else
                Logger.Debug("File " + path + " not found");
        }

        /// <summary>
        /// Pre-order, depth-first walk that appends to the caller's list without clearing it. A
        /// matching control's own children are still searched, so nested editors are found too.
        /// </summary>
        public static void FindBaseEdit(Control control, List<BaseEdit> controls)
        {
            if (control is BaseEdit edit)
            {
                controls.Add(edit);
            }

            foreach (Control ctrl in control.Controls)
            {
                FindBaseEdit(ctrl, controls);
            }
        }

        /// <summary>
        /// Same walk as FindBaseEdit, collecting vertical grids.
        /// </summary>
        public static void FindVGridControl(Control control, List<VGridControl> controls)
        {
            if (control is VGridControl edit)
            {
                controls.Add(edit);
            }

            foreach (Control ctrl in control.Controls)
            {
                FindVGridControl(ctrl, controls);
            }
        }

        /// <summary>
        /// Same walk as FindBaseEdit, collecting grid controls.
        /// </summary>
        public static void FindGridControl(Control control, List<GridControl> controls)
        {
            if (control is GridControl edit)
            {
                controls.Add(edit);
            }

            foreach (Control ctrl in control.Controls)
            {
                FindGridControl(ctrl, controls);
            }
        }

        public static void ClearErrorsFromTabcontrols(XtraTabControl control)
        {
            // Removes the image from every page and leaves all other page properties unchanged.
            foreach (XtraTabPage page in control.TabPages)
            {
                page.Image = null;
            }
        }

        public static System.Drawing.Font SetStyle(System.Drawing.Font oldFont, System.Drawing.FontStyle style)
        {
            // The given style replaces the old one rather than adding to it, e.g. Bold on an
            // italic font yields plain bold. Family and size are copied.
            return new System.Drawing.Font(oldFont.FontFamily.Name, oldFont.Size, style);
        }

        /// <summary>
        /// Recurses through all descendants but leaves parent's own Enabled untouched.
        /// </summary>
        public static void SetEnabled(Control parent, bool enabled)
        {
            foreach (Control c in parent.Controls)
            {
                c.Enabled = enabled;
                SetEnabled(c, enabled);
            }
        }

        /// <summary>
        /// Visits only the direct children of parent, so editors inside nested panels are not
        /// changed. For a grid, only a GridView main view is switched, with editing turned off when
        /// readOnly is true.
        /// </summary>
        public static void SetReadonly(Control parent, bool readOnly)
        {
            foreach (object c in parent.Controls)
            {
                BaseEdit edit = c as BaseEdit;
                if (edit != null)
                {
                    edit.ReadOnly = readOnly;
                }

                DevExpress.XtraGrid.Views.Grid.GridView grid = (c as GridControl)?.MainView as DevExpress.XtraGrid.Views.Grid.GridView;
                if (grid != null)
                {
                    grid.OptionsBehavior.Editable = !readOnly;
                }
            }

        }

        /// <summary>
        /// Asks the current default skin to map the colour to its themed equivalent.
        /// </summary>
        public static System.Drawing.Color TranslateFromSkin(System.Drawing.Color color)
        {
            return CommonSkins.GetSkin(UserLookAndFeel.Default).TranslateColor(color);
        }

        /// <summary>
        /// Predicate that ignores both the row data and the row handle.
        /// </summary>
        public static Func<T, int, bool> AlwaysFalse<T>()
        {
            return (data, rowHandle) =>
                   {
                       return false;
                   };            
        }
        public static Func<T, int, bool> AlwaysTrue<T>()
        {
            return (data, rowHandle) =>
                   {
                       return true;
                   };
        }

        /// <summary>
        /// Attaches handler to Click before returning the item.
        /// </summary>
        public static DevExpress.Utils.Menu.DXMenuItem CreateMenuItem(string caption, System.Drawing.Image image, System.EventHandler handler)
        {
            DXMenuItem item = new ()
                              {
                                  Caption = caption,
                                  Image = image
                              };
            item.Click += handler;

            return item;
        }

        public enum Direction
        {
            /// <summary> vom aktuellen Control aus nach oben </summary>
            Up,
            /// <summary> vom aktuellen Control aus nach allen Seiten in die Tiefe </summary>
            Down
        }

        /// <summary> Schaue ausgehend von parent in Richtung Wurzel.
        /// Falls der der erst gefundene Eltern-Node nicht name entspricht, schaue weiter aufwärts.
        /// </summary>
        public static Control FindControl(this Control control, string name, Direction direction)
        {
            // Up never tests control itself and climbs until a named ancestor or the root. Down
            // checks each child before searching that child's subtree, so the first match in that
            // order wins. Both return null when nothing matches, e.g. searching Up from the
            // top-level form.
            switch (direction)
            {
                case Direction.Up:
                    var parentControl = control.Parent;
                    if (parentControl == null)
                        break;
                    if (parentControl.Name == name)
                        return parentControl;

                    return FindControl(parentControl, name, direction);
                case Direction.Down:
                    foreach (Control ctrl in control.Controls)
                    {
                        if (ctrl.Name == name)
                            return ctrl;

                        var found = FindControl(ctrl, name, direction);
                        if (found != null)
                            return found;
                    }
                    break;
            }

            return null;
        }



        /// <summary>
        /// Returns true when there is no main form, nothing is open, or the user agreed and the
        /// forms were closed. It returns false only when the user declines. If source is the only
        /// child it returns true without asking and leaves closing it to the caller; if source is
        /// among several children, it is closed with the rest.
        /// </summary>
        public static bool FensterSchliessen(Form source = null)
        {
            var mainfform = FindFormInstance("MainForm");
            if (mainfform == null) return true;

            var forms = mainfform.MdiChildren.ToList();
            if (forms.IsNullOrEmpty())
                forms = mainfform.OwnedForms.ToList();

            if (!forms.Any())
                return true;

            if (source != null)
            {
                // Das Fenster, welches diese Funktion aufgerufen hat, nicht abfragen, ggf. direkt schließen
                if (forms.Count() == 1 && forms[0] == source) return true;
            }

            // One confirmation covers every open child form.
            if (XtraMessageBox.Show(Properties.Resources.UIHelper_FensterSchliessen_, "Obbenix Payroll", MessageBoxButtons.YesNo, MessageBoxIcon.Question) !=
                DialogResult.Yes)
                return false;

            foreach (var form in forms)
            {
                form.Close();
                form.Dispose();
            }

            return true;
        }

        /// <summary>
        /// Uses the same form lookup as FensterSchliessen but closes and disposes every child
        /// without asking.
        /// </summary>
        public static void AlleFensterSchliessen()
        {
            var mainfform = FindFormInstance("MainForm");
            if (mainfform == null) return;

            var forms = mainfform.MdiChildren.ToList();
            if (forms.IsNullOrEmpty())
                forms = mainfform.OwnedForms.ToList();

            foreach (var form in forms)
            {
                form.Close();
                form.Dispose();
            }

            mainfform.MdiChildren.ToList().Clear();

        }

        /// <summary> Existiert das Fenster schon, dann bringe es nach oben
        /// </summary>
        public static bool FindForm(string name)
        {
            // Scans in Application.OpenForms order and brings only the first form with that name
            // to the front.
            foreach (Form openForm in Application.OpenForms)
            {
                if (openForm.Name == name)
                {
                    openForm.BringToFront();
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the first open form with the given Name, or null.
        /// </summary>
        public static Form FindFormInstance(string name)
        {
            return Application.OpenForms.Cast<Form>()
                              .Where(fo => fo.Name == name)
                              .FirstOrDefault();
        }

        /// <summary>
        /// Compares exact runtime types, so a form of a derived class does not match the given
        /// type.
        /// </summary>
        public static Form FindFormInstance(System.Type name)
        {
            return Application.OpenForms.Cast<Form>()
                              .Where(fo => fo.GetType() == name)
                              .FirstOrDefault();
        }

        public static T FindFormInstance<T>(string name) where T : Form
        {
            // The cast to T throws InvalidCastException when the form found by name is not a T.
            return Application.OpenForms.Cast<Form>()
                              .Where(fo => fo.Name == name)
                              .Select(fo => (T)fo)
                              .FirstOrDefault();
        }

        public static T FindFormInstance<T>(System.Type name) where T : Form
        {
            // Matches on the exact runtime type, then casts the form to T.
            return Application.OpenForms.Cast<Form>()
                              .Where(fo => fo.GetType() == name)
                              .Select(fo => (T)fo)
                              .FirstOrDefault();
        }

        private static System.Drawing.Color GetColor(string elementColor)
        {
            // Looks the named colour up in the skin of the active look and feel.
            var skin = CommonSkins.GetSkin(UserLookAndFeel.Default.ActiveLookAndFeel);
            return skin.Colors[elementColor];
        }

        public static System.Drawing.Color GetDisabledColor()
        {
            return GetColor(CommonColors.DisabledControl);
        }

        public static System.Drawing.Color GetHighlightColor()
        {
            return GetColor(CommonColors.Highlight);
        }

        /// <summary>
        /// JSON shape for one saved editor line. The parameterless constructor lets Json.NET create
        /// it when reading; Type is written out but not used when values are restored.
        /// </summary>
        private class BaseEditControl
        {
            public BaseEditControl() { }

            public BaseEditControl(BaseEdit c)
            {
                this.Type      = c.GetType();
                this.Name      = c.Name;
                this.EditValue = c.EditValue;
            }

            public Type   Type         { get; set; }

            public string Name         { get; set; }

            public object EditValue    { get; set; }
        }
    }
}
