/*
 * Reads and writes sal_feldbez label rows, each holding four texts Bezeichnung0 to Bezeichnung3,
 * and turns them into FelbezStru items for dictionaries and selection lists. Every single-row
 * lookup builds a FeldbezKey from the field number and Firma.StandardFirmaData(), so it only
 * reaches rows of the standard company. The instance readers and Save open a ConnectionFactory
 * session per call. The static helpers use XpoDefault.Session. GetVerbuchList merges salary
 * labels, extra-field labels from Zusatzfelderbezeichnung and fixed caption rows into one list.
 * Data(bool) adds wage-code labels through the two injected daos.
 */
using Commons;
using Commons.API.i18n;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using MIVORIO.BIZ;
using MIVORIO.BIZ.Connection;
using MIVORIO.BIZ.Model;
using System.Collections.Generic;
using System.Linq;

namespace MIVORIO.BIZ
{
    public class Feldbez : Basis
    {
        private readonly Firmareslohncodepers _firmareslohncodePersDao;
        private readonly Firmareslohncode _firmareslohncodeDao;

        /// <summary>
        /// Constructor to initialize the Feldbez class with its Dao dependencies.
        /// </summary>
        /// <param name="firmareslohncodePersDao">Dao for resolving personal fields.</param>
        /// <param name="firmareslohncodeDao">Dao for resolving employment fields.</param>
        public Feldbez(Firmareslohncodepers firmareslohncodePersDao, Firmareslohncode firmareslohncodeDao)
        {
            // These daos are used only by Data(bool), which appends wage-code labels for the
            // personnel or the employment tier.
            _firmareslohncodePersDao = firmareslohncodePersDao;
            _firmareslohncodeDao = firmareslohncodeDao;
        }

        /// <summary>
        /// Retrieves and maps salary label configurations from the database into an internal dictionary.
        /// </summary>
        /// <returns>
        /// A dictionary mapping salary identifiers (SalaerFeldN) to their field details.
        /// </returns>
        public Dictionary<string, FelbezStru> GetSalaryLabelMappings()
        {
            using (var session = ConnectionFactory.GetSession())
            {
                var collection = new XPCollection<sal_feldbez>(session);
                // BetweenOperator includes both ends, so the query covers the 54 field numbers
                // 2601 to 2654.
                collection.Criteria = new BetweenOperator("key.key_feld", 2601, 2654);
                collection.Sorting = new SortingCollection(new SortProperty("key.key_feld", SortingDirection.Ascending));

                // Each key is the field number minus 2600, so field 2603 becomes "SalaerFeld3".
                // Every field number may occur only once in the result, because ToDictionary
                // rejects a repeated key.
                return collection.ToDictionary(
                    x => $"SalaerFeld{x.key.key_feld - 2600}",
                    y => new FelbezStru
                    {
                        FeldNr = y.key.key_feld,
                        Bezeichnung0 = y.Bezeichnung0.SecureTrim(),
                        Bezeichnung1 = y.Bezeichnung1.SecureTrim(),
                        Bezeichnung2 = y.Bezeichnung2.SecureTrim(),
                        Bezeichnung3 = y.Bezeichnung3.SecureTrim(),
                        GuiId = y.GuiFeldID,
                    });
            }
        }

        /// <summary>
        /// Retrieves a list of custom salary labels based on a specific key range.
        /// </summary>
        /// <returns>A list of FelbezStru objects.</returns>
        public List<FelbezStru> GetCustomSalaryLabels()
        {
            using (var session = ConnectionFactory.GetSession())
            {
                var collection = new XPCollection<sal_feldbez>(session);
                collection.Criteria = new BetweenOperator("key.key_feld", 2601, 2654);
                // The same range as GetSalaryLabelMappings, but no sorting is set, so the list
                // keeps the order in which the rows are loaded.
                return collection.ToList().ConvertAll(x => new FelbezStru
                {
                    FeldNr = x.key.key_feld,
                    Bezeichnung0 = x.Bezeichnung0.SecureTrim(),
                    Bezeichnung1 = x.Bezeichnung1.SecureTrim(),
                    Bezeichnung2 = x.Bezeichnung2.SecureTrim(),
                    Bezeichnung3 = x.Bezeichnung3.SecureTrim(),
                    GuiId = x.GuiFeldID
                });
            }
        }

