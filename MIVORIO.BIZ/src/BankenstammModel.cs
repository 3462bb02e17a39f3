/*
 * Builds bank master data models from two sources and compares them. The first source is a
 * persisted sal_bankenstamm row, whose text fields pass through Helper.SecureTrim. The second is a
 * dictionary of parsed chunks keyed by ChunkType, which also fills Telefon, Fax, Vorwahl,
 * PostKonto, SIC and the two BC number fields. CopyAttributes writes a model back onto a persisted
 * row, and ConvertList maps a whole list of rows. BankenstammModelComparer lets callers test
 * equality or remove duplicates by any key they choose.
 */
namespace MIVORIO.BIZ
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using Commons;

    public class BankenstammModel : IBankenstammModel
    {
        /// <summary>
        /// Leaves every property at its default, for callers that fill the model themselves.
        /// </summary>
        public BankenstammModel()
        {
        }

        /// <summary>
        /// Id comes from key_bank, and BCNummerNeu, Telefon, Fax, Vorwahl, PostKonto, SIC and
        /// AktuellBCNr stay null because the row is not read for them.
        /// </summary>
        public BankenstammModel(sal_bankenstamm source)
        {
            Id = source.key_bank;
            Bcnummer = Helper.SecureTrim(source.bcnummer);
            Filialid = Helper.SecureTrim(source.filialid);
            Bankengruppe = Helper.SecureTrim(source.bankengruppe);
            Sicnummer = Helper.SecureTrim(source.sicnummer);
            Hauptsitz = Helper.SecureTrim(source.hauptsitz);
            // bcart is stored as text: null stays null, otherwise the SecureTrim result goes to
            // int.Parse, which throws FormatException on text that is not an integer.
            Bcart = source.bcart == null ? (int?)null : int.Parse(Helper.SecureTrim(source.bcart));
            Sicteilnahme = Helper.SecureTrim(source.sicteilnahme);
            Eurosicteilnahme = Helper.SecureTrim(source.eurosicteilnahme);
            Sprachcode = Helper.SecureTrim(source.sprachcode);
            Kurzbezeichnung = Helper.SecureTrim(source.kurzbezeichnung);
            Bank_Institut = Helper.SecureTrim(source.Bank_Institut);
            Domizil_Quartier = Helper.SecureTrim(source.Domizil_Quartier);
            Postadresse = Helper.SecureTrim(source.Postadresse);
            Plz = Helper.SecureTrim(source.plz);
            Ort = Helper.SecureTrim(source.ort);
            IsoCode = Helper.SecureTrim(source.ISOCode);
            Swift = Helper.SecureTrim(source.Swift);
            Fromdate = source.fromdate;
            Todate = source.todate;
            Insertdate = source.insertdate;
            Insertuser = Helper.SecureTrim(source.insertuser);
            Insertmachine = Helper.SecureTrim(source.insertmachine);
            IsDeleted = source.isdeleted;
        }

        /// <summary>
        /// The dictionary indexer throws KeyNotFoundException for a missing ChunkType, so every key
        /// read below must be present. Id, Todate, the insert fields and Sicteilnahme are not set
        /// here.
        /// </summary>
        public BankenstammModel(IDictionary<ChunkType, string> source)
        {
            Bankengruppe = source[ChunkType.Gruppe];
            Bcnummer = source[ChunkType.BCNr];
            Filialid = source[ChunkType.FilialID];
            BCNummerNeu = source[ChunkType.BCNrNeu];
            AktuellBCNr = string.IsNullOrWhiteSpace(source[ChunkType.BCNrNeu]) ? source[ChunkType.BCNr] : source[ChunkType.BCNrNeu]; // Wenn BCNummerNeu leer ist, entspricht AktuellBCNr der BCNummer Ansonsten die BCNrNeu
            Sicnummer = source[ChunkType.SICNr];
            Hauptsitz = source[ChunkType.Hauptsitz];
            // Only this chunk is trimmed before use, and only because it must be parsed as an
            // integer; the other chunks are taken as they stand.
            Bcart = source[ChunkType.BCArt] == null ? (int?)null : int.Parse(Helper.SecureTrim(source[ChunkType.BCArt]));
            // GueltigAb must be exactly four year digits, two month digits and two day digits with
            // nothing else; any other shape throws FormatException.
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
            // A blank or whitespace-only Landcode falls back to "CH".
            IsoCode = !string.IsNullOrWhiteSpace(source[ChunkType.Landcode]) ? source[ChunkType.Landcode] : "CH";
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

        /// <summary>
        /// Copies values onto the row without saving it; Id and the insert fields are not copied,
        /// so the row keeps its key and audit data.
        /// </summary>
        public static void CopyAttributes(IBankenstammModel source, sal_bankenstamm target)
        {
            target.bcnummer = source.Bcnummer;
            target.filialid = source.Filialid;
            target.bankengruppe = source.Bankengruppe;
            target.sicnummer = source.Sicnummer;
            target.hauptsitz = source.Hauptsitz;
            // A Bcart with no value is stored as null, and for example "5" when it is 5.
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

        /// <summary>
        /// The list is sized to the source count up front; a null source throws before anything is
        /// mapped.
        /// </summary>
        public static List<IBankenstammModel> ConvertList(List<sal_bankenstamm> source)
        {
            var list = new List<IBankenstammModel>(source.Count);
            list.AddRange(source.Select(item => new BankenstammModel(item)));
            return list;
        }
    }

  /// <summary>
  /// Equality comes from a caller-supplied key, so for example new BankenstammModelComparer(m =&gt;
  /// m.AktuellBCNr) used with Distinct keeps one model per current BC number.
  /// </summary>
  public class BankenstammModelComparer : IEqualityComparer<IBankenstammModel>
  {
    private readonly Func<IBankenstammModel, object> KeySelector;

    public BankenstammModelComparer(Func<IBankenstammModel, object> keySelector)
    {
      KeySelector = keySelector;
    }
    public bool Equals(IBankenstammModel x, IBankenstammModel y)
    {
      if (ReferenceEquals(x, y)) return true;
      if (x == null || y == null) return false;
      // Null keys are allowed; equal keys make the two models equal.
      return object.Equals(KeySelector(x), KeySelector(y));
    }
    public int GetHashCode(IBankenstammModel obj)
    {
      // A null key hashes to 0, so every model with a null key falls into the same bucket.
      return KeySelector(obj)?.GetHashCode() ?? 0;
    }
  }
}
