/*
 * Loads the sal_zusatzfelderbezeichnungen rows of the current Firma, sorted by key ascending: keys
 * 4000 to 5000 when pers is true, otherwise 6000 to 7000, both ranges inclusive.
 */
using System.Collections.Generic;
using System.Linq;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;

namespace MIVORIO.BIZ
{
    public class Zusatzfelderbezeichnung
    {
        public List<sal_zusatzfelderbezeichnungen> Data(bool pers)
        {
            var bezeichnungen = new XPCollection<sal_zusatzfelderbezeichnungen>(XpoDefault.Session)
            {
                Criteria = CriteriaOperator.Parse(pers
                    ? $"key.key_zusatzfeld >= 4000 && key.key_zusatzfeld <= 5000 && key.fk_firma.key_firma={SessionManager.Current.Firma}"
                    : $"key.key_zusatzfeld >= 6000 && key.key_zusatzfeld <= 7000 && key.fk_firma.key_firma={SessionManager.Current.Firma}"
                ),
            };
            bezeichnungen.Sorting.Add(new SortProperty("key.key_zusatzfeld", DevExpress.Xpo.DB.SortingDirection.Ascending));

            // Reload runs the query, with criteria and sorting already set, against the data store
            // before the rows are copied into a new list.
            bezeichnungen.Reload();
            return bezeichnungen.ToList();
        }
    }
}
