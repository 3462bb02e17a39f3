/*
 * Creates an ISO 20022 XML processor for one payroll run, with a config that carries the requested
 * execution date and the selected payouts.
 */
using System;
using System.Collections.Generic;
using MIVORIO.BIZ.Model;

namespace MIVORIO.BIZ.ISO20022
{
	public class IsoXmlFactory
	{
        public static Iso20022XmlProcessor Build(IVersion version, DateTime reqExecDate, List<sal_jahrauszahlung> isoAuszahlungen, LohnLaufStruct ll)
		{
			var isoModelConfig = new IsoModelConfig(reqExecDate, ll)
			{
				SelectedAuszahlungen = isoAuszahlungen,
			};
			return new Iso20022XmlProcessor(isoModelConfig);
		}
	}
}
