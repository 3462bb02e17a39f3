/*
 * Composite key struct whose two XPO-persisted reference fields map to the named columns.
 */
using DevExpress.Xpo;

namespace MIVORIO.BIZ
{
    public struct FSsal_firmakontoKey
    {
        [Persistent("fk_firmakontonr")]
        private sal_firmakonto fk_firmakontonr;

        [Persistent("fk_firmakontonrfirma")]
        public sal_firma fk_firmakontonrfirma;
    }
}
