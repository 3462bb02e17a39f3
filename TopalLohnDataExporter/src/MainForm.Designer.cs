namespace TopalLohnDataExporter
{
    partial class MainForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.labelControlTitle = new DevExpress.XtraEditors.LabelControl();
            this.splitContainerControl1 = new DevExpress.XtraEditors.SplitContainerControl();
            this.groupControlDBConnection = new DevExpress.XtraEditors.GroupControl();
            this.textEditDatenbank = new DevExpress.XtraEditors.TextEdit();
            this.labelControlDbName = new DevExpress.XtraEditors.LabelControl();
            this.labelControlName = new DevExpress.XtraEditors.LabelControl();
            this.textEditServer = new DevExpress.XtraEditors.TextEdit();
            this.textEditPassword = new DevExpress.XtraEditors.TextEdit();
            this.checkEditIS = new DevExpress.XtraEditors.CheckEdit();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.textEditUserDB = new DevExpress.XtraEditors.TextEdit();
            this.labelControlUserPwd = new DevExpress.XtraEditors.LabelControl();
            this.simpleButtonCheck = new DevExpress.XtraEditors.SimpleButton();
            this.labelControlUserDB = new DevExpress.XtraEditors.LabelControl();
            this.simpleButtonTableExport = new DevExpress.XtraEditors.SimpleButton();
            this.gridControlPers = new DevExpress.XtraGrid.GridControl();
            this.gridViewPers = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.colPersNr = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colPersName = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colPersVorname = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colStrasse = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colPlz = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colOrt = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colErrors = new DevExpress.XtraGrid.Columns.GridColumn();
            this.repositoryItemCheckEditImported = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.dropDownButtonExport = new DevExpress.XtraEditors.DropDownButton();
            this.popupMenuButtonExport = new DevExpress.XtraBars.PopupMenu(this.components);
            this.barButtonItemExportJson = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemExportXml = new DevExpress.XtraBars.BarButtonItem();
            this.barManager1 = new DevExpress.XtraBars.BarManager(this.components);
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.simpleButtonRead = new DevExpress.XtraEditors.SimpleButton();
            this.adornerUIManager1 = new DevExpress.Utils.VisualEffects.AdornerUIManager(this.components);
            this.validationHintDatabase = new DevExpress.Utils.VisualEffects.ValidationHint();
            this.validationHintDbServer = new DevExpress.Utils.VisualEffects.ValidationHint();
            this.validationHintUser = new DevExpress.Utils.VisualEffects.ValidationHint();
            this.splitContainerControl2 = new DevExpress.XtraEditors.SplitContainerControl();
            this.memoEditLog = new DevExpress.XtraEditors.MemoEdit();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl1.Panel1)).BeginInit();
            this.splitContainerControl1.Panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl1.Panel2)).BeginInit();
            this.splitContainerControl1.Panel2.SuspendLayout();
            this.splitContainerControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.groupControlDBConnection)).BeginInit();
            this.groupControlDBConnection.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textEditDatenbank.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditServer.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditPassword.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditIS.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditUserDB.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridControlPers)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewPers)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEditImported)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenuButtonExport)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.adornerUIManager1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl2.Panel1)).BeginInit();
            this.splitContainerControl2.Panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl2.Panel2)).BeginInit();
            this.splitContainerControl2.Panel2.SuspendLayout();
            this.splitContainerControl2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.memoEditLog.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // labelControlTitle
            // 
            this.labelControlTitle.Appearance.BackColor = System.Drawing.SystemColors.GradientInactiveCaption;
            this.labelControlTitle.Appearance.BackColor2 = System.Drawing.SystemColors.GradientActiveCaption;
            this.labelControlTitle.Appearance.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Bold);
            this.labelControlTitle.Appearance.Options.UseBackColor = true;
            this.labelControlTitle.Appearance.Options.UseFont = true;
            this.labelControlTitle.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.labelControlTitle.Dock = System.Windows.Forms.DockStyle.Top;
            this.labelControlTitle.Location = new System.Drawing.Point(0, 0);
            this.labelControlTitle.Name = "labelControlTitle";
            this.labelControlTitle.Padding = new System.Windows.Forms.Padding(10);
            this.labelControlTitle.Size = new System.Drawing.Size(1014, 49);
            this.labelControlTitle.TabIndex = 122;
            this.labelControlTitle.Text = "Stammdaten aus Topal Lohn exportieren";
            // 
            // splitContainerControl1
            // 
            this.splitContainerControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainerControl1.Location = new System.Drawing.Point(0, 0);
            this.splitContainerControl1.Name = "splitContainerControl1";
            this.splitContainerControl1.Panel1.Controls.Add(this.groupControlDBConnection);
            this.splitContainerControl1.Panel1.Controls.Add(this.labelControlUserPwd);
            this.splitContainerControl1.Panel1.Controls.Add(this.simpleButtonCheck);
            this.splitContainerControl1.Panel1.Controls.Add(this.labelControlUserDB);
            this.splitContainerControl1.Panel1.Text = "Panel1";
            this.splitContainerControl1.Panel2.Controls.Add(this.simpleButtonTableExport);
            this.splitContainerControl1.Panel2.Controls.Add(this.gridControlPers);
            this.splitContainerControl1.Panel2.Controls.Add(this.dropDownButtonExport);
            this.splitContainerControl1.Panel2.Controls.Add(this.simpleButtonRead);
            this.splitContainerControl1.Panel2.Text = "Panel2";
            this.splitContainerControl1.Size = new System.Drawing.Size(1014, 489);
            this.splitContainerControl1.SplitterPosition = 287;
            this.splitContainerControl1.TabIndex = 123;
            // 
            // groupControlDBConnection
            // 
            this.groupControlDBConnection.AppearanceCaption.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.groupControlDBConnection.AppearanceCaption.Options.UseFont = true;
            this.groupControlDBConnection.Controls.Add(this.textEditDatenbank);
            this.groupControlDBConnection.Controls.Add(this.labelControlDbName);
            this.groupControlDBConnection.Controls.Add(this.labelControlName);
            this.groupControlDBConnection.Controls.Add(this.textEditServer);
            this.groupControlDBConnection.Controls.Add(this.textEditPassword);
            this.groupControlDBConnection.Controls.Add(this.checkEditIS);
            this.groupControlDBConnection.Controls.Add(this.labelControl1);
            this.groupControlDBConnection.Controls.Add(this.labelControl2);
            this.groupControlDBConnection.Controls.Add(this.textEditUserDB);
            this.groupControlDBConnection.Location = new System.Drawing.Point(2, 4);
            this.groupControlDBConnection.Name = "groupControlDBConnection";
            this.groupControlDBConnection.Size = new System.Drawing.Size(285, 253);
            this.groupControlDBConnection.TabIndex = 25;
            this.groupControlDBConnection.Text = "Datenbankverbindung";
            // 
            // textEditDatenbank
            // 
            this.textEditDatenbank.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textEditDatenbank.Location = new System.Drawing.Point(10, 98);
            this.textEditDatenbank.Name = "textEditDatenbank";
            this.textEditDatenbank.Size = new System.Drawing.Size(270, 22);
            this.textEditDatenbank.TabIndex = 2;
            // 
            // labelControlDbName
            // 
            this.labelControlDbName.Location = new System.Drawing.Point(10, 79);
            this.labelControlDbName.Name = "labelControlDbName";
            this.labelControlDbName.Size = new System.Drawing.Size(58, 13);
            this.labelControlDbName.TabIndex = 24;
            this.labelControlDbName.Text = "Datenbank*";
            // 
            // labelControlName
            // 
            this.labelControlName.Location = new System.Drawing.Point(10, 32);
            this.labelControlName.Name = "labelControlName";
            this.labelControlName.Size = new System.Drawing.Size(119, 13);
            this.labelControlName.TabIndex = 16;
            this.labelControlName.Text = "Datenbankserver Name*";
            // 
            // textEditServer
            // 
            this.textEditServer.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textEditServer.Location = new System.Drawing.Point(10, 51);
            this.textEditServer.Name = "textEditServer";
            this.textEditServer.Size = new System.Drawing.Size(271, 22);
            this.textEditServer.TabIndex = 1;
            this.textEditServer.EditValueChanged += new System.EventHandler(this.textEditServer_EditValueChanged);
            // 
            // textEditPassword
            // 
            this.textEditPassword.Location = new System.Drawing.Point(10, 218);
            this.textEditPassword.Name = "textEditPassword";
            this.textEditPassword.Properties.UseSystemPasswordChar = true;
            this.textEditPassword.Size = new System.Drawing.Size(174, 22);
            this.textEditPassword.TabIndex = 5;
            // 
            // checkEditIS
            // 
            this.checkEditIS.Location = new System.Drawing.Point(10, 126);
            this.checkEditIS.Name = "checkEditIS";
            this.checkEditIS.Properties.Caption = "Integrated Security";
            this.checkEditIS.Size = new System.Drawing.Size(220, 20);
            this.checkEditIS.TabIndex = 3;
            this.checkEditIS.CheckedChanged += new System.EventHandler(this.checkEditIS_CheckedChanged);
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(10, 199);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(44, 13);
            this.labelControl1.TabIndex = 22;
            this.labelControl1.Text = "Passwort";
            // 
            // labelControl2
            // 
            this.labelControl2.Location = new System.Drawing.Point(10, 152);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(39, 13);
            this.labelControl2.TabIndex = 19;
            this.labelControl2.Text = "Login(*)";
            // 
            // textEditUserDB
            // 
            this.textEditUserDB.Location = new System.Drawing.Point(10, 171);
            this.textEditUserDB.Name = "textEditUserDB";
            this.textEditUserDB.Size = new System.Drawing.Size(174, 22);
            this.textEditUserDB.TabIndex = 4;
            // 
            // labelControlUserPwd
            // 
            this.labelControlUserPwd.Location = new System.Drawing.Point(-59, 119);
            this.labelControlUserPwd.Name = "labelControlUserPwd";
            this.labelControlUserPwd.Size = new System.Drawing.Size(44, 13);
            this.labelControlUserPwd.TabIndex = 15;
            this.labelControlUserPwd.Text = "Passwort";
            // 
            // simpleButtonCheck
            // 
            this.simpleButtonCheck.ImageOptions.ImageToTextAlignment = DevExpress.XtraEditors.ImageAlignToText.RightCenter;
            this.simpleButtonCheck.ImageOptions.ImageToTextIndent = 20;
            this.simpleButtonCheck.ImageOptions.Location = DevExpress.XtraEditors.ImageLocation.MiddleLeft;
            this.simpleButtonCheck.Location = new System.Drawing.Point(114, 263);
            this.simpleButtonCheck.Name = "simpleButtonCheck";
            this.simpleButtonCheck.Size = new System.Drawing.Size(173, 26);
            this.simpleButtonCheck.TabIndex = 6;
            this.simpleButtonCheck.Text = "Verbindung überprüfen";
            this.simpleButtonCheck.ToolTip = "Verbindung überprüfen";
            this.simpleButtonCheck.Click += new System.EventHandler(this.simpleButtonCheck_Click);
            // 
            // labelControlUserDB
            // 
            this.labelControlUserDB.Location = new System.Drawing.Point(-59, 72);
            this.labelControlUserDB.Name = "labelControlUserDB";
            this.labelControlUserDB.Size = new System.Drawing.Size(25, 13);
            this.labelControlUserDB.TabIndex = 12;
            this.labelControlUserDB.Text = "Login";
            // 
            // simpleButtonTableExport
            // 
            this.simpleButtonTableExport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.simpleButtonTableExport.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("simpleButtonTableExport.ImageOptions.SvgImage")));
            this.simpleButtonTableExport.ImageOptions.SvgImageSize = new System.Drawing.Size(20, 20);
            this.simpleButtonTableExport.Location = new System.Drawing.Point(567, 33);
            this.simpleButtonTableExport.Name = "simpleButtonTableExport";
            this.simpleButtonTableExport.Size = new System.Drawing.Size(136, 23);
            this.simpleButtonTableExport.TabIndex = 3;
            this.simpleButtonTableExport.Text = "Tabelle exportieren";
            this.simpleButtonTableExport.Click += new System.EventHandler(this.simpleButtonTableExport_Click);
            // 
            // gridControlPers
            // 
            this.gridControlPers.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gridControlPers.DataSource = typeof(ImportExportService.API.Model.ImportExportDataItem);
            this.gridControlPers.EmbeddedNavigator.Buttons.Append.Hint = null;
            this.gridControlPers.EmbeddedNavigator.Buttons.Append.Visible = false;
            this.gridControlPers.EmbeddedNavigator.Buttons.CancelEdit.Hint = null;
            this.gridControlPers.EmbeddedNavigator.Buttons.CancelEdit.Visible = false;
            this.gridControlPers.EmbeddedNavigator.Buttons.Edit.Hint = null;
            this.gridControlPers.EmbeddedNavigator.Buttons.Edit.Visible = false;
            this.gridControlPers.EmbeddedNavigator.Buttons.EndEdit.Hint = null;
            this.gridControlPers.EmbeddedNavigator.Buttons.EndEdit.Visible = false;
            this.gridControlPers.EmbeddedNavigator.Buttons.Remove.Hint = null;
            this.gridControlPers.EmbeddedNavigator.Buttons.Remove.Visible = false;
            this.gridControlPers.Location = new System.Drawing.Point(8, 62);
            this.gridControlPers.MainView = this.gridViewPers;
            this.gridControlPers.Name = "gridControlPers";
            this.gridControlPers.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemCheckEditImported});
            this.gridControlPers.Size = new System.Drawing.Size(695, 424);
            this.gridControlPers.TabIndex = 4;
            this.gridControlPers.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridViewPers});
            // 
            // gridViewPers
            // 
            this.gridViewPers.ColumnPanelRowHeight = 35;
            this.gridViewPers.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.colPersNr,
            this.colPersName,
            this.colPersVorname,
            this.colStrasse,
            this.colPlz,
            this.colOrt,
            this.colErrors});
            this.gridViewPers.GridControl = this.gridControlPers;
            this.gridViewPers.Name = "gridViewPers";
            this.gridViewPers.OptionsBehavior.Editable = false;
            this.gridViewPers.OptionsCustomization.AllowGroup = false;
            this.gridViewPers.OptionsSelection.MultiSelect = true;
            this.gridViewPers.OptionsSelection.MultiSelectMode = DevExpress.XtraGrid.Views.Grid.GridMultiSelectMode.CheckBoxRowSelect;
            this.gridViewPers.OptionsView.ShowGroupPanel = false;
            this.gridViewPers.OptionsView.ShowHorizontalLines = DevExpress.Utils.DefaultBoolean.False;
            this.gridViewPers.OptionsView.ShowIndicator = false;
            this.gridViewPers.RowHeight = 25;
            this.gridViewPers.RowStyle += new DevExpress.XtraGrid.Views.Grid.RowStyleEventHandler(this.gridViewWPers_RowStyle);
            this.gridViewPers.SelectionChanged += new DevExpress.Data.SelectionChangedEventHandler(this.gridViewPers_SelectionChanged);
            this.gridViewPers.CustomUnboundColumnData += new DevExpress.XtraGrid.Views.Base.CustomColumnDataEventHandler(this.gridViewPers_CustomUnboundColumnData);
            // 
            // colPersNr
            // 
            this.colPersNr.Caption = "Pers.Nr.";
            this.colPersNr.FieldName = "Person.PersNr";
            this.colPersNr.Name = "colPersNr";
            this.colPersNr.Visible = true;
            this.colPersNr.VisibleIndex = 1;
            this.colPersNr.Width = 114;
            // 
            // colPersName
            // 
            this.colPersName.Caption = "Name";
            this.colPersName.FieldName = "Person.Name";
            this.colPersName.Name = "colPersName";
            this.colPersName.Visible = true;
            this.colPersName.VisibleIndex = 2;
            this.colPersName.Width = 147;
            // 
            // colPersVorname
            // 
            this.colPersVorname.Caption = "Vorname";
            this.colPersVorname.FieldName = "Person.Vorname";
            this.colPersVorname.Name = "colPersVorname";
            this.colPersVorname.Visible = true;
            this.colPersVorname.VisibleIndex = 3;
            this.colPersVorname.Width = 155;
            // 
            // colStrasse
            // 
            this.colStrasse.Caption = "Strasse";
            this.colStrasse.FieldName = "Person.Lohnblattadresse.Strasse";
            this.colStrasse.Name = "colStrasse";
            this.colStrasse.Width = 180;
            // 
            // colPlz
            // 
            this.colPlz.Caption = "PLZ";
            this.colPlz.FieldName = "Person.Lohnblattadresse.Plz";
            this.colPlz.Name = "colPlz";
            this.colPlz.Visible = true;
            this.colPlz.VisibleIndex = 4;
            this.colPlz.Width = 118;
            // 
            // colOrt
            // 
            this.colOrt.Caption = "Ortschaft";
            this.colOrt.FieldName = "Person.Lohnblattadresse.Ortschaft";
            this.colOrt.Name = "colOrt";
            this.colOrt.Visible = true;
            this.colOrt.VisibleIndex = 5;
            this.colOrt.Width = 173;
            // 
            // colErrors
            // 
            this.colErrors.Caption = "Fehler";
            this.colErrors.FieldName = "colErrors";
            this.colErrors.Name = "colErrors";
            this.colErrors.UnboundType = DevExpress.Data.UnboundColumnType.String;
            this.colErrors.Visible = true;
            this.colErrors.VisibleIndex = 6;
            this.colErrors.Width = 394;
            // 
            // repositoryItemCheckEditImported
            // 
            this.repositoryItemCheckEditImported.AutoHeight = false;
            this.repositoryItemCheckEditImported.Name = "repositoryItemCheckEditImported";
            // 
            // dropDownButtonExport
            // 
            this.dropDownButtonExport.DropDownArrowStyle = DevExpress.XtraEditors.DropDownArrowStyle.Hide;
            this.dropDownButtonExport.DropDownControl = this.popupMenuButtonExport;
            this.dropDownButtonExport.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("dropDownButtonExport.ImageOptions.SvgImage")));
            this.dropDownButtonExport.ImageOptions.SvgImageSize = new System.Drawing.Size(20, 20);
            this.dropDownButtonExport.Location = new System.Drawing.Point(149, 30);
            this.dropDownButtonExport.Name = "dropDownButtonExport";
            this.dropDownButtonExport.Size = new System.Drawing.Size(166, 26);
            this.dropDownButtonExport.TabIndex = 2;
            this.dropDownButtonExport.Text = "Daten exportieren";
            // 
            // popupMenuButtonExport
            // 
            this.popupMenuButtonExport.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemExportJson),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemExportXml)});
            this.popupMenuButtonExport.Manager = this.barManager1;
            this.popupMenuButtonExport.Name = "popupMenuButtonExport";
            // 
            // barButtonItemExportJson
            // 
            this.barButtonItemExportJson.Caption = "Json Export";
            this.barButtonItemExportJson.Id = 0;
            this.barButtonItemExportJson.Name = "barButtonItemExportJson";
            this.barButtonItemExportJson.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonItemExportJson_ItemClick);
            // 
            // barButtonItemExportXml
            // 
            this.barButtonItemExportXml.Caption = "Xml Export";
            this.barButtonItemExportXml.Id = 1;
            this.barButtonItemExportXml.Name = "barButtonItemExportXml";
            this.barButtonItemExportXml.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonItemExportXml_ItemClick);
            // 
            // barManager1
            // 
            this.barManager1.DockControls.Add(this.barDockControlTop);
            this.barManager1.DockControls.Add(this.barDockControlBottom);
            this.barManager1.DockControls.Add(this.barDockControlLeft);
            this.barManager1.DockControls.Add(this.barDockControlRight);
            this.barManager1.Form = this;
            this.barManager1.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.barButtonItemExportJson,
            this.barButtonItemExportXml});
            this.barManager1.MaxItemId = 3;
            // 
            // barDockControlTop
            // 
            this.barDockControlTop.CausesValidation = false;
            this.barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.barDockControlTop.Location = new System.Drawing.Point(0, 0);
            this.barDockControlTop.Manager = this.barManager1;
            this.barDockControlTop.Size = new System.Drawing.Size(1014, 0);
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.barDockControlBottom.Location = new System.Drawing.Point(0, 720);
            this.barDockControlBottom.Manager = this.barManager1;
            this.barDockControlBottom.Size = new System.Drawing.Size(1014, 0);
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.barDockControlLeft.Location = new System.Drawing.Point(0, 0);
            this.barDockControlLeft.Manager = this.barManager1;
            this.barDockControlLeft.Size = new System.Drawing.Size(0, 720);
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.barDockControlRight.Location = new System.Drawing.Point(1014, 0);
            this.barDockControlRight.Manager = this.barManager1;
            this.barDockControlRight.Size = new System.Drawing.Size(0, 720);
            // 
            // simpleButtonRead
            // 
            this.simpleButtonRead.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("simpleButtonRead.ImageOptions.SvgImage")));
            this.simpleButtonRead.ImageOptions.SvgImageSize = new System.Drawing.Size(20, 20);
            this.simpleButtonRead.Location = new System.Drawing.Point(8, 30);
            this.simpleButtonRead.Name = "simpleButtonRead";
            this.simpleButtonRead.Size = new System.Drawing.Size(135, 26);
            this.simpleButtonRead.TabIndex = 1;
            this.simpleButtonRead.Text = "Daten einlesen";
            this.simpleButtonRead.Click += new System.EventHandler(this.simpleButtonRead_Click);
            // 
            // adornerUIManager1
            // 
            this.adornerUIManager1.Elements.Add(this.validationHintDatabase);
            this.adornerUIManager1.Elements.Add(this.validationHintDbServer);
            this.adornerUIManager1.Elements.Add(this.validationHintUser);
            this.adornerUIManager1.Owner = this;
            // 
            // validationHintDatabase
            // 
            this.validationHintDatabase.TargetElement = this.textEditDatenbank;
            // 
            // validationHintDbServer
            // 
            this.validationHintDbServer.TargetElement = this.textEditServer;
            // 
            // validationHintUser
            // 
            this.validationHintUser.TargetElement = this.textEditUserDB;
            // 
            // splitContainerControl2
            // 
            this.splitContainerControl2.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.splitContainerControl2.Horizontal = false;
            this.splitContainerControl2.Location = new System.Drawing.Point(0, 55);
            this.splitContainerControl2.Name = "splitContainerControl2";
            this.splitContainerControl2.Panel1.Controls.Add(this.splitContainerControl1);
            this.splitContainerControl2.Panel1.Text = "Panel1";
            this.splitContainerControl2.Panel2.Controls.Add(this.memoEditLog);
            this.splitContainerControl2.Panel2.Text = "Panel2";
            this.splitContainerControl2.Size = new System.Drawing.Size(1014, 665);
            this.splitContainerControl2.SplitterPosition = 489;
            this.splitContainerControl2.TabIndex = 128;
            // 
            // memoEditLog
            // 
            this.memoEditLog.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.memoEditLog.Location = new System.Drawing.Point(12, 0);
            this.memoEditLog.MenuManager = this.barManager1;
            this.memoEditLog.Name = "memoEditLog";
            this.memoEditLog.Properties.ReadOnly = true;
            this.memoEditLog.Size = new System.Drawing.Size(990, 152);
            this.memoEditLog.TabIndex = 0;
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1014, 720);
            this.Controls.Add(this.splitContainerControl2);
            this.Controls.Add(this.labelControlTitle);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.IconOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("MainForm.IconOptions.SvgImage")));
            this.Name = "MainForm";
            this.Text = "Topal Lohn Data Exporter";
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl1.Panel1)).EndInit();
            this.splitContainerControl1.Panel1.ResumeLayout(false);
            this.splitContainerControl1.Panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl1.Panel2)).EndInit();
            this.splitContainerControl1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl1)).EndInit();
            this.splitContainerControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.groupControlDBConnection)).EndInit();
            this.groupControlDBConnection.ResumeLayout(false);
            this.groupControlDBConnection.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textEditDatenbank.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditServer.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditPassword.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditIS.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditUserDB.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridControlPers)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewPers)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEditImported)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenuButtonExport)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.adornerUIManager1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl2.Panel1)).EndInit();
            this.splitContainerControl2.Panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl2.Panel2)).EndInit();
            this.splitContainerControl2.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl2)).EndInit();
            this.splitContainerControl2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.memoEditLog.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private DevExpress.XtraEditors.LabelControl labelControlTitle;
        private DevExpress.XtraEditors.SplitContainerControl splitContainerControl1;
        private DevExpress.XtraEditors.LabelControl labelControlUserPwd;
        private DevExpress.XtraEditors.LabelControl labelControlUserDB;
        private DevExpress.XtraEditors.SimpleButton simpleButtonCheck;
        private DevExpress.XtraEditors.CheckEdit checkEditIS;
        private DevExpress.XtraEditors.TextEdit textEditPassword;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.TextEdit textEditUserDB;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private DevExpress.XtraEditors.TextEdit textEditServer;
        private DevExpress.XtraEditors.LabelControl labelControlName;
        private DevExpress.XtraEditors.SimpleButton simpleButtonRead;
        private DevExpress.XtraEditors.DropDownButton dropDownButtonExport;
        private DevExpress.XtraBars.PopupMenu popupMenuButtonExport;
        private DevExpress.XtraBars.BarButtonItem barButtonItemExportJson;
        private DevExpress.XtraBars.BarButtonItem barButtonItemExportXml;
        private DevExpress.XtraBars.BarManager barManager1;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private DevExpress.XtraEditors.GroupControl groupControlDBConnection;
        private DevExpress.XtraEditors.TextEdit textEditDatenbank;
        private DevExpress.XtraEditors.LabelControl labelControlDbName;
        private DevExpress.Utils.VisualEffects.AdornerUIManager adornerUIManager1;
        private DevExpress.Utils.VisualEffects.ValidationHint validationHintDatabase;
        private DevExpress.Utils.VisualEffects.ValidationHint validationHintDbServer;
        private DevExpress.Utils.VisualEffects.ValidationHint validationHintUser;
        private DevExpress.XtraGrid.GridControl gridControlPers;
        private DevExpress.XtraGrid.Views.Grid.GridView gridViewPers;
        private DevExpress.XtraGrid.Columns.GridColumn colPersNr;
        private DevExpress.XtraGrid.Columns.GridColumn colPersName;
        private DevExpress.XtraGrid.Columns.GridColumn colPersVorname;
        private DevExpress.XtraGrid.Columns.GridColumn colStrasse;
        private DevExpress.XtraGrid.Columns.GridColumn colPlz;
        private DevExpress.XtraGrid.Columns.GridColumn colOrt;
        private DevExpress.XtraGrid.Columns.GridColumn colErrors;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit repositoryItemCheckEditImported;
        private DevExpress.XtraEditors.SplitContainerControl splitContainerControl2;
        private DevExpress.XtraEditors.MemoEdit memoEditLog;
        private DevExpress.XtraEditors.SimpleButton simpleButtonTableExport;
    }
}
