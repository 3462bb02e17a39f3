using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;

namespace CommonsUI.UserControls
{
    partial class XtraUserControlLLDate
    {
        private IContainer? components;
        private GridViewWithExport gridLookUpEdit1View = null!;
        private GridColumn colkey_Lohnlauf = null!;
        private GridColumn colabrechnungsdatum = null!;
        public GridLookUpEdit gridLookUpEdit1 = null!;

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
            ComponentResourceManager resources = new ComponentResourceManager(typeof(XtraUserControlLLDate));
            gridLookUpEdit1 = new GridLookUpEdit();
            gridLookUpEdit1View = new GridViewWithExport();
            colkey_Lohnlauf = new GridColumn();
            colabrechnungsdatum = new GridColumn();
            ((ISupportInitialize)gridLookUpEdit1.Properties).BeginInit();
            ((ISupportInitialize)gridLookUpEdit1View).BeginInit();
            SuspendLayout();
            // 
            // gridLookUpEdit1
            // 
            resources.ApplyResources(gridLookUpEdit1, "gridLookUpEdit1");
            gridLookUpEdit1.Name = "gridLookUpEdit1";
            gridLookUpEdit1.Properties.AutoHeight = (bool)resources.GetObject("gridLookUpEdit1.Properties.AutoHeight");
            gridLookUpEdit1.Properties.Buttons.AddRange(new EditorButton[] {
                new EditorButton((ButtonPredefines)resources.GetObject("gridLookUpEdit1.Properties.Buttons"))});
            gridLookUpEdit1.Properties.NullText = resources.GetString("gridLookUpEdit1.Properties.NullText");
            gridLookUpEdit1.Properties.PopupView = gridLookUpEdit1View;
            gridLookUpEdit1.CustomDisplayText += gridLookUpEdit1_CustomDisplayText;
            // 
            // gridLookUpEdit1View
            // 
            gridLookUpEdit1View.Columns.AddRange(new GridColumn[] {
                colkey_Lohnlauf,
                colabrechnungsdatum});
            gridLookUpEdit1View.FocusRectStyle = DrawFocusRectStyle.RowFocus;
            gridLookUpEdit1View.Name = "gridLookUpEdit1View";
            gridLookUpEdit1View.OptionsSelection.EnableAppearanceFocusedCell = false;
            gridLookUpEdit1View.OptionsView.ShowColumnHeaders = false;
            gridLookUpEdit1View.OptionsView.ShowGroupPanel = false;
            gridLookUpEdit1View.OptionsView.ShowHorizontalLines = DefaultBoolean.False;
            gridLookUpEdit1View.OptionsView.ShowIndicator = false;
            gridLookUpEdit1View.OptionsView.ShowVerticalLines = DefaultBoolean.False;
            // 
            // colkey_Lohnlauf
            // 
            colkey_Lohnlauf.FieldName = "key_Lohnlauf";
            colkey_Lohnlauf.Name = "colkey_Lohnlauf";
            colkey_Lohnlauf.OptionsColumn.AllowEdit = false;
            // 
            // colabrechnungsdatum
            // 
            resources.ApplyResources(colabrechnungsdatum, "colabrechnungsdatum");
            colabrechnungsdatum.DisplayFormat.FormatString = "Y";
            colabrechnungsdatum.DisplayFormat.FormatType = FormatType.DateTime;
            colabrechnungsdatum.FieldName = "abrechnungsdatum";
            colabrechnungsdatum.Name = "colabrechnungsdatum";
            colabrechnungsdatum.OptionsColumn.AllowEdit = false;
            // 
            // XtraUserControlLLDate
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(gridLookUpEdit1);
            Name = "XtraUserControlLLDate";
            Load += XtraUserControlLL_Load;
            ((ISupportInitialize)gridLookUpEdit1.Properties).EndInit();
            ((ISupportInitialize)gridLookUpEdit1View).EndInit();
            ResumeLayout(false);
        }
    }
}
