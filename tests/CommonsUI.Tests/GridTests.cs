/*
 * Tests grid extensions on DevExpress grids: a language decorator that shows one Bezeichnung
 * column per culture, a cell-edit decorator that marks the rows its predicate refuses, check-box
 * row selection, row-indicator numbering in the custom grid, and file round trips of editor values
 * and grid layout. The View helper adds visible columns by field name. The rendering tests then
 * inspect cells through the grid's DataGridView child.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Commons;
using CommonsUI.Decorators;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using Xunit;

namespace CommonsUI.Tests
{
    public class GridTests
    {
        /// <summary>
        /// Row carries four language texts under the suffixes 0 to 3, of which the decorator is
        /// asserted to pick 1 for French and 2 for Italian. It also holds an amount and a lock
        /// flag.
        /// </summary>
        public class Row
        {
            public string Bezeichnung0 { get; set; } = "Lohn";
            public string Bezeichnung1 { get; set; } = "Salaire";
            public string Bezeichnung2 { get; set; } = "Salario";
            public string Bezeichnung3 { get; set; } = "Wage";
            public decimal Betrag { get; set; }
            public bool Gesperrt { get; set; }
        }

        /// <summary>
        /// Takes the grid's main view as a GridView and adds one visible column per field, named
        /// with a "col" prefix.
        /// </summary>
        private static GridView View(GridControl grid, params string[] fields)
        {
            var view = (GridView)grid.MainView;
            foreach (var field in fields)
                view.Columns.Add(new GridColumn { FieldName = field, Name = "col" + field, Visible = true });
            return view;
        }

        [Fact]
        public void Decorators_ShowTheLanguageColumnOfTheCulture_AndMarkReadOnlyCells()
        {
            using (var grid = new GridControl())
            {
                var view = View(grid, "Bezeichnung0", "Bezeichnung1", "Bezeichnung2", "Bezeichnung3", "Betrag");
                // With French, Bezeichnung1 is the only one of the four text columns left visible,
                // Betrag is untouched, and the caption of the kept column is set to its French
                // text.
                new I18nGridViewDecorator(view, CultureInfoProvider.ByLanguage(Language.FR)).UseI18nBezeichnung();
                Assert.Equal(new[] { "Bezeichnung1", "Betrag" }, view.Columns.Where(c => c.Visible).Select(c => c.FieldName));
                Assert.Equal("Description", view.Columns.ColumnByFieldName("Bezeichnung1").Caption);

                // A second decorator on the same view switches the visible text column. The hiding
                // done by the first one is therefore replaced, not added to.
                new I18nGridViewDecorator(view, CultureInfoProvider.ByLanguage(Language.IT)).UseI18nBezeichnung();
                Assert.Equal(new[] { "Bezeichnung2", "Betrag" }, view.Columns.Where(c => c.Visible).Select(c => c.FieldName));

                var betrag = view.Columns.ColumnByFieldName("Betrag");
                // The predicate receives the row object and its handle. A locked row makes its
                // Betrag cell non-editable.
                var decorator = new GridViewCellEditDecorator<Row>(view).ColumnEditable(betrag, (row, handle) => !row.Gesperrt);
                Assert.True(decorator.IsCellEditable(betrag, new Row(), 0));
                Assert.False(decorator.IsCellEditable(betrag, new Row { Gesperrt = true }, 1));

                using (var form = new Form())
                {
                    form.Controls.Add(grid);
                    grid.DataSource = new List<Row> { new Row(), new Row { Gesperrt = true } };
                    form.Show();
                    var cells = grid.Controls.OfType<DataGridView>().Single();
                    // Finds the Betrag cell of row r by its caption and reads its inherited font.
                    // The non-editable cell in row 1 is drawn in italics.
                    Func<int, Font> font = r => cells.Rows[r].Cells.Cast<DataGridViewCell>().Single(c => c.OwningColumn.HeaderText == betrag.GetCaption()).InheritedStyle.Font;
                    Assert.False(font(0).Italic);
                    Assert.True(font(1).Italic);
                }
            }
        }

        [Fact]
        public void CheckBoxSelection_AClickOnTheBoxTogglesItsRowAndKeepsTheOthers()
        {
            using (var form = new Form())
            using (var grid = new GridControl())
            {
                var view = View(grid, "Bezeichnung0");
                view.OptionsSelection.MultiSelect = true;
                view.OptionsSelection.MultiSelectMode = GridMultiSelectMode.CheckBoxRowSelect;
                form.Controls.Add(grid);
                form.Show();
                grid.DataSource = new List<Row> { new Row(), new Row(), new Row() };
                var cells = grid.Controls.OfType<DataGridView>().Single();
                // OnMouseDown is protected, so it is invoked by reflection to simulate a click.
                var mouseDown = typeof(Control).GetMethod("OnMouseDown", BindingFlags.Instance | BindingFlags.NonPublic);
                Action<int> clickBox = r =>
                {
                    // Column 0 of the cell grid is treated as the check-box column, and the click
                    // lands in the middle of its cell.
                    var box = cells.GetCellDisplayRectangle(0, r, false);
                    mouseDown.Invoke(cells, new object[] { new MouseEventArgs(MouseButtons.Left, 1, box.X + box.Width / 2, box.Y + box.Height / 2, 0) });
                };

                // Clicking box 0 and then box 2 selects both rows, so a click on a box adds to the
                // selection instead of replacing it. A second click on box 0 then removes only
                // that row.
                clickBox(0);
                clickBox(2);
                Assert.Equal(new[] { 0, 2 }, view.GetSelectedRows());
                clickBox(0);
                Assert.Equal(new[] { 2 }, view.GetSelectedRows());
            }
        }

        [Fact]
        public void CustomGrid_NumbersItsRowsFromOne()
        {
            using (var grid = new MyGridControl())
            {
                var view = Assert.IsType<MyGridView>(grid.MainView);
                // The handler is read from the view's non-public CustomDrawRowIndicator field and
                // called directly, so no painting takes place.
                var handler = (Delegate)typeof(GridView).GetField("CustomDrawRowIndicator", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(view);
                // Row handle 4 is the fifth row, so with numbering from one the indicator text is
                // "5".
                var args = new DevExpress.XtraGrid.Views.Grid.RowIndicatorCustomDrawEventArgs(4);
                handler.DynamicInvoke(view, args);
                Assert.Equal("5", args.Info.DisplayText);
            }
        }

        [Fact]
        public void LayoutAndControlValues_RoundTrip()
        {
            var path = Path.GetTempFileName();
            try
            {
                // Values are matched to editors by Name. The restored editors start empty and get
                // their text and check state back.
                var saved = new List<BaseEdit> { new TextEdit { Name = "textEditName", EditValue = "Muster" }, new CheckEdit { Name = "checkEditAktiv", Checked = true } };
                UIHelper.SerializeControls(saved, path);
                var restored = new List<BaseEdit> { new TextEdit { Name = "textEditName" }, new CheckEdit { Name = "checkEditAktiv" } };
                UIHelper.DeserializeControls(restored, path);
                Assert.Equal("Muster", restored[0].EditValue);
                Assert.True(((CheckEdit)restored[1]).Checked);
            }
            finally
            {
                File.Delete(path);
            }

            // The layout is stored under the user's application-data folder. The test notes
            // whether that file existed so that afterwards it deletes only a file it created.
            var layoutFile = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\Obbenix Solutions AG\Payroll";
            var hadLayout = File.Exists(layoutFile);
            using (var grid = new GridControl { Name = "gridLayout" })
            {
                var view = View(grid, "Bezeichnung0", "Betrag");
                // A width of 140 is saved, then the width is changed to 60 and the first column
                // hidden. Restoring must bring back both the width and the visibility.
                view.Columns[1].Width = 140;
                var layout = new LayoutDeSerializer();
                layout.SaveLayout(new Control[] { grid });
                view.Columns[1].Width = 60;
                view.Columns[0].Visible = false;
                layout.RestoreLayout(new Control[] { grid });
                Assert.Equal(140, view.Columns[1].Width);
                Assert.True(view.Columns[0].Visible);
            }
            if (!hadLayout) File.Delete(layoutFile);
        }
    }
}
