/*
 * Reads sal_familienak records through sessions opened and disposed per call. It builds
 * key-to-insurance and key-to-name lookups, finds a key by trimmed name, and computes the next
 * free key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Commons;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using MIVORIO.BIZ.Connection;
using MIVORIO.BIZ.Model;

namespace MIVORIO.BIZ
{
	public class FamilienAK : Basis
	{
		public Dictionary<int, int> GetFakInsuranceMappings()
		{
			using (var s = new Session())
			{
				// Records without a linked insurance are left out of the mapping.
				return new XPCollection<sal_familienak>(s).ToList()
					.Where(x => x.fk_versicherung != null).ToDictionary(x => x.key_familienak,
						y => y.fk_versicherung.key_versicherung);
			}
		}

		public int GetId(string canton)
		{
			using (var s = new Session())
			{
				// Both the stored and the given name are trimmed, so padded names still match.
				var f = new XPCollection<sal_familienak>(s, CriteriaOperator.Parse("TRIM(bezeichnung) == ?", canton.SecureTrim()));
				// Returns 0 when no record matches.
				return f.FirstOrDefault()?.key_familienak ?? 0;
			}
		}

		public Dictionary<int, string> GetFakMappings()
		{
			using (var s = new Session())
			{
				return new XPCollection<sal_familienak>(s).ToList().ToDictionary(x => x.key_familienak,
					y => y.bezeichnung.SecureTrim());
			}
		}

		public override int GetUniqueKey(Session session = null)
		{
			session = session ?? XpoDefault.Session;
			int result = -1;

			result = DBHelper.GetUNIQUEKey("sal_familienak");
			if (result == -1)
			{
				object queryResult = new XPQuery<sal_familienak>(session).Max(t => t.key_familienak);
				
				if (queryResult == null)
					throw new Exception("ERROR by GetUniqueKey() sal_familienak");
				
				result = (int) queryResult + 1;

			}
			return result;
		}
	}
}
