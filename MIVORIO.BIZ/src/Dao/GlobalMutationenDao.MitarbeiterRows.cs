/*
 * Holds employee rows read by queries in flat classes whose properties carry texts per language
 * (DE, FR, EN, IT) for department, wage code, insurance and pension deduction. The row-taking
 * constructors of MitarbeiterFak and MitarbeiterMitLc pass a dictionary of column names to values
 * to MitarbeiterRow.Fill. Fill maps each column onto a property by reflection.
 * MitarbeiterMitAuszahlung has only settable properties and no row constructor.
 */
using Commons;
using Commons.Exceptions;
using DevExpress.Xpo;
using MunicipalityService;
using Payroll.Model;
using StructureMap;
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;

namespace MIVORIO.BIZ.Dao
{
    public partial class GlobalMutationenDao
    {
    }
    public class MitarbeiterFak
    {
        public MitarbeiterFak() { }

        public MitarbeiterFak(IDictionary<string, object> row)
        {
            // Properties whose column is absent, null or DBNull keep their defaults, so
            // KeyMitarbeiter stays 0 and the nullable fields stay null.
            MitarbeiterRow.Fill(this, row);
        }

        public int KeyMitarbeiter { get; set; }
        /// <summary>
        /// Fill skips any column named PkInt because this property is read-only; its value always
        /// mirrors KeyMitarbeiter.
        /// </summary>
        public int PkInt => KeyMitarbeiter;
        public string PersNr { get; set; }
        public string Name { get; set; }
        public string Vorname { get; set; }
        public DateTime? Gebdatum { get; set; }
        public string Kuerzel { get; set; }
        public string Geschlecht { get; set; }
        public string AbteilungDE { get; set; }
        public string AbteilungFR { get; set; }
        public string AbteilungEN { get; set; }
        public string AbteilungIT { get; set; }
        public string Ort { get; set; }
        public string Plz { get; set; }
        public string LohncodeDE { get; set; }
        public string LohncodeFR { get; set; }
        public string LohncodeEN { get; set; }
        public string LohncodeIT { get; set; }
        /// <summary>
        /// Filled from a column named FAKKanton through the Aliases table, as well as from a column
        /// named FAKCanton.
        /// </summary>
        public string FAKCanton { get; set; }
        public int? FAKId { get; set; }
        public override string ToString()
        {
            return $"MitarbeiterMitLc[Key:{KeyMitarbeiter}, Name:{Name}, Vorname:{Vorname}, FAK:{FAKCanton}, Lohncode:{LohncodeDE}]";
        }
    }
    public class MitarbeiterMitAuszahlung
    {
        public int KeyMitarbeiter { get; set; }
        public int KeyAuszahlung { get; set; }
        public string Name { get; set; }
        public string Vorname { get; set; }
        public string PersNr { get; set; }
    }
    public class MitarbeiterMitLc
    {
        public MitarbeiterMitLc() { }

        public MitarbeiterMitLc(IDictionary<string, object> row)
        {
            // Uses the same Fill as MitarbeiterFak, so a column meant for one class that the other
            // lacks is simply ignored.
            MitarbeiterRow.Fill(this, row);
        }

        public int KeyMitarbeiter { get; set; }

        public string PersNr { get; set; }

        public string Name { get; set; }

        public string Vorname { get; set; }

        public DateTime? Gebdatum { get; set; }

        public string Kuerzel { get; set; }

        public string Geschlecht { get; set; }

        public string AbteilungDE { get; set; }
        public string AbteilungFR { get; set; }
        public string AbteilungEN { get; set; }
        public string AbteilungIT { get; set; }
        public string Ort { get; set; }
        public string Plz { get; set; }
        public string LohncodeDE { get; set; }
        public string LohncodeFR { get; set; }
        public string LohncodeEN { get; set; }
        public string LohncodeIT { get; set; }
        public string VersicherungDE { get; set; }
        public string VersicherungFR { get; set; }
        public string VersicherungEN { get; set; }
        public string VersicherungIT { get; set; }

