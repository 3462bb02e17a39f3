/*
 * Provides data access and upkeep for the sal_ortschaften table of postal codes and places through
 * XPO sessions. Most reads either take a caller's Session or fall back to XpoDefault.Session. Most
 * of them also leave out rows whose deleted flag is true, treating a null flag as not deleted.
 * Static helpers look rows up by key, by postal code and place name, or by postal code and
 * country, and turn the stored country code into a display name through Nationalitaet.
 * UpdateOrInsert runs in one transaction and matches incoming municipalities against the Swiss
 * rows by postal code and GDENr. It updates changed rows in place and adds new rows with keys
 * counted up from GetUniqueKey.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Commons;
using Commons.Service;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using MunicipalityService.API;
using NLog;
using Payroll.Model;
using PayrollAdminBIZ;
using MIVORIO.BIZ.ioc;
using MIVORIO.BIZ.Iso20022_2025;
using MIVORIO.BIZ.Model;

namespace MIVORIO.BIZ
{
    using BIZ;
    using MIVORIO.BIZ.Service;

    /// <summary>
    /// Business logic for PLZOrt
    /// </summary>
    public class PLZOrt : Basis
    {
        /// <summary>
        /// Resolves canton short codes to canton values; inserts and updates use it so that
        /// fk_kanton follows the kt short code.
        /// </summary>
        private readonly CantonService _cantonService = Bootstrapper.GetInstance<CantonService>();
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Creates a new instance of the <see cref="PLZOrt"/> business logic class.
        /// </summary>
        public PLZOrt()
        {
        }

        /// <summary>
        /// Return a list of all available Ortschaften. If needed adapt ordering here.
        /// </summary>
        public List<sal_ortschaften> GetList(Session session)
        {
            // Goes through Data, so soft-deleted rows are excluded and the list reflects a fresh
            // reload from the given session.
            return Data(session).ToList();
        }

        /// <summary>
        /// Return the Ortschaft found by the given key. If needed adapt where condition here.
        /// </summary>
        public sal_ortschaften ByPk(Session session, int? pk)
        {
            // A missing key yields null without touching the session.
            if (!pk.HasValue)
            {
                return null;
            }

            // GetObjectByKey applies no deleted filter, so soft-deleted rows are returned as well.
            return session.GetObjectByKey<sal_ortschaften>(pk.Value);
        }

        /// <summary>
        /// Soft-deletes by setting the deleted flag inside a short-lived Session of its own. The
        /// row stays in the table but drops out of Data, Land and the LandBezeichnung lookups. An
        /// unknown key does nothing.
        /// </summary>
        public void MarkAsDeleted(int key)
        {
            using (var session = new Session())
            {
                var ortschaft = ByPk(session, key);
                if (ortschaft != null)
                {
                    ortschaft.deleted = true;
                    ortschaft.Save();
                }
            }
        }

        public sal_ortschaften ByPk(int key, bool forceReload = false)
        {
            // With forceReload a new Session is used, so the row is read from the database instead
            // of from the shared default session, and the returned object belongs to that new
            // session.
            var session = forceReload ? new Session() : XpoDefault.Session;
            return session.GetObjectByKey<sal_ortschaften>(key);
        }

        public List<sal_ortschaften> ByPks(List<int> keys, bool forceReload = false)
        {
            var session = forceReload ? new Session() : XpoDefault.Session;
            var collection = new XPCollection<sal_ortschaften>(session);
            // Builds an IN criterion on key_plzortnr; the deleted flag is not checked, and keys
            // without a row are simply absent from the result.
            collection.Criteria = new InOperator("key_plzortnr", keys);
            return collection.ToList();
        }

        /// <summary>
        /// Get a list of PLZOrts where Kanton is not set in DB, mostly for imported data
        /// </summary>
        public List<sal_ortschaften> GetOrtschaftenWithNoKantonSet(Session session = null)
        {
            if (session == null)
            {
                session = XpoDefault.Session;
            }

            var xpCollection = new XPCollection<sal_ortschaften>(session);
            // DeleteObjectOnRemove makes removing an item from this collection delete the object
            // in the session, not just drop it from the list.
            xpCollection.DeleteObjectOnRemove = true;
            // Both parts must hold: the row is not soft-deleted, and it is a Swiss row that has a
            // canton short code in kt but no fk_kanton yet.
            xpCollection.Criteria = CriteriaOperator.And(CriteriaOperator.Parse("deleted == false || IsNull(deleted)"), CriteriaOperator.Parse("fk_kanton is null && kt is not null && land = 'CH'"));
            return xpCollection.ToList();
        }

        /// <summary>
        /// Returns a Collection containing all <see cref="sal_ortschaften"/>.
        /// </summary>
        /// <param name="session">The <see cref="Session"/> used to <see cref="XPCollection{T}"/>.Reload();</param>
        public XPCollection<sal_ortschaften> Data(Session session = null)
        {
            if (session == null)
            {
                session = XpoDefault.Session;
            }

            var xpCollection = new XPCollection<sal_ortschaften>(session);
            xpCollection.DeleteObjectOnRemove = true;
            xpCollection.Criteria = CriteriaOperator.Parse("deleted == false || IsNull(deleted)");
            // Reload makes the collection query again instead of reusing contents loaded earlier
            // in the session.
            xpCollection.Reload();

            return xpCollection;
        }

        /// <summary>
        /// Validate the Ort and Plz against each other and against the country code.
        /// </summary>
        /// <param name="plz"></param>
        /// <param name="ort"></param>
        /// <param name="errors"></param>
        /// <param name="prefix"></param>
        /// <returns>True if valid otherwise false</returns>
        public static bool ValidateOrtschaftAndCountryCode(string plz, string ort, out List<PaymentErrorDescription> errors, string prefix = null)
        {
            errors = new List<PaymentErrorDescription>();
            // Loads the whole table through the default session and compares trimmed plz and ort
            // in memory, ignoring case under the current culture. Deleted rows are kept here so
            // the next step can tell a deleted match from no match at all.
            IEnumerable<sal_ortschaften> filteredOrtschaften = new XPCollection<sal_ortschaften>(XpoDefault.Session).Where(o => string.Equals(o.plz.SecureTrim(), plz.SecureTrim(), StringComparison.CurrentCultureIgnoreCase) && string.Equals(o.ort.SecureTrim(), ort.SecureTrim(), StringComparison.CurrentCultureIgnoreCase)).ToList();

            if (filteredOrtschaften.IsNullOrEmpty())
            {
                // prefix is put in front as given, with null turning into nothing, and the
                // description template receives plz as argument 0 and ort as argument 1.
                string message = prefix + string.Format(Utils.GetDescription(PaymentError.InvalidOrtschaftPlzCombination), plz, ort);
                errors.Add(new PaymentErrorDescription(PaymentError.InvalidOrtschaftPlzCombination, message));
                return false;
            }

            // When every match is soft-deleted, the error is BothOrtschaftenDeleted rather than
            // the general combination error.
            if (filteredOrtschaften.All(x => x.deleted == true))
            {
                string message = prefix + string.Format(Utils.GetDescription(PaymentError.BothOrtschaftenDeleted), plz, ort);
                errors.Add(new PaymentErrorDescription(PaymentError.BothOrtschaftenDeleted, message));
                return false;
            }

            // Takes the first match that is not deleted, counting a null flag as not deleted.
            var filteredOrtschaft = filteredOrtschaften.FirstOrDefault(x => x.deleted != true);
            if (filteredOrtschaft == null)
            {
                string message = prefix + string.Format(Utils.GetDescription(PaymentError.InvalidOrtschaftPlzCombination), plz, ort);
                errors.Add(new PaymentErrorDescription(PaymentError.InvalidOrtschaftPlzCombination, message));
                return false;
            }
            else
            {
                // An invalid two-letter country code on the match adds InvalidCountryCode to
                // errors, yet the method still returns true, so callers must look at errors as
                // well as the result.
                if (!CultureInfoValidator.ValidateIsoCountryCode2(filteredOrtschaft.land))
                {
                    string message = prefix + string.Format(Utils.GetDescription(PaymentError.InvalidCountryCode), filteredOrtschaft.land.SecureTrim());
                    errors.Add(new PaymentErrorDescription(PaymentError.InvalidCountryCode, message));
                }
            }

            return true;
        }

        /// <summary>
        /// Try to find the <see cref="sal_ortschaften"/> for the Plz and Ort nonSensitive
        /// </summary>
        /// <param name="plz">the Plz</param>
        /// <param name="ort">the Ort</param>
        public static sal_ortschaften FindBy(string plz, string ort)
        {
            // The database does the matching with plz and ort exactly as passed, without the
            // trimming used in ValidateOrtschaftAndCountryCode; rows with a null deleted flag
            // count as live.
            return new XPQuery<sal_ortschaften>(XpoDefault.Session).FirstOrDefault(o => o.plz == plz && o.ort == ort && (o.deleted == null || o.deleted.Value == false));
        }

        /// <summary>
        /// Gibt die SAL_Ortschaft zum gegebenen Schlüssel zurück
        /// </summary>
        /// <returns>SAL_Ortschaft oder null</returns>
        public static sal_ortschaften Data(int? key, Session session = null)
        {
            if (session == null)
            {
                session = XpoDefault.Session;
            }

            // No deleted filter is applied here, so GetData and QstTabelle.DataList also see
            // soft-deleted rows.
            return key == null ? null : session.GetObjectByKey<sal_ortschaften>(key.Value);
        }

        /// <summary>
        /// Gibt die Bezeichnung des Landes zu einer Ortschaft zurück,
        /// oder einen leeren Text, wenn keine gefunden wird.
        /// </summary>
        /// <param name="plz"></param>
        /// <param name="sprache"></param>
        public static string Land(int plz, int sprache = 1)
        {
            var collection = new XPCollection<sal_ortschaften>(XpoDefault.Session);
            // The int argument is matched against key_plzortnr, not against the postal code; it is
            // written straight into the criteria text, and deleted rows are excluded.
            collection.Criteria = CriteriaOperator.Parse($"[key_plzortnr] == {plz} &&( deleted == false || IsNull(deleted))");
            // SingleOrDefault expects at most one row for the key and throws if there are more.
            var trovato = collection.SingleOrDefault();
            if (trovato == null)
            {
                return string.Empty;
            }

            // The country name is trimmed and upper-cased; the null-conditional keeps a null name
            // from throwing at ToUpper.
            return Nationalitaet.LandBezeichnung(trovato.land.SecureTrim(), sprache).SecureTrim()?.ToUpper();
        }

        /// <summary>
        /// Copies the entity into a PlzOrtStruct so callers get a plain structure instead of the
        /// XPO object; a null or unknown key gives null.
        /// </summary>
        public virtual PlzOrtStruct GetData(int? key, Session session = null)
        {
            var entity = Data(key, session);
            if (entity == null)
            {
                return null;
            }

            return new PlzOrtStruct
            {
                key = entity.key_plzortnr,
                kt = entity.kt,
                land = entity.land,
                ort = entity.ort,
                plz = entity.plz,
                GDENr = entity.GDENr,
                Deleted = entity.deleted,
                Manuell = entity.Manuell,
                gemeinde = entity.gemeinde,
                Zusatzziffer = entity.zusatzZiffer
            };
        }

        public override int GetUniqueKey(Session session = null)
        {
            if (session == null)
            {
                session = XpoDefault.Session;
            }

            // The next key is the current maximum plus one, for example a maximum of 5120 gives
            // 5121. The maximum is taken over all rows, soft-deleted ones included.
            return new XPQuery<sal_ortschaften>(session).Max(t => t.key_plzortnr) + 1;
        }

        /// <summary>
        /// Updates or inserts Ortschaften from the given list of municipalities
        /// </summary>
        /// <param name="municipalities">List of municipalities to update or insert in the database</param>
        /// <param name="progressHandler">A handler for progress reporting</param>
        public void UpdateOrInsert(List<IMunicipality> municipalities, Action<int> progressHandler)
        {
            // Every update and insert of one run happens in a single separate transaction; an
            // exception reaches the error callback, which logs its message.
            BizHelper.ExecuteInOneSeparateTransaction(session =>
            {
                // One timestamp is shared by every row touched in this run.
                var now = DateTime.Now;
                // Only Swiss rows, deleted ones included, are candidates for matching. They are
                // loaded once and searched in memory for each municipality.
                var Ortschaften = new XPCollection<sal_ortschaften>(session).Where(x => x.land.SecureTrim() == "CH").ToList();
                var toSave = new List<sal_ortschaften>();
                var toInsert = new List<sal_ortschaften>();
                var i = 0;
                foreach (var item in municipalities)
                {
                    // Reports the zero-based index before the item is processed, so for n
                    // municipalities the last value reported is n minus 1.
                    progressHandler.Invoke(i);
                    // The first existing row with the same postal code and GDENr is used; if
                    // several rows match, only that one is updated.
                    var ortschaft = Ortschaften.FirstOrDefault(x => SameMunicipality(x, item));
                    if (ortschaft == null)
                    {
                        ProcessInsertGemeinde(session, item, toInsert, now);
                    }
                    else
                    {
                        ProcessUpdateGemeinde(ortschaft, item, toSave, now);
                    }

                    i++;
                }

                // Updated rows are saved first. New rows get keys only after the loop, so they are
                // numbered in one run.
                session.Save(toSave);
                // Reads the maximum through XpoDefault.Session; with a maximum of 900 and three
                // new rows, the new rows get 901, 902 and 903.
                var nextKey = GetUniqueKey();
                foreach (var insertion in toInsert)
                {
                    insertion.key_plzortnr = nextKey;
                    nextKey++;
                }

                session.Save(toInsert);
            }, ex => { Logger.Error("Error inserting/updating Ortschaften:" + ex.Message); }, true);
        }

        /// <summary>
        /// The row's plz is trimmed and lower-cased and compared with the municipality's PLZ as
        /// text, and GDENr must also equal BFSNr.
        /// </summary>
        private Func<sal_ortschaften, IMunicipality, bool> SameMunicipality => (ort, municipality) => ort.plz.SecureTrim().ToLowerInvariant().Equals(municipality.PLZ.ToString().ToLowerInvariant()) &&
                                                                                                      ort.GDENr == municipality.BFSNr;

        /// <summary>
        /// Creates a new row in the given session and queues it without a key, since UpdateOrInsert
        /// assigns key_plzortnr later. An unknown canton code leaves fk_kanton null, and the
        /// current session user's login name is stored as insertuser.
        /// </summary>
        private void ProcessInsertGemeinde(Session session, IMunicipality item, ICollection<sal_ortschaften> toInsert, DateTime now)
        {
            Logger.Debug($"Inserting gemeinde {item.BFSNr},{item.PLZ}-{item.Ortschaftsname}");
            var canton = _cantonService.GetCanton(item.Kantonskürzel);

            toInsert.Add(new sal_ortschaften(session)
            {
                kt = item.Kantonskürzel,
                fk_kanton = canton == null ? (int?)null : (int)canton,
                land = "CH",
                ort = item.Ortschaftsname,
                plz = item.PLZ.ToString(),
                GDENr = item.BFSNr,
                gemeinde = item.Gemeindename,
                update = now,
                insertdate = now,
                insertmachine = Environment.MachineName,
                insertuser = SessionManager.Current.LoggedInUser.Loginname,
                Manuell = false
            });
        }

        /// <summary>
        /// Compares gemeinde and ort with the incoming names, ignoring surrounding spaces and case,
        /// and overwrites those that differ; an empty stored name always counts as changed. A
        /// changed kt also resolves fk_kanton again. Only when something changed is the row stamped
        /// with now, Manuell cleared and the row queued for saving, so rows already in step keep
        /// their manual flag and timestamp.
        /// </summary>
        private void ProcessUpdateGemeinde(sal_ortschaften ortschaft, IMunicipality item, ICollection<sal_ortschaften> toSave, DateTime now)
        {
            var needsToBeSaved = false;
            if (string.IsNullOrWhiteSpace(ortschaft.gemeinde.SecureTrim()) || !ortschaft.gemeinde.SecureTrim().ToLowerInvariant().Equals(item.Gemeindename.SecureTrim().ToLowerInvariant()))
            {
                Logger.Debug($"Gemeindename changed {ortschaft.gemeinde} -> {item.Gemeindename}");
                ortschaft.gemeinde = item.Gemeindename;
                needsToBeSaved = true;
            }

            if (string.IsNullOrWhiteSpace(ortschaft.ort.SecureTrim()) || !ortschaft.ort.SecureTrim().ToLowerInvariant().Equals(item.Ortschaftsname.SecureTrim().ToLowerInvariant()))
            {
                Logger.Debug($"Ortschaftsname changed {ortschaft.ort} -> {item.Ortschaftsname}");
                ortschaft.ort = item.Ortschaftsname;
                needsToBeSaved = true;
            }

            // Both sides are lowered with a null-conditional, so two missing canton codes count as
            // equal and cause no update.
            if (!string.Equals(ortschaft.kt.SecureTrim()?.ToLowerInvariant(), item.Kantonskürzel.SecureTrim()?.ToLowerInvariant()))
            {
                Logger.Debug($"Kanton changed {ortschaft.kt.SecureTrim()} -> {item.Kantonskürzel}");
                ortschaft.kt = item.Kantonskürzel;
                var canton = _cantonService.GetCanton(item.Kantonskürzel);
                ortschaft.fk_kanton = canton == null ? (int?)null : (int)canton;
                needsToBeSaved = true;
            }

            if (!needsToBeSaved)
            {
                return;
            }

            ortschaft.update = now;
            ortschaft.Manuell = false;
            toSave.Add(ortschaft);
            Logger.Debug($"Gemeinde needs to be updated {item.BFSNr},{item.PLZ}-{item.Ortschaftsname}");
        }

        /// <summary>
        /// Finds the first non-deleted row for the postal code and returns its country name in the
        /// given language. Swiss rows, rows without land and unknown postal codes all give an empty
        /// string, so only foreign countries get a name.
        /// </summary>
        public static string LandBezeichnung(string plz, int sprache = 1)
        {
            var collection = new XPCollection<sal_ortschaften>(XpoDefault.Session);
            collection.Criteria = CriteriaOperator.Parse("[plz] == ?  && ( deleted == false || IsNull(deleted))", plz);
            var trovato = collection.FirstOrDefault();
            if (trovato?.land == null)
            {
                return string.Empty;
            }

            if (trovato.land.ToUpperInvariant() == "CH")
            {
                return string.Empty;
            }

            return Nationalitaet.LandBezeichnung(trovato.land.SecureTrim(), sprache);
        }

        /// <summary>
        /// Works like the overload above, but the row must also have land equal to country, which
        /// picks that country's row when a postal code exists under more than one land.
        /// </summary>
        public static string LandBezeichnung(string plz, string country, int sprache = 1)
        {
            var collection = new XPCollection<sal_ortschaften>(XpoDefault.Session);
            collection.Criteria = CriteriaOperator.Parse("[plz] == ? && [land] == ? && ( deleted == false || IsNull(deleted))", plz, country);
            var trovato = collection.FirstOrDefault();
            if (trovato?.land == null)
            {
                return string.Empty;
            }

            if (trovato.land.ToUpperInvariant() == "CH")
            {
                return string.Empty;
            }

            return Nationalitaet.LandBezeichnung(trovato.land.SecureTrim(), sprache);
        }
    }
}
