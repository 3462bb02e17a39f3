/*
 * Converts a source of contravariant type T into sal_jahrauszahlung rows, using the valuta date,
 * the unterschrift date and a lohnlaufKey.
 */
using System.Collections.Generic;
using System;

namespace MIVORIO.BIZ.ISO20022
{
	internal interface IZahlungConverterType<in T>
	{
		List<sal_jahrauszahlung> ConvertData(T source, DateTime valuta, DateTime unterschrift, int lohnlaufKey);
	}
}
