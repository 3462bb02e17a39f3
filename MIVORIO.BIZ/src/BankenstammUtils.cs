/*
 * Moves bank master data between the IBankenstammModel API shape and the persistent
 * sal_bankenstamm row: CopyAttributes writes model values onto a row, ConvertList wraps rows as
 * BankenstammModel, and BankenstammModelComparer compares models by a key the caller chooses, so
 * model lists can be matched with LINQ set operations or dictionaries.
 */
using MIVORIO.BIZ.Model;
using MIVORIO.BIZ.Model.API;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MIVORIO.BIZ
{
    /// <summary>
    ///  Utility class for the Bankenstamm
    /// </summary>
    public class BankenstammUtils
    {
        /// <summary>
        /// Copies values from the IBankenstammmodel objec tto the sal_bankenstamm object
        /// </summary>
        /// <param name="source">Source object to copy the values from</param>
        /// <param name="target">Target object where the values should be loaded into</param>
        public static void CopyAttributes(IBankenstammModel source, sal_bankenstamm target)
        {
            // Every listed field is overwritten, including the validity dates and isdeleted, even
            // when the source value is null; the row is not saved here.
            target.bcnummer = source.Bcnummer;
            target.filialid = source.Filialid;
            target.bankengruppe = source.Bankengruppe;
            target.sicnummer = source.Sicnummer;
            target.hauptsitz = source.Hauptsitz;
            // Bcart is stored as its text form, and a null Bcart leaves bcart null.
            target.bcart = source.Bcart?.ToString();
            target.sicteilnahme = source.Sicteilnahme;
            target.eurosicteilnahme = source.Eurosicteilnahme;
            target.sprachcode = source.Sprachcode;
            target.kurzbezeichnung = source.Kurzbezeichnung;
            target.Bank_Institut = source.Bank_Institut;
            target.Domizil_Quartier = source.Domizil_Quartier;
            target.Postadresse = source.Postadresse;
            target.plz = source.Plz;
            target.ort = source.Ort;
            target.ISOCode = source.IsoCode;
            target.Swift = source.Swift;
            target.fromdate = source.Fromdate;
            target.todate = source.Todate;
            target.isdeleted = source.IsDeleted;
        }

        public static List<IBankenstammModel> ConvertList(List<sal_bankenstamm> source)
        {
            // One model per row, in source order; the capacity matches the row count.
            var res = new List<IBankenstammModel>(source.Count);
            res.AddRange(source.Select(item => new BankenstammModel(item)));
            return res;
        }

        public class BankenstammModelComparer : IEqualityComparer<IBankenstammModel>
        {
            private readonly Func<IBankenstammModel, object> KeySelector;

            public BankenstammModelComparer(Func<IBankenstammModel, object> keySelector)
            {
                this.KeySelector = keySelector;
            }

            /// <summary>
            /// The same reference, or both null, counts as equal; exactly one null counts as
            /// different.
            /// </summary>
            public bool Equals(IBankenstammModel x, IBankenstammModel y)
            {
                if (object.ReferenceEquals(x, y))
                    return true;

                if (x == null || y == null)
                    return false;

                // Two models whose keys are both null count as equal;
                // GetHashCode returns 0 in that case.
                return object.Equals(KeySelector.Invoke(x), KeySelector.Invoke(y));
            }

            public int GetHashCode(IBankenstammModel obj)
            {
                // Equal keys give equal hashes, which keeps this consistent with Equals; the
                // selector runs twice when the key is not null.
                if (KeySelector.Invoke(obj) != null)
                    return KeySelector.Invoke(obj).GetHashCode();

                return 0;
            }
        }
    }


}
