/*
 * Holds a wage-type key paired with a nullable base key, both read from the composite key of a
 * sal_lohnartenIndividuelleBasen record. It also carries four label strings for the
 * I18nBezeichnung contract, which stay null until a caller sets them.
 */
using Commons.API.i18n;

namespace MIVORIO.BIZ.Model
{
    public class IndividualBaseSalaryItem:I18nBezeichnung
    {
        public IndividualBaseSalaryItem() {}
        
        public IndividualBaseSalaryItem(sal_lohnartenIndividuelleBasen source)
        {
            LohnartBasisKey = source.key.fk_basis;
            LohnartKey = source.key.fk_Lohnart;
        }
        
        public int? LohnartBasisKey { get; set; }
        public int LohnartKey { get; set; }

        public string Bezeichnung0 { get; set; }
        public string Bezeichnung1 { get; set; }
        public string Bezeichnung2 { get; set; }
        public string Bezeichnung3 { get; set; }
    }
}
