/*
 * Holds one bank master record, built from either a stored sal_bankenstamm row or a dictionary of
 * text chunks keyed by ChunkType. The row constructor passes each text column through SecureTrim
 * and copies dates, insert data and the deleted flag. The chunk constructor takes most values as
 * given and derives the current clearing number and a default country code. Each path fills only
 * its own subset of properties, and the rest keep their type defaults.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using Commons;
using MIVORIO.BIZ.Model.API;

namespace MIVORIO.BIZ.Model
{
	public class BankenstammModel : IBankenstammModel
	{
		/// <summary>
		/// Leaves every property at its default, for callers that set them one by one.
		/// </summary>
		public BankenstammModel()
		{
		}

		public BankenstammModel(sal_bankenstamm source)
		{
			Id = source.key_bank;
			Bcnummer = source.bcnummer.SecureTrim();
			Filialid = source.filialid.SecureTrim();
			Bankengruppe = source.bankengruppe.SecureTrim();
			Sicnummer = source.sicnummer.SecureTrim();
			Hauptsitz = source.hauptsitz.SecureTrim();

			// Only a null bcart maps to null; any other value is trimmed and parsed with
			// int.Parse, which throws FormatException if it is not an integer.
			this.Bcart = source.bcart == null ? (int?)null : int.Parse(source.bcart.SecureTrim());

			Sicteilnahme = source.sicteilnahme.SecureTrim();
			Eurosicteilnahme = source.eurosicteilnahme.SecureTrim();
			Sprachcode = source.sprachcode.SecureTrim();
			Kurzbezeichnung = source.kurzbezeichnung.SecureTrim();
			Bank_Institut = source.Bank_Institut.SecureTrim();
			Domizil_Quartier = source.Domizil_Quartier.SecureTrim();
			Postadresse = source.Postadresse.SecureTrim();
			Plz = source.plz.SecureTrim();
			Ort = source.ort.SecureTrim();
			IsoCode = source.ISOCode.SecureTrim();
			Swift = source.Swift.SecureTrim();

			Fromdate = source.fromdate;
			Todate = source.todate;

			Insertdate = source.insertdate;
			Insertuser = source.insertuser.SecureTrim();
			Insertmachine = source.insertmachine.SecureTrim();
			IsDeleted = source.isdeleted;
		}

		/// <summary>
		/// Every ChunkType read below must be present as a key, since the dictionary indexer throws
		/// KeyNotFoundException for a missing one; Id, Todate, the insert fields and Sicteilnahme
		/// are not set here.
		/// </summary>
		public BankenstammModel(IDictionary<ChunkType, string> source)
		{
			Bankengruppe = source[ChunkType.Gruppe];
			Bcnummer = source[ChunkType.BCNr];
			Filialid = source[ChunkType.FilialID];
			BCNummerNeu = source[ChunkType.BCNrNeu];
			// Prefers the new number when it has any non-whitespace text and otherwise falls back
			// to the old one: BCNr "100" with a blank BCNrNeu gives "100", while BCNrNeu "200"
			// gives "200".
			AktuellBCNr = string.IsNullOrWhiteSpace(source[ChunkType.BCNrNeu]) ? source[ChunkType.BCNr] : source[ChunkType.BCNrNeu];
			Sicnummer = source[ChunkType.SICNr];
			Hauptsitz = source[ChunkType.Hauptsitz];
			this.Bcart = source[ChunkType.BCArt] == null ? (int?)null : int.Parse(source[ChunkType.BCArt].SecureTrim());
			// GueltigAb must be exactly eight digits in year, month, day order, or ParseExact
			// throws FormatException.
			Fromdate = DateTime.ParseExact(source[ChunkType.GueltigAb], "yyyyMMdd", CultureInfo.InvariantCulture);

			SIC = source[ChunkType.SIC];
			Eurosicteilnahme = source[ChunkType.euroSIC];
			Sprachcode = source[ChunkType.Sprache];
			Kurzbezeichnung = source[ChunkType.Kurzbez];
			Bank_Institut = source[ChunkType.BankInstitut];
			Domizil_Quartier = source[ChunkType.Domizil];
			Postadresse = source[ChunkType.Postadresse];
			Plz = source[ChunkType.PLZ];
			Ort = source[ChunkType.Ort];
			Telefon = source[ChunkType.Telefon];
			Fax = source[ChunkType.Fax];
			Vorwahl = source[ChunkType.Vorwahl];
			// A null, empty or whitespace Landcode becomes "CH".
			IsoCode = string.IsNullOrWhiteSpace(source[ChunkType.Landcode]) ? "CH" : source[ChunkType.Landcode];
			PostKonto = source[ChunkType.Postkonto];
			Swift = source[ChunkType.SWIFT];
		}

		public int Id { get; set; }
		public string Bcnummer { get; set; }
		public string Filialid { get; set; }
		public string Bankengruppe { get; set; }
		public string Sicnummer { get; set; }
		public string Hauptsitz { get; set; }
		public int? Bcart { get; set; }
		public string Sicteilnahme { get; set; }
		public string Eurosicteilnahme { get; set; }
		public string Sprachcode { get; set; }
		public string Kurzbezeichnung { get; set; }
		public string Bank_Institut { get; set; }
		public string Domizil_Quartier { get; set; }
		public string Postadresse { get; set; }
		public string Plz { get; set; }
		public string Ort { get; set; }
		public string IsoCode { get; set; }
		public string Swift { get; set; }
		public DateTime Fromdate { get; set; }
		public DateTime Todate { get; set; }
		public DateTime Insertdate { get; set; }
		public string Insertuser { get; set; }
		public string Insertmachine { get; set; }
		public bool IsDeleted { get; set; }

		public string BCNummerNeu { get; set; }

		public string Telefon { get; set; }
		public string Fax { get; set; }
		public string Vorwahl { get; set; }
		public string PostKonto { get; set; }

		public string SIC { get; set; }

		public string AktuellBCNr { get; set; }
	}
}
