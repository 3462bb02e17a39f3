/*
 * Offers a dropdown for picking one Lohnlauf, bound by its integer key. LoadData fills the lookup
 * from the data access object according to FilterMode and optionally keeps only DEFAULT-type
 * entries. It runs on the Load event outside design mode or on RefreshData, so FilterMode and
 * UseDefaultLLOnly must be set before loading to take effect. GetValue reads the selected key as
 * an int, with -1 for none. Each change reports that key to the SelectionChangedAction callback,
 * and GetLL turns it into a full record for the display text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Commons;
using Commons.API.i18n;
using CommonsUI.Decorators;
using CommonsUI.Properties;
using CommonsUI.UserControls.Notifications;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.DXErrorProvider;
using DevExpress.XtraGrid.Columns;
using MIVORIO.BIZ;
using MIVORIO.BIZ.ioc;
using MIVORIO.BIZ.Model;

namespace CommonsUI.UserControls
{
    public partial class XtraUserControlLL : UserControlBase
    {
        /// <summary>
        /// Receives the key from GetValue, so it gets -1 when the selection is cleared.
        /// </summary>
        private Action<int> _actionLLChanged;
        private bool _useDefaultLLOnly;
        private readonly Lohnlauf _lohnlaufDao = Bootstrapper.GetInstance<Lohnlauf>();
        public enum ShowMode
        {
            ALL,
            TILL_CURRENT_EXCLUSIVE,
            TILL_CURRENT_INCLUSIVE,
            NEXT_ONE
        }
        /// <summary>
        /// The DefaultValue attribute only informs the designer; the initializer below sets the
        /// actual default.
        /// </summary>
        [System.ComponentModel.DefaultValue(ShowMode.TILL_CURRENT_INCLUSIVE)]
        [System.ComponentModel.Description("Show all Lohnläufe if set to true, only till current one if not")]
        public ShowMode FilterMode { get; set; } = ShowMode.TILL_CURRENT_INCLUSIVE;

        public XtraUserControlLL()
        {
            InitializeComponent();
            gridLookUpEdit1.Modified += OnModified;
            gridLookUpEdit1.EditValueChanged += OnValueChnaged;

            new LookupEditClearButtonDecorator().Decorate(gridLookUpEdit1);
            new I18nGridViewDecorator(gridLookUpEdit1View).UseI18nBezeichnung(true).UseI18nKürzel(true);
        }

        /// <summary>
        /// Returns this so it can be chained after construction; the filter only applies at the
        /// next LoadData.
        /// </summary>
        public XtraUserControlLL UseDefaultLLOnly()
        {
            _useDefaultLLOnly = true;
            return this;
        }

        public void SelectionChangedAction(Action<int> action)
        {
            _actionLLChanged = action;
        }

        /// <summary>
        /// EditValueChanged also fires for changes made in code, so SetValue and SelectLatestLL
        /// trigger the callback too.
        /// </summary>
        private void OnValueChnaged(object sender, EventArgs e)
        {
            _actionLLChanged?.Invoke(GetValue());
        }

        /// <summary>
        /// Picks the last entry of the bound list, so the result depends on the order the data
        /// access object returns; for keys 3, 7, 12 it selects 12. Before any load the data source
        /// is not a list and nothing changes. An empty list sets -1, which GetValue reports as no
        /// selection.
        /// </summary>
        public void SelectLatestLL()
        {
            var determinateList = gridLookUpEdit1.Properties.DataSource as List<LohnLaufStruct>;
            if (determinateList != null)
            {
                int value = determinateList.LastOrDefault()?.Id ?? -1;
                gridLookUpEdit1.EditValue = value;
            }
        }

        private void XtraUserControlLL_Load(object sender, EventArgs e)
        {
            if (DesignMode)
            {
                return;
            }
            LoadData();
        }

        public void RefreshData()
        {
            LoadData();
        }

        private void LoadData()
        {
            List<LohnLaufStruct> determinatorList = new List<LohnLaufStruct>();
            switch (FilterMode)
            {
                case ShowMode.ALL:
                {
                    determinatorList = _lohnlaufDao.AllData().ToList()
                        .ConvertAll(x => new LohnLaufStruct(x));
                    break;
                }
                case ShowMode.TILL_CURRENT_INCLUSIVE:
                {
                    determinatorList = _lohnlaufDao.GetLohnläufeBisCurrent()
                        .ConvertAll(x => new LohnLaufStruct(x));
                    break;
                }
                case ShowMode.TILL_CURRENT_EXCLUSIVE:
                {
                    determinatorList = _lohnlaufDao.GetLohnläufeBisCurrentExklusiv()
                        .ConvertAll(x => new LohnLaufStruct(x));
                    break;
                }
                case ShowMode.NEXT_ONE:
                {
                    // Yields at most one entry; when there is no next run the list stays empty.
                    var next = _lohnlaufDao.GetNextLL(Lohnlauf.AktuellerKey);
                    if (next != null)
                    {
                        determinatorList = new LohnLaufStruct(next).AsList();
                    }
                    break;
                }
            }

            // Applied after the mode filter, so with NEXT_ONE a non-default next run leaves the
            // list empty.
            if (_useDefaultLLOnly)
            {
                determinatorList = determinatorList.Where(x => x.lohnlauftyp == Lohnlauf.LohnlaufTyp.DEFAULT)
                    .ToList();
            }

            gridLookUpEdit1.Properties.DataSource = determinatorList;
        }

        /// <summary>
        /// Zero and negative keys clear the selection: SetValue(-1) sets null, and GetValue then
        /// returns -1.
        /// </summary>
        public void SetValue(int value)
        {
            if (value > 0)
            {
                gridLookUpEdit1.EditValue = value;
                return;
            }
            gridLookUpEdit1.EditValue = null;
        }

        public sal_firmaLohnlaeufe GetLL()
        {
            int value = GetValue();
            if (value == -1)
            {
                return null;
            }
            return Lohnlauf.DataClass(value);
        }
        
        public int GetValue()
        {
            if (gridLookUpEdit1.EditValue is int value)
            {
                return value;
            }
            return -1;
        }

        private void gridLookUpEdit1_CustomDisplayText(object sender, CustomDisplayTextEventArgs e)
        {
            if (DesignMode)
            {
                return;
            }
            // Looks the record up on every display request; when the record or its date is
            // missing, the lookup's own text is kept. Otherwise the text shows the GetKuerzel
            // result, the month name and the four-digit year in the current culture, and
            // GetBezeichnung in brackets.
            var ll = GetLL();
            var abrechnungsdatum = ll?.abrechnungsdatum;
            if (abrechnungsdatum != null)
            {
                e.DisplayText = $"{ll.GetKuerzel()} - {abrechnungsdatum:MMMM}, {abrechnungsdatum:yyyy} [{ll.GetBezeichnung()}]";
            }
        }
    }
}
