namespace CommonsUI.UserControls
{
    partial class XtraUserControlLL
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(XtraUserControlLL));
            this.gridLookUpEdit1 = new DevExpress.XtraEditors.GridLookUpEdit();
            this.gridLookUpEdit1View = new CommonsUI.GridViewWithExport();
            this.colkuerzel0 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colkuerzel1 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colkuerzel2 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colkuerzel3 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colabrechnungsdatum = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colbezeichnung0 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colbezeichnung1 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colbezeichnung2 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colbezeichnung3 = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colkey_Lohnlauf = new DevExpress.XtraGrid.Columns.GridColumn();
            ((System.ComponentModel.ISupportInitialize)(this.gridLookUpEdit1.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridLookUpEdit1View)).BeginInit();
            this.SuspendLayout();
            // 
            // gridLookUpEdit1
            // 
            resources.ApplyResources(this.gridLookUpEdit1, "gridLookUpEdit1");
            this.gridLookUpEdit1.Name = "gridLookUpEdit1";
            this.gridLookUpEdit1.Properties.AutoHeight = ((bool)(resources.GetObject("gridLookUpEdit1.Properties.AutoHeight")));
            this.gridLookUpEdit1.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("gridLookUpEdit1.Properties.Buttons"))))});
            this.gridLookUpEdit1.Properties.DisplayMember = "bezeichnung";
            this.gridLookUpEdit1.Properties.NullText = resources.GetString("gridLookUpEdit1.Properties.NullText");
            this.gridLookUpEdit1.Properties.PopupView = this.gridLookUpEdit1View;
            this.gridLookUpEdit1.Properties.ValueMember = "key_Lohnlauf";
            this.gridLookUpEdit1.CustomDisplayText += new DevExpress.XtraEditors.Controls.CustomDisplayTextEventHandler(this.gridLookUpEdit1_CustomDisplayText);
            // 
            // gridLookUpEdit1View
            // 
            this.gridLookUpEdit1View.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.colkuerzel0,
            this.colkuerzel1,
            this.colkuerzel2,
            this.colkuerzel3,
            this.colabrechnungsdatum,
            this.colbezeichnung0,
            this.colbezeichnung1,
            this.colbezeichnung2,
            this.colbezeichnung3,
            this.colkey_Lohnlauf});
            this.gridLookUpEdit1View.FocusRectStyle = DevExpress.XtraGrid.Views.Grid.DrawFocusRectStyle.RowFocus;
            this.gridLookUpEdit1View.Name = "gridLookUpEdit1View";
            this.gridLookUpEdit1View.OptionsCustomization.AllowQuickHideColumns = false;
            this.gridLookUpEdit1View.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.gridLookUpEdit1View.OptionsView.ShowGroupPanel = false;
            this.gridLookUpEdit1View.OptionsView.ShowHorizontalLines = DevExpress.Utils.DefaultBoolean.False;
            this.gridLookUpEdit1View.OptionsView.ShowIndicator = false;
            this.gridLookUpEdit1View.OptionsView.ShowVerticalLines = DevExpress.Utils.DefaultBoolean.False;
            // 
            // colkuerzel0
            // 
            resources.ApplyResources(this.colkuerzel0, "colkuerzel0");
            this.colkuerzel0.FieldName = "Kürzel0";
            this.colkuerzel0.MinWidth = 10;
            this.colkuerzel0.Name = "colkuerzel0";
            this.colkuerzel0.OptionsColumn.AllowEdit = false;
            this.colkuerzel0.OptionsColumn.AllowShowHide = false;
            // 
            // colkuerzel1
            // 
            resources.ApplyResources(this.colkuerzel1, "colkuerzel1");
            this.colkuerzel1.FieldName = "Kürzel1";
            this.colkuerzel1.Name = "colkuerzel1";
            // 
            // colkuerzel2
            // 
            resources.ApplyResources(this.colkuerzel2, "colkuerzel2");
            this.colkuerzel2.FieldName = "Kürzel2";
            this.colkuerzel2.Name = "colkuerzel2";
            // 
            // colkuerzel3
            // 
            resources.ApplyResources(this.colkuerzel3, "colkuerzel3");
            this.colkuerzel3.FieldName = "Kürzel3";
            this.colkuerzel3.Name = "colkuerzel3";
            // 
            // colabrechnungsdatum
            // 
            resources.ApplyResources(this.colabrechnungsdatum, "colabrechnungsdatum");
            this.colabrechnungsdatum.DisplayFormat.FormatString = "Y";
            this.colabrechnungsdatum.DisplayFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
            this.colabrechnungsdatum.FieldName = "abrechnungsdatum";
            this.colabrechnungsdatum.MinWidth = 10;
            this.colabrechnungsdatum.Name = "colabrechnungsdatum";
            this.colabrechnungsdatum.OptionsColumn.AllowEdit = false;
            this.colabrechnungsdatum.OptionsColumn.AllowShowHide = false;
            // 
            // colbezeichnung0
            // 
            resources.ApplyResources(this.colbezeichnung0, "colbezeichnung0");
            this.colbezeichnung0.FieldName = "Bezeichnung0";
            this.colbezeichnung0.Name = "colbezeichnung0";
            this.colbezeichnung0.OptionsColumn.AllowEdit = false;
            this.colbezeichnung0.OptionsColumn.AllowShowHide = false;
            // 
            // colbezeichnung1
            // 
            resources.ApplyResources(this.colbezeichnung1, "colbezeichnung1");
            this.colbezeichnung1.FieldName = "Bezeichnung1";
            this.colbezeichnung1.Name = "colbezeichnung1";
            // 
            // colbezeichnung2
            // 
            resources.ApplyResources(this.colbezeichnung2, "colbezeichnung2");
            this.colbezeichnung2.FieldName = "Bezeichnung2";
            this.colbezeichnung2.Name = "colbezeichnung2";
            // 
            // colbezeichnung3
            // 
            resources.ApplyResources(this.colbezeichnung3, "colbezeichnung3");
            this.colbezeichnung3.FieldName = "Bezeichnung3";
            this.colbezeichnung3.Name = "colbezeichnung3";
            // 
            // colkey_Lohnlauf
            // 
            this.colkey_Lohnlauf.FieldName = "key_Lohnlauf";
            this.colkey_Lohnlauf.Name = "colkey_Lohnlauf";
            this.colkey_Lohnlauf.OptionsColumn.AllowEdit = false;
            this.colkey_Lohnlauf.OptionsColumn.AllowShowHide = false;
            // 
            // XtraUserControlLL
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.gridLookUpEdit1);
            this.Name = "XtraUserControlLL";
            this.Load += new System.EventHandler(this.XtraUserControlLL_Load);
            ((System.ComponentModel.ISupportInitialize)(this.gridLookUpEdit1.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridLookUpEdit1View)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
        private DevExpress.XtraGrid.Columns.GridColumn colkey_Lohnlauf;
        private CommonsUI.GridViewWithExport gridLookUpEdit1View;
        private DevExpress.XtraGrid.Columns.GridColumn colkuerzel0;
        private DevExpress.XtraGrid.Columns.GridColumn colabrechnungsdatum;
        private DevExpress.XtraGrid.Columns.GridColumn colbezeichnung0;
        public DevExpress.XtraEditors.GridLookUpEdit gridLookUpEdit1;
        private DevExpress.XtraGrid.Columns.GridColumn colbezeichnung1;
        private DevExpress.XtraGrid.Columns.GridColumn colbezeichnung2;
        private DevExpress.XtraGrid.Columns.GridColumn colbezeichnung3;
        private DevExpress.XtraGrid.Columns.GridColumn colkuerzel1;
        private DevExpress.XtraGrid.Columns.GridColumn colkuerzel2;
        private DevExpress.XtraGrid.Columns.GridColumn colkuerzel3;
    }
}