        /// <summary>
        /// Saves the changes to the custom label back to the database for the active company.
        /// </summary>
        /// <param name="toSave">The FelbezStru object containing the new texts and field ID.</param>
        public void Save(FelbezStru toSave)
        {
            using (var session = ConnectionFactory.GetSession())
            {
                // The row for this field number must exist for the standard company, since its
                // properties are set right after the lookup. The texts are stored exactly as
                // given, without the trimming the readers apply.
                var entity = session.GetObjectByKey<sal_feldbez>(new FeldbezKey(toSave.FeldNr, Firma.StandardFirmaData()));
                entity.Bezeichnung0 = toSave.Bezeichnung0;
                entity.Bezeichnung1 = toSave.Bezeichnung1;
                entity.Bezeichnung2 = toSave.Bezeichnung2;
                entity.Bezeichnung3 = toSave.Bezeichnung3;
                entity.Save();
            }
        }

        /// <summary>
        /// Fetches a specific custom field definition.
        /// </summary>
        /// <param name="key">The field number / key ID.</param>
        /// <returns>A FelbezStru object mapping the database fields.</returns>
        public FelbezStru Get(int? key)
        {
            using (var session = ConnectionFactory.GetSession())
            {
                // The key is nullable and goes into FeldbezKey unchanged. A field with no matching
                // row has no entity to map.
                var keyData = new FeldbezKey(key, Firma.StandardFirmaData());
                sal_feldbez entity = session.GetObjectByKey<sal_feldbez>(keyData);

                // Only the field number and the four trimmed texts are copied. GuiId is left at
                // its default here, unlike in the list methods.
                return new FelbezStru(entity.key.key_feld, entity.Bezeichnung0.SecureTrim(), entity.Bezeichnung1.SecureTrim(), entity.Bezeichnung2.SecureTrim(), entity.Bezeichnung3.SecureTrim());
            }
        }

        /// <summary>
        /// Helper method to retrieve the raw XPO object.
        /// </summary>
        /// <param name="key">The unique field key.</param>
        /// <returns>The sal_feldbez entity object.</returns>
        private static sal_feldbez Data(int? key)
        {
            // Uses the shared default session. Objects returned here belong to that session, and
            // Save on them goes through it.
            var pk = new FeldbezKey(key, Firma.StandardFirmaData());
            return XpoDefault.Session.GetObjectByKey<sal_feldbez>(pk);
        }

        /// <summary>
        /// Gets the localized text of a custom label.
        /// </summary>
        /// <param name="key">The field number / key ID.</param>
        /// <returns>The localized string.</returns>
        public static string FeldBezText(int key)
        {
            var pk = new FeldbezKey(key, Firma.StandardFirmaData());
            // The choice of text from the row is left to I18nUtils.GetBezeichnung.
            return I18nUtils.GetBezeichnung(XpoDefault.Session.GetObjectByKey<sal_feldbez>(pk));
        }

        /// <summary>
        /// Updates the localized text of a custom label field.
        /// </summary>
        /// <param name="key">The field number / key ID.</param>
        /// <param name="bez">The text string.</param>
        public static void SetFeldBezText(int key, string bez)
        {
            var feldbez = Data(key);
            // An unknown key is ignored and nothing is written.
            if (feldbez == null) return;
            I18nUtils.SetBezeichnung(feldbez, bez);
            feldbez.Save();
        }