        public string LohncodeVersDE { get; set; }
        public string LohncodeVersFR { get; set; }
        public string LohncodeVersEN { get; set; }
        public string LohncodeVersIT { get; set; }
        public string BetriebsteilDE { get; set; }
        public string BetriebsteilFR { get; set; }
        public string BetriebsteilIT { get; set; }
        public string BetriebsteilEN { get; set; }
        /// <summary>
        /// The query columns LohncodeVon and LohncodeBis reach the two properties below through
        /// Aliases.
        /// </summary>
        public int? LohncodeHistoryKey { get; set; }
        public DateTime? LohncodeHistoryVon { get; set; }
        public DateTime? LohncodeHistoryBis { get; set; }
        /// <summary>
        /// Filled from the column VersCode through Aliases.
        /// </summary>
        public string VersicherungCode { get; set; }

        public string BvgPKBezeichnungDE { get; set; }
        public string BvgPKBezeichnungFR { get; set; }
        public string BvgPKBezeichnungIT { get; set; }
        public string BvgPKBezeichnungEN { get; set; }
        public string BvgPKCode { get; set; } 
        /// <summary>
        /// The four Abzugsart properties are filled from the BvgPKABzugsart columns through
        /// Aliases.
        /// </summary>
        public string AbzugsartDE { get; set; }
        public string AbzugsartFR { get; set; }
        public string AbzugsartEN { get; set; }
        public string AbzugsartIT { get; set; }
        public string Code { get; set; }
        public override string ToString()
        {
            return $"MitarbeiterMitLc[Key:{KeyMitarbeiter}, Name:{Name}, Vorname:{Vorname}, Vers:{VersicherungDE}, Lohncode:{LohncodeDE}]";
        }
    }

    /// <summary>
    /// Copies the columns of one query row onto the properties of the same name; a column that the
    /// queries name otherwise than the property goes through Aliases, a null or unknown column is skipped.
    /// </summary>
    internal static class MitarbeiterRow
    {
        /// <summary>
        /// Keys are query column names and values are property names. Both this lookup and
        /// GetProperty are case-sensitive, so a column that differs from a property only in case is
        /// skipped.
        /// </summary>
        private static readonly Dictionary<string, string> Aliases = new Dictionary<string, string>
        {
            { "LohncodeVon", "LohncodeHistoryVon" }, { "LohncodeBis", "LohncodeHistoryBis" }, { "VersCode", "VersicherungCode" },
            { "BvgPKABzugsartDE", "AbzugsartDE" }, { "BvgPKABzugsartFR", "AbzugsartFR" }, { "BvgPKABzugsartEN", "AbzugsartEN" },
            { "BvgPKABzugsartIT", "AbzugsartIT" }, { "FAKKanton", "FAKCanton" }
        };

        internal static void Fill(object target, IDictionary<string, object> row)
        {
            foreach (var column in row)
            {
                // A row may hold both an alias column and the property's own name, for example
                // VersCode and VersicherungCode. In that case, whichever column the row enumerates
                // later overwrites the other.
                var property = target.GetType().GetProperty(Aliases.TryGetValue(column.Key, out var name) ? name : column.Key);
                if (property == null || !property.CanWrite || column.Value == null || column.Value is DBNull)
                {
                    continue;
                }
                // Unwraps Nullable<T> so that int? and DateTime? properties convert to int and
                // DateTime. For example, a long 42 in the FAKId column becomes int 42 and is then
                // stored in the int? property.
                var type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                // A column feeding a string property is turned into text with ToString and then
                // passed through SecureTrim. Other types use Convert.ChangeType, which throws for
                // values that cannot be converted or are out of range. Columns already copied stay
                // set when that happens.
                property.SetValue(target, type == typeof(string) ? column.Value.ToString().SecureTrim() : Convert.ChangeType(column.Value, type));
            }
        }
    }
}
