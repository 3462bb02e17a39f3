/*
 * Abstract base for converters that turn a source of type T into yearly payout records. It keeps
 * the payout DAO passed in so that subclasses can use it.
 */
using System.Collections.Generic;
using MIVORIO.BIZ.Model;

namespace MIVORIO.BIZ.ISO20022
{
	abstract class ZahlungConverterBase<T> :IZahlungConverterType<T>
	{
		/// <returns>Liste mit neuem DB-Jahrauszahlung-Struktur</returns>
		public abstract List<sal_jahrauszahlung> ConvertData(T source, System.DateTime valuta, System.DateTime unterschrift, int lohnlaufKey);

        protected Jahrauszahlung _jahrAuszahlungDao;

        internal ZahlungConverterBase(Jahrauszahlung jahrAuszahlungDao)
        {
            _jahrAuszahlungDao = jahrAuszahlungDao;
        }
    }
}
