using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo;
using Payroll.DataAccess.Extensions;

namespace MIVORIO.BIZ.Dao
{
	public partial class GlobalMutationenDao
	{
		/// <summary>
		/// Returns one MitarbeiterMitLc per data row of Mitarbeiter_AHV_Query, in the order the
		/// query returns them.
		/// </summary>
		public List<MitarbeiterMitLc> GetAhvMitarbeiter()
		{
			Logger.Debug("Getting AHV Mitarbeiter");
			using (var uow = new UnitOfWork())
			{
				// ExecuteQueryWithMetadata returns the column metadata in ResultSet[0] and the
				// data rows in ResultSet[1], so both indexes must stay in this order.
				var result = uow.ExecuteQueryWithMetadata(Mitarbeiter_AHV_Query);
				var columnNames = result.ResultSet[0].ColumnNames();
				// A result whose rows all carry at most one value counts as having no employees,
				// and an empty list is returned instead of mapping. When ResultSet[1] has no rows
				// at all, All is true and the list is also empty.
				if (result.ResultSet[1].Rows.All(r=>r.Values.Length<=1))
					return new List<MitarbeiterMitLc>();
				// Every field is looked up by column name, so a renamed or missing column gives
				// IndexOf -1 and fails inside the row getter. The ID column is read as a decimal
				// and cast to int.
				var list = result.ResultSet[1].Rows.Select(row => new
				{
					id = (int)row.GetDecimal(columnNames.IndexOf("ID")),
					personalnummer = row.GetString(columnNames.IndexOf("PERSONALNUMMER")),
					name = row.GetString(columnNames.IndexOf("NAME")),
					vorname = row.GetString(columnNames.IndexOf("VORNAME")),
					nationalitaet_von_person = row.GetString(columnNames.IndexOf("NATIONALITAET_VON_PERSON")),
					ahv_nr = row.GetString(columnNames.IndexOf("AHV_NR")),
					zivilstand = row.GetString(columnNames.IndexOf("ZIVILSTAND")),
					strasse = row.GetString(columnNames.IndexOf("STRASSE")),
					strasse_number = row.GetString(columnNames.IndexOf("STRASSE_NUMBER")),
					strasse_name = row.GetString(columnNames.IndexOf("STRASSE_NAME")),
					ort = row.GetString(columnNames.IndexOf("ORT")),
					plz = row.GetString(columnNames.IndexOf("PLZ")),
					stat_code = row.GetString(columnNames.IndexOf("STAT_CODE")),
					geburtsdatum = row.GetDateTime(columnNames.IndexOf("GEBURTSDATUM")),
					geschlecht = row.GetString(columnNames.IndexOf("GESCHLECHT")),
					quellensteuer = row.GetString(columnNames.IndexOf("QUELLENSTEUER")),
					kanton_jahr = row.GetString(columnNames.IndexOf("KANTON_JAHR")),
					kinder_anz = row.GetInt32(columnNames.IndexOf("KINDER_ANZ")),
					eintritt_von = row.GetDateTime(columnNames.IndexOf("EINTRITT_VON")),
					austritt_von = row.GetDateTime(columnNames.IndexOf("AUSTRITT_VON")),
				}).Select(l=>new MitarbeiterMitLc
				{
					Id = l.id,
					Personalnummer = l.personalnummer,
					Name = l.name,
					Vorname = l.vorname,
					Nationalität_Von_Mitarbeiter = l.nationalitaet_von_person,
					AhvNr = l.ahv_nr,
					Zivilstand = l.zivilstand,
					Strasse = l.strasse,
					Strassennummer = l.strasse_number,
					Strassenname = l.strasse_name,
					Ort = l.ort,
					Plz = l.plz,
					Bfs_Code = l.stat_code,
					Geburtsdatum = l.geburtsdatum,
					Geschlecht = l.geschlecht,
					Quellensteuer = l.quellensteuer,
					Kanton_Jahr = l.kanton_jahr,
					Kinder_Anzahl = l.kinder_anz,
					Eintrittsdatum = l.eintritt_von,
					Austrittsdatum = l.austritt_von,
				}).ToList();
				Logger.Debug($"Found {list.Count} AHV Mitarbeiter");
				return list;
			}
		}
	}
}