        /// <summary>
        /// Builds the list of fields that can be selected as booking targets.
        /// </summary>
        /// <returns>A compound list of FelbezStru items.</returns>
        public List<FelbezStru> GetVerbuchList()
        {
            // FeldNr 0 is the selectable "none" entry. Every FeldNr -1 row is a blank spacer, a
            // group caption or an underline that separates the groups in the list.
            var result = new List<FelbezStru>
            {
                new FelbezStru() { FeldNr = 0, Bezeichnung0 = "Keine", Bezeichnung1 = "Aucun", Bezeichnung2 = "Nessuno", Bezeichnung3 = "None" },
                new FelbezStru() { FeldNr = -1, Bezeichnung0 = string.Empty, Bezeichnung1 = string.Empty, Bezeichnung2 = string.Empty, Bezeichnung3 = string.Empty },
                new FelbezStru() { FeldNr = -1, Bezeichnung0 = "Stellenstamm (Salär)", Bezeichnung1 = "Base poste (salaire)", Bezeichnung2 = "Posto di lavoro (salario)", Bezeichnung3 = "Employment (salary)" },
                new FelbezStru() { FeldNr = -1, Bezeichnung0 = "--------------------", Bezeichnung1 = "--------------------", Bezeichnung2 = "-------------------------", Bezeichnung3 = "-------------------" }
            };

            // Each salary field is listed with FeldNr = 2500 + i, so 2601 becomes 5101 and the
            // group spans 5101 to 5154, apart from the raw field numbers.
            for (var i = 2601; i <= 2654; i++)
            {
                var felbev = Data(i);
                result.Add(new FelbezStru()
                {
                    FeldNr = 2500 + i,
                    Bezeichnung0 = felbev.Bezeichnung0.SecureTrim(),
                    Bezeichnung1 = felbev.Bezeichnung1.SecureTrim(),
                    Bezeichnung2 = felbev.Bezeichnung2.SecureTrim(),
                    Bezeichnung3 = felbev.Bezeichnung3.SecureTrim()
                });
            }

            result.Add(new FelbezStru() { FeldNr = -1, Bezeichnung0 = string.Empty, Bezeichnung1 = string.Empty, Bezeichnung2 = string.Empty, Bezeichnung3 = string.Empty });
            result.Add(new FelbezStru() { FeldNr = -1, Bezeichnung0 = "Stellenstamm (Res. Felder)", Bezeichnung1 = "Base poste (salaire)", Bezeichnung2 = "Posto di lavoro (salario)", Bezeichnung3 = "Employment (salary)" });
            result.Add(new FelbezStru() { FeldNr = -1, Bezeichnung0 = "--------------------------", Bezeichnung1 = "--------------------", Bezeichnung2 = "-------------------------", Bezeichnung3 = "-------------------" });

            // Data(false) supplies the employment extra fields for the next two loops, and
            // Data(true) later supplies the personnel ones.
            var zusatzfelden = new Zusatzfelderbezeichnung();
            var zusatz = zusatzfelden.Data(false);
            foreach (var zu in zusatz)
            {
                // Numeric labels are trimmed. An empty or blank label gets a generated name from
                // the key minus 6000, so key 6003 yields "Stelle Res(3)". The emptiness test
                // checks the untrimmed value.
                var b0 = zu.num_bez0.SecureTrim();
                if (string.IsNullOrWhiteSpace(zu.num_bez0)) b0 = $"Stelle Res({zu.key.key_zusatzfeld - 6000})";
                var b1 = zu.num_bez1.SecureTrim();
                if (string.IsNullOrWhiteSpace(zu.num_bez1)) b1 = $"Base poste Res({zu.key.key_zusatzfeld - 6000})";
                var b2 = zu.num_bez2.SecureTrim();
                if (string.IsNullOrWhiteSpace(zu.num_bez2)) b2 = $"Posto di lavoro Res({zu.key.key_zusatzfeld - 6000})";
                var b3 = zu.num_bez3.SecureTrim();
                if (string.IsNullOrWhiteSpace(zu.num_bez3)) b3 = $"Employment Res({zu.key.key_zusatzfeld - 6000})";
                result.Add(new FelbezStru() { FeldNr = zu.key.key_zusatzfeld, Bezeichnung0 = b0, Bezeichnung1 = b1, Bezeichnung2 = b2, Bezeichnung3 = b3 });
            }

            // The same rows are passed a second time for their hidden labels, listed under FeldNr
            // key + 500, so 6003 becomes 6503. Hidden texts are not trimmed.
            foreach (var zu in zusatz)
            {
                var b0 = zu.hidden_bez0;
                if (string.IsNullOrWhiteSpace(zu.hidden_bez0)) b0 = $"Stelle Hidden({zu.key.key_zusatzfeld - 6000})";
                var b1 = zu.hidden_bez1;
                if (string.IsNullOrWhiteSpace(zu.hidden_bez1)) b1 = $"Base poste Hidden({zu.key.key_zusatzfeld - 6000})";
                var b2 = zu.hidden_bez2;
                if (string.IsNullOrWhiteSpace(zu.hidden_bez2)) b2 = $"Posto di lavoro Hidden({zu.key.key_zusatzfeld - 6000})";
                var b3 = zu.hidden_bez3;
                if (string.IsNullOrWhiteSpace(zu.hidden_bez3)) b3 = $"Employment Hidden({zu.key.key_zusatzfeld - 6000})";
                result.Add(new FelbezStru() { FeldNr = zu.key.key_zusatzfeld + 500, Bezeichnung0 = b0, Bezeichnung1 = b1, Bezeichnung2 = b2, Bezeichnung3 = b3 });
            }

            result.Add(new FelbezStru() { FeldNr = -1, Bezeichnung0 = string.Empty, Bezeichnung1 = string.Empty, Bezeichnung2 = string.Empty, Bezeichnung3 = string.Empty });
            result.Add(new FelbezStru() { FeldNr = -1, Bezeichnung0 = "Personalstamm (Res. Felder)", Bezeichnung1 = "Base du personnel (Champs de rés.)", Bezeichnung2 = "Personale (campi di riserva)", Bezeichnung3 = "Employees (reserved fields" });
            result.Add(new FelbezStru() { FeldNr = -1, Bezeichnung0 = "---------------------------", Bezeichnung1 = "---------------------------", Bezeichnung2 = "---------------------------", Bezeichnung3 = "---------------------------" });

            // Personnel extra fields use an offset of 4000 for their fallback names, so key 4002
            // yields "Personalstamm Res(2)". Their texts are kept untrimmed.
            zusatz = zusatzfelden.Data(true);
            foreach (var zu in zusatz)
            {
                var b0 = zu.num_bez0;
                if (string.IsNullOrWhiteSpace(zu.num_bez0)) b0 = $"Personalstamm Res({zu.key.key_zusatzfeld - 4000})";
                var b1 = zu.num_bez1;
                if (string.IsNullOrWhiteSpace(zu.num_bez1)) b1 = $"Personnel Res({zu.key.key_zusatzfeld - 4000})";
                var b2 = zu.num_bez2;
                if (string.IsNullOrWhiteSpace(zu.num_bez2)) b2 = $"Personale Res({zu.key.key_zusatzfeld - 4000})";
                var b3 = zu.num_bez3;
                if (string.IsNullOrWhiteSpace(zu.num_bez3)) b3 = $"Employees Res({zu.key.key_zusatzfeld - 4000})";
                result.Add(new FelbezStru() { FeldNr = zu.key.key_zusatzfeld, Bezeichnung0 = b0, Bezeichnung1 = b1, Bezeichnung2 = b2, Bezeichnung3 = b3 });
            }

            // Hidden personnel labels follow the numeric ones with the same +500 shift, so 4002
            // becomes 4502.
            foreach (var zu in zusatz)
            {
                var b0 = zu.hidden_bez0;
                if (string.IsNullOrWhiteSpace(zu.hidden_bez0)) b0 = $"Personalstamm Hidden({zu.key.key_zusatzfeld - 4000})";
                var b1 = zu.hidden_bez1;
                if (string.IsNullOrWhiteSpace(zu.hidden_bez1)) b1 = $"Personnel Hidden({zu.key.key_zusatzfeld - 4000})";
                var b2 = zu.hidden_bez2;
                if (string.IsNullOrWhiteSpace(zu.hidden_bez2)) b2 = $"Personale Hidden({zu.key.key_zusatzfeld - 4000})";
                var b3 = zu.hidden_bez3;
                if (string.IsNullOrWhiteSpace(zu.hidden_bez3)) b3 = $"Employees Hidden({zu.key.key_zusatzfeld - 4000})";
                result.Add(new FelbezStru() { FeldNr = zu.key.key_zusatzfeld + 500, Bezeichnung0 = b0, Bezeichnung1 = b1, Bezeichnung2 = b2, Bezeichnung3 = b3 });
            }

            return result;
        }

