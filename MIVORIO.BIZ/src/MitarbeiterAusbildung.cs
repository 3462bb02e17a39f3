/*
 * Computes an employee's next training number as the highest stored ausbildungsnr plus one.
 */
using System.Linq;
using Payroll.Model;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using MIVORIO.BIZ.Model;

namespace MIVORIO.BIZ
{
    public class MitarbeiterAusbildung
    {
        public static int GetNextNr(int makey)
        {
            // The int? cast makes Max yield null when there are no rows, which gives 1; stored
            // numbers 1, 2 and 5 give 6.
            return (from t in new XPQuery<sal_mitarbeiterausbildung>(XpoDefault.Session)
                    where t.key.fk_mitarbeiter.key_mitarbeiter == makey
                    select (int?)t.key.ausbildungsnr).Max().GetValueOrDefault() + 1;
        }
    }
}
