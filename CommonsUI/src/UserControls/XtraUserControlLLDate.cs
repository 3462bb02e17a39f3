/*
 * Offers one payroll run per calendar month, choosing from the runs that GetLohnläufeBisCurrent
 * returns. The list is built once in the constructor and bound to the editor in the Load handler.
 * No ValueMember is set, so EditValue holds the run object itself, and SetValue and GetValue pass
 * that object straight through. The editor text shows the selected run's month name and year.
 */
using System;
using System.Linq;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors;
using MIVORIO.BIZ;
using MIVORIO.BIZ.ioc;
using System.Collections.Generic;

namespace CommonsUI.UserControls
{
    public partial class XtraUserControlLLDate : UserControlBase
    {
        private readonly List<sal_firmaLohnlaeufe> _datasource;

        private readonly Lohnlauf _lohnlaufDao = Bootstrapper.GetInstance<Lohnlauf>();

        public XtraUserControlLLDate()
        {
            InitializeComponent();
            List<sal_firmaLohnlaeufe> lls = _lohnlaufDao.GetLohnläufeBisCurrent();
            gridLookUpEdit1.Modified += OnModified;
            // Runs are grouped by their year and month, and only the latest run of each month is
            // kept. For example, two runs in the same month become one entry, the later run. Each
            // group has at least one element, so FirstOrDefault never yields null here.
            _datasource = lls.GroupBy(x => $"{x.abrechnungsdatum:yyyy-MM}")
                .Select(g => g.OrderByDescending(x => x.abrechnungsdatum).FirstOrDefault()).ToList();
        }

        private void XtraUserControlLL_Load(object? sender, EventArgs e)
        {
            if (DesignMode)
            {
                return;
            }

            gridLookUpEdit1.Properties.DataSource = _datasource;
        }

        public BaseEdit GetControl()
        {
            return gridLookUpEdit1;
        }

        public void SetValue(sal_firmaLohnlaeufe ll)
        {
            gridLookUpEdit1.EditValue = ll;
        }

        public sal_firmaLohnlaeufe? GetValue()
        {
            // EditValue must be null or a sal_firmaLohnlaeufe, otherwise this cast throws.
            return (sal_firmaLohnlaeufe?)gridLookUpEdit1.EditValue;
        }

        private void gridLookUpEdit1_CustomDisplayText(object? sender, CustomDisplayTextEventArgs e)
        {
            if (DesignMode)
            {
                return;
            }

            sal_firmaLohnlaeufe? ll = GetValue();
            // The month name is formatted in the current culture. With no selection, the default
            // text is left unchanged.
            if (ll is not null) e.DisplayText = $"{ll.abrechnungsdatum:MMMM} {ll.abrechnungsdatum:yyyy}";
        }
    }
}