        /// <summary>
        /// Provides a listing of fields matching personal or employment tiers.
        /// </summary>
        /// <param name="Pers">True if producing personnel tier layout; False otherwise.</param>
        /// <returns>A List of FelbezStru models.</returns>
        public List<FelbezStru> Data(bool Pers)
        {
            // The list always starts with the "none" entry at FeldNr 0, before any database rows.
            List<FelbezStru> liste = new List<FelbezStru>
            {
                new FelbezStru() { FeldNr = 0, Bezeichnung0 = "Keine", Bezeichnung1 = "Aucun", Bezeichnung2 = "Niente", Bezeichnung3 = "None" }
            };
            using (var session = new Session())
            {
                var temp = new XPCollection<sal_feldbez>(session)
                {
                    Criteria = CriteriaOperator.Parse(Pers ? "key.key_feld >= 1501  && key.key_feld <= 1550" : "key.key_feld >= 2701  && key.key_feld <= 2800")
                };
                temp.Sorting.Add(new SortProperty("key.key_feld", SortingDirection.Ascending));
                temp.DeleteObjectOnRemove = true;
                temp.Reload();
                // Database rows are added in ascending field order. Unlike the other readers,
                // their texts are not trimmed here.
                liste.AddRange(temp.Cast<sal_feldbez>().Select(i => new FelbezStru(i.key.key_feld, i.Bezeichnung0, i.Bezeichnung1, i.Bezeichnung2, i.Bezeichnung3)));

                if (Pers)
                {
                    // These fixed entries are appended after the sorted rows, so the final list is
                    // not in FeldNr order. A number already loaded from the database can appear
                    // twice.
                    liste.Add(new FelbezStru(1514, "UVGZ", "LAAC", "UVGZ", "AIS"));
                    liste.Add(new FelbezStru(1515, "BVG2", "LPP2", "LPP2", "OBP2"));
                    liste.Add(new FelbezStru(1510, "QST-Abzug-Status", "Déduction I.S.", "Deduzione imposta alla sorgente", "deduction tax at source"));
                    liste.Add(new FelbezStru(1511, "FAK-Kanton", "Canton CAF", "Cantone ass. famigliare", "Canton family allowances"));
                    liste.Add(new FelbezStru(1513, "Sprache", "Langue", "Lingua", "Language"));
                    liste.Add(new FelbezStru(1600, "QST-Sonderfall", "Accord spécial I.S.", "Accordo speciale tassa sorgente", "tax at source special agreement"));
                    // Personnel wage codes are mapped to FeldNr = lohncodenr - 3500, so code 5050
                    // becomes 1550.
                    var provider = _firmareslohncodePersDao.Data(session);
                    liste.AddRange(provider.Cast<sal_firmareslohncodepers>().Select(it => new FelbezStru(it.key.lohncodenr - 3500, it.Bezeichnung0.SecureTrim(), it.Bezeichnung1.SecureTrim(), it.Bezeichnung2.SecureTrim(), it.Bezeichnung3.SecureTrim())));

                    // The personnel branch returns here, so employment wage codes are never mixed
                    // into a personnel list.
                    return liste;
                }

                // Employment wage codes are mapped to FeldNr = lohncodenr - 4300, so code 7100
                // becomes 2800.
                var liste1 = _firmareslohncodeDao.Data(session);
                liste.AddRange(liste1.Cast<sal_firmareslohncode>().Select(it => new FelbezStru(it.key.lohncodenr - 4300, it.Bezeichnung0.SecureTrim(), it.Bezeichnung1.SecureTrim(), it.Bezeichnung2.SecureTrim(), it.Bezeichnung3.SecureTrim())));
            }
            return liste;
        }

        /// <summary>
        /// Determines the next free unique key.
        /// </summary>
        /// <param name="session">Database session context.</param>
        /// <returns>The next available unique integer key.</returns>
        public override int GetUniqueKey(Session session = null)
        {
            if (session == null)
            {
                session = XpoDefault.Session;
            }

            var key = -1;
            // A result of -1 from DBHelper means no key was handed out. Only in that case is the
            // session used, to take the highest key_feld plus one.
            key = DBHelper.GetUNIQUEKey("sal_feldbez", null);
            if (key == -1)
            {
                key = new XPQuery<sal_feldbez>(session).Max(t => t.key.key_feld) + 1;
            }
            return key;
        }
    }
}
