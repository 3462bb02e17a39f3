/*
 * Shows a drop-down of payroll years (lohnlaufjahr records) in which each year is stored by its
 * key_jahr and displayed by its jahr field. When the control loads outside design mode and
 * AutoLoad is true, LoadData fills the list from the data access object and selects its highest
 * key. With AutoLoad off, a caller must supply rows through LoadData or SetData before Value or
 * SetJahr can match a row. Each change of the selected key, whether set in code or picked by the
 * user, raises SelectionChanged.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using CommonsUI.Decorators;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using MIVORIO.BIZ;
using MIVORIO.BIZ.ioc;

namespace CommonsUI.UserControls
{
	public class XtraUserControlJahrSelektion : UserControlBase
	{
		public delegate void SelectionChangedValue();

		private IContainer? components;
		public GridLookUpEdit gridLookUpEdit1 = null!;
		private GridViewWithExport gridLookUpEdit1View = null!;
		private GridColumn colkey_jahr = null!;
		private GridColumn gridColumn1 = null!;
		private GridColumn gridColumn2 = null!;
		private GridColumn coljahr = null!;
		private GridColumn colkuerzel = null!;
		private GridColumn colbezeichnung0 = null!;
		private GridColumn colfixiert = null!;
		private GridColumn coljahrfixiert_von = null!;
		private GridColumn coljahrfixiert_am = null!;
		private GridColumn colletztermonatfixiert_von = null!;
		private GridColumn colletztermonatfixiert_am = null!;
		private GridColumn gridColumn3 = null!;
		private GridColumn colbezeichnung1 = null!;
		private GridColumn colbezeichnung2 = null!;
		private GridColumn colbezeichnung3 = null!;

		/// <summary>
		/// Automatisches Laden aktiv oder nicht
		/// </summary>
		[DefaultValue(true)]
		[Description("Automatisches Laden aktiv oder nicht")]
		public bool AutoLoad { get; set; } = true;

		/// <summary>
		/// DataAccessObject für Lohnlaufjahre
		/// </summary>
		private readonly LohnLaufJahr _lohnlaufJahrDao = Bootstrapper.GetInstance<LohnLaufJahr>();

		public XtraUserControlJahrSelektion()
		{
			InitializeComponent();
			// User edits are passed to the base class's OnModified handler.
			gridLookUpEdit1.Modified += OnModified;
			new I18nGridViewDecorator(gridLookUpEdit1View).UseI18nBezeichnung(true);
		}

		public BaseEdit GetControl()
		{
			return gridLookUpEdit1;
		}

		public event SelectionChangedValue? SelectionChanged;

		private void XtraUserControlJahrSelektion_Load(object? sender, EventArgs e)
		{
			if (DesignMode)
			{
				return;
			}

			if (AutoLoad)
				LoadData();
		}

		public void LoadData()
		{
			SetData(_lohnlaufJahrDao.Data());
			// The data source is set before EditValue so that the lookup can find the row for the
			// MaxKey result and display its jahr.
			gridLookUpEdit1.EditValue = _lohnlaufJahrDao.MaxKey();
		}

		public sal_firmaLohnlaufjahr? Value
		{
            get => gridLookUpEdit1.GetSelectedDataRow() as sal_firmaLohnlaufjahr;
			// A null value sets EditValue to null, which clears the selection.
			set => gridLookUpEdit1.EditValue = value?.key_jahr;
		}

		public void SetJahr(int jahr)
		{
			// If GetFromJahr returns null for the given year, the setter clears the selection.
			Value = _lohnlaufJahrDao.GetFromJahr(jahr);
		}

		public void SetData(object? coll)
		{
			gridLookUpEdit1.Properties.DataSource = coll;
		}

		public sal_firmaLohnlaufjahr? GetLLJahr()
		{
			// When nothing is selected, GetValue returns -1 and that value is passed on to the
			// static lookup.
			return LohnLaufJahr.Data(GetValue());
		}

		public int GetValue()
		{
			// The key must be a boxed int. A key stored as any other numeric type, or a null
			// EditValue, gives -1.
			if (gridLookUpEdit1.EditValue is int)
				return (int)gridLookUpEdit1.EditValue;

			return -1;
		}

		private void gridLookUpEdit1_EditValueChanged(object? sender, EventArgs e)
		{
            // This also fires for changes made in code, such as the selection in LoadData or the
            // Value setter.
            SelectionChanged?.Invoke();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(XtraUserControlJahrSelektion));
			gridLookUpEdit1 = new GridLookUpEdit();
			gridLookUpEdit1View = new GridViewWithExport();
			colkey_jahr = new GridColumn();
			gridColumn1 = new GridColumn();
			gridColumn2 = new GridColumn();
			coljahr = new GridColumn();
			colkuerzel = new GridColumn();
			colbezeichnung0 = new GridColumn();
			colbezeichnung1 = new GridColumn();
			colbezeichnung2 = new GridColumn();
			colbezeichnung3 = new GridColumn();
			colfixiert = new GridColumn();
			coljahrfixiert_von = new GridColumn();
			coljahrfixiert_am = new GridColumn();
			colletztermonatfixiert_von = new GridColumn();
			colletztermonatfixiert_am = new GridColumn();
			gridColumn3 = new GridColumn();
			((ISupportInitialize)gridLookUpEdit1.Properties).BeginInit();
			((ISupportInitialize)gridLookUpEdit1View).BeginInit();
			SuspendLayout();
			// 
			// gridLookUpEdit1
			// 
			resources.ApplyResources(gridLookUpEdit1, "gridLookUpEdit1");
			gridLookUpEdit1.Name = "gridLookUpEdit1";
			gridLookUpEdit1.Properties.Appearance.Options.UseTextOptions = true;
			gridLookUpEdit1.Properties.Appearance.TextOptions.HAlignment = HorzAlignment.Far;
			gridLookUpEdit1.Properties.AutoHeight = (bool)resources.GetObject("gridLookUpEdit1.Properties.AutoHeight");
			gridLookUpEdit1.Properties.Buttons.AddRange(new EditorButton[] {
				new EditorButton((ButtonPredefines)resources.GetObject("gridLookUpEdit1.Properties.Buttons"))});
			gridLookUpEdit1.Properties.DisplayMember = "jahr";
			gridLookUpEdit1.Properties.NullText = resources.GetString("gridLookUpEdit1.Properties.NullText");
			gridLookUpEdit1.Properties.PopupView = gridLookUpEdit1View;
			gridLookUpEdit1.Properties.ValueMember = "key_jahr";
			gridLookUpEdit1.EditValueChanged += gridLookUpEdit1_EditValueChanged;
			// 
			// gridLookUpEdit1View
			// 
			gridLookUpEdit1View.Columns.AddRange(new GridColumn[] {
				colkey_jahr,
				gridColumn1,
				gridColumn2,
				coljahr,
				colkuerzel,
				colbezeichnung0,
				colbezeichnung1,
				colbezeichnung2,
				colbezeichnung3,
				colfixiert,
				coljahrfixiert_von,
				coljahrfixiert_am,
				colletztermonatfixiert_von,
				colletztermonatfixiert_am,
				gridColumn3});
			gridLookUpEdit1View.FocusRectStyle = DrawFocusRectStyle.RowFocus;
			gridLookUpEdit1View.Name = "gridLookUpEdit1View";
			gridLookUpEdit1View.OptionsBehavior.Editable = false;
			gridLookUpEdit1View.OptionsBehavior.ReadOnly = true;
			gridLookUpEdit1View.OptionsDetail.EnableMasterViewMode = false;
			gridLookUpEdit1View.OptionsMenu.EnableColumnMenu = false;
			gridLookUpEdit1View.OptionsMenu.EnableFooterMenu = false;
			gridLookUpEdit1View.OptionsMenu.EnableGroupPanelMenu = false;
			gridLookUpEdit1View.OptionsMenu.ShowAutoFilterRowItem = false;
			gridLookUpEdit1View.OptionsMenu.ShowGroupSortSummaryItems = false;
			gridLookUpEdit1View.OptionsSelection.EnableAppearanceFocusedCell = false;
			gridLookUpEdit1View.OptionsSelection.UseIndicatorForSelection = false;
			gridLookUpEdit1View.OptionsView.ShowColumnHeaders = false;
			gridLookUpEdit1View.OptionsView.ShowDetailButtons = false;
			gridLookUpEdit1View.OptionsView.ShowGroupExpandCollapseButtons = false;
			gridLookUpEdit1View.OptionsView.ShowGroupPanel = false;
			gridLookUpEdit1View.OptionsView.ShowHorizontalLines = DefaultBoolean.False;
			gridLookUpEdit1View.OptionsView.ShowIndicator = false;
			// 
			// colkey_jahr
			// 
			resources.ApplyResources(colkey_jahr, "colkey_jahr");
			colkey_jahr.FieldName = "key_jahr";
			colkey_jahr.Name = "colkey_jahr";
			colkey_jahr.OptionsColumn.AllowEdit = false;
			// 
			// gridColumn1
			// 
			gridColumn1.FieldName = "fk_firma!";
			gridColumn1.Name = "gridColumn1";
			gridColumn1.OptionsColumn.AllowEdit = false;
			// 
			// gridColumn2
			// 
			gridColumn2.FieldName = "fk_firma!Key";
			gridColumn2.Name = "gridColumn2";
			gridColumn2.OptionsColumn.AllowEdit = false;
			// 
			// coljahr
			// 
			resources.ApplyResources(coljahr, "coljahr");
			coljahr.FieldName = "jahr";
			coljahr.Name = "coljahr";
			coljahr.OptionsColumn.AllowEdit = false;
			// 
			// colkuerzel
			// 
			resources.ApplyResources(colkuerzel, "colkuerzel");
			colkuerzel.FieldName = "kuerzel";
			colkuerzel.Name = "colkuerzel";
			colkuerzel.OptionsColumn.AllowEdit = false;
			// 
			// colbezeichnung0
			// 
			resources.ApplyResources(colbezeichnung0, "colbezeichnung0");
			colbezeichnung0.FieldName = "Bezeichnung0";
			colbezeichnung0.Name = "colbezeichnung0";
			colbezeichnung0.OptionsColumn.AllowEdit = false;
			// 
			// colbezeichnung1
			// 
			resources.ApplyResources(colbezeichnung1, "colbezeichnung1");
			colbezeichnung1.FieldName = "Bezeichnung1";
			colbezeichnung1.Name = "colbezeichnung1";
			colbezeichnung1.OptionsColumn.AllowEdit = false;
			// 
			// colbezeichnung2
			// 
			resources.ApplyResources(colbezeichnung2, "colbezeichnung2");
			colbezeichnung2.FieldName = "Bezeichnung2";
			colbezeichnung2.Name = "colbezeichnung2";
			colbezeichnung2.OptionsColumn.AllowEdit = false;
			// 
			// colbezeichnung3
			// 
			resources.ApplyResources(colbezeichnung3, "colbezeichnung3");
			colbezeichnung3.FieldName = "Bezeichnung3";
			colbezeichnung3.Name = "colbezeichnung3";
			colbezeichnung3.OptionsColumn.AllowEdit = false;
			// 
			// colfixiert
			// 
			colfixiert.FieldName = "fixiert";
			colfixiert.Name = "colfixiert";
			colfixiert.OptionsColumn.AllowEdit = false;
			// 
			// coljahrfixiert_von
			// 
			coljahrfixiert_von.FieldName = "jahrfixiert_von";
			coljahrfixiert_von.Name = "coljahrfixiert_von";
			coljahrfixiert_von.OptionsColumn.AllowEdit = false;
			// 
			// coljahrfixiert_am
			// 
			coljahrfixiert_am.FieldName = "jahrfixiert_am";
			coljahrfixiert_am.Name = "coljahrfixiert_am";
			coljahrfixiert_am.OptionsColumn.AllowEdit = false;
			// 
			// colletztermonatfixiert_von
			// 
			colletztermonatfixiert_von.FieldName = "letztermonatfixiert_von";
			colletztermonatfixiert_von.Name = "colletztermonatfixiert_von";
			colletztermonatfixiert_von.OptionsColumn.AllowEdit = false;
			// 
			// colletztermonatfixiert_am
			// 
			colletztermonatfixiert_am.FieldName = "letztermonatfixiert_am";
			colletztermonatfixiert_am.Name = "colletztermonatfixiert_am";
			colletztermonatfixiert_am.OptionsColumn.AllowEdit = false;
			// 
			// gridColumn3
			// 
			gridColumn3.FieldName = "key.Key_Lohnart";
			gridColumn3.Name = "gridColumn3";
			gridColumn3.OptionsColumn.AllowEdit = false;
			gridColumn3.OptionsColumn.ReadOnly = true;
			// 
			// XtraUserControlJahrSelektion
			// 
			resources.ApplyResources(this, "$this");
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(gridLookUpEdit1);
			Name = "XtraUserControlJahrSelektion";
			Load += XtraUserControlJahrSelektion_Load;
			((ISupportInitialize)gridLookUpEdit1.Properties).EndInit();
			((ISupportInitialize)gridLookUpEdit1View).EndInit();
			ResumeLayout(false);
		}
	}
}
