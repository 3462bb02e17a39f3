/*
 * Imports one year's Qst tariffs into the ADM database and answers lookups on them.
 * ImportQstTarife first calls AddHeader, which deletes every adm_qsttarif row of that year and
 * saves the single import record for the year. Only then does QstTarifImporter run, and any
 * failure removes both the import record and that year's rows. Query and delete methods open their
 * own ADM session with GetSession, while Save and Delete(IQstTarif) use GetCurrentSession.
 * MdoToModel and ModelToMdo map between the stored AdmQstTarif and the IQstTarif model; reads trim
 * text with SecureTrim, while writes copy text unchanged.
 */
using Commons.API.DAL;
using Commons.API.Model;
using Commons.Service;
using Commons;
using DevExpress.Xpo;
using QstTarifService.API.Model;
using QstTarifService.API.Service;
using QstTarifService.BIZ.Model;
using QstTarifService.DAL.API;
using System;
using ADM.DAL.Mdo;
using QstTarifService.Properties;
using System.Collections.Generic;
using System.Linq;
using NLog;


namespace QstTarifService.BIZ.Service
{
    /// <summary>
    /// BaseModelService holds the connection provider and the IDao&lt;AdmQstTarif&gt;. GetDao casts
    /// that dao to IQstTarifDao, so the injected dao must implement both.
    /// </summary>
    class QstTarifService : BaseModelService<AdmQstTarif, IQstTarif>, IQstTarifService
    {
        private static readonly ILogger Logger = NLog.LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Reads and writes the per-year import records, kept apart from the tariff dao passed to
        /// the base class.
        /// </summary>
        private readonly IQstTarifImportDao _importDao;
        
        public QstTarifService(IConnectionProvider provider, IDao<AdmQstTarif> dao, IQstTarifImportDao importDao) : base(provider, dao)
        {
            _importDao = importDao;
        }

        #region Tarif Import
        /// <summary>
        /// Returns at most one entry for each year that GetYears reports: the import with the
        /// latest Importdate. Years without any import are skipped, so the list can be shorter than
        /// its initial capacity.
        /// </summary>
        public List<IQstTarifImport> GetLastUpdates()
        {
            using (Session session = ConnectionProvider.GetSession(Database.ADM))
            {
                var years = _importDao.GetYears(session);
                List<IQstTarifImport> result = new List<IQstTarifImport>(years.Count);
                foreach (var year in years)
                {
                    var tarif = _importDao.GetAll(session, year).OrderByDescending(x => x.Importdate).FirstOrDefault();
                    if (tarif != null)
                    {
                        result.Add(new QstTarifImport
                        {
                            Year = tarif.Year,
                            CreatedBy = tarif.FKCreatedBy,
                            CreatedOn = tarif.CreatedOn,
                            UpdatedBy = tarif.FKUpdatedBy,
                            UpdatedOn = tarif.UpdatedOn,
                            Id = tarif.Id,
                            Filename = tarif.Filename,
                            ImportDate = tarif.Importdate
                        });
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Removes the import record and every tariff row of its year. The id must exist, because
        /// DeleteData(int) reads Year from the loaded record.
        /// </summary>
        public void Delete(int importId)
        {
            DeleteData(importId);
        }

        /// <summary>
        /// Returns true only when the header was saved and the importer reported success. errors is
        /// always a new list. Because AddHeader has already cleared the year's rows, a failure
        /// leaves that year with no tariffs and no import record.
        /// </summary>
        public bool ImportQstTarife(string url, int year, Action<string, int, int> progressAction, IUser user, out List<string> errors)
        {
            Logger.Debug("Start importing qst tarife");
            errors = new List<string>();
            // A null result means the clearing or header step failed and nothing was imported.
            AdmQstTarifImport admQstTarifImport = AddHeader(url, year, user, progressAction);
            if (admQstTarifImport == null)
            {
                errors.Add("Fehler beim  QST-Tarife-Import");
                return false;
            }


            try
            {
                // Import(out var error) reports success along with its own messages, which are
                // appended to errors whether or not it succeeded.
                var success = new QstTarifImporter(ConnectionProvider).
                    Url(url).
                    Year(year).
                    ProgressAction(progressAction).
                    Import(out var error);
                errors.AddRange(error);
                if (success)
                {
                    Logger.Debug("Importing qst tarife successfully ended");
                    return true;
                }
                else
                {
                    // The joined text includes the importer's messages added just above.
                    Logger.Error("Importing qst tarife had errors:" + string.Join(Environment.NewLine, errors));
                    DeleteData(admQstTarifImport);
                    return false;
                }

                
            }
            catch (Exception e)
            {
                Logger.Error(string.Format("Importing qst tarife had errors: {0}", e));
                // An exception from the importer also removes the header and the year's rows
                // before the message is reported.
                DeleteData(admQstTarifImport);
                errors.Add("Import Fehler " + e.Message);
                return false;
            }
        }

      
        /// <summary>
        /// Deletes every tariff row of the year with a raw statement, bypassing the dao; for
        /// example, year 2024 gives DELETE FROM adm_qsttarif where year = 2024.
        /// </summary>
        private void DoDeleteData(Session session, int year)
        {
            string sql = string.Format("DELETE FROM adm_qsttarif where year = {0}", year);
            session.ExecuteQuery(sql);
        }

        /// <summary>
        /// Clears the year's tariffs and then keeps one import record per year. An existing record
        /// for the year is reused and stamped as updated; otherwise a new one is created. Returns
        /// the saved record, or null after logging any exception.
        /// </summary>
        private AdmQstTarifImport AddHeader(string url, int year, IUser user, Action<string, int, int> progressAction)
        {
            using (Session session = ConnectionProvider.GetSession(Database.ADM))
            {
                AdmQstTarifImport header = null;
                try
                {
                    Logger.Debug("Deleting all records");
                    // progressAction may be null, and both numbers are passed as 0.
                    progressAction?.Invoke(Resources.QstTarifService_AddHeader_Alte_Tarife_werden_gelöscht__, 0, 0);
                    DoDeleteData(session, year);
                    Logger.Debug("Writing header");
                    // Loads all import records and takes the first one with a matching year, so a
                    // repeat import updates that record instead of adding another.
                    header = _importDao.GetAll(session).ToList().FirstOrDefault(x => x.Year == year);
                    // One timestamp is shared by Importdate and by either CreatedOn or UpdatedOn.
                    DateTime now = DateTime.Now;
                    if (header == null)
                    {
                        // user.Id is read here and in the update branch, so a null user ends in
                        // the catch block and a null result.
                        header = new AdmQstTarifImport(session)
                        {
                            Importdate = now,
                            Year = year,
                            Filename = url,
                            CreatedOn = now,
                            FKCreatedBy = user.Id
                        };
                    }
                    else
                    {
                        header.Importdate = now;
                        header.Filename = url;
                        header.UpdatedOn = now;
                        header.FKUpdatedBy = user.Id;
                    }
                    
                    _importDao.Save(session, header);

                    return header;
                }
                catch (Exception e)
                {
                    Logger.Error(e, "Error importing tarife: "+e.Message);
                    // header is still null if the failure came before the lookup, and DeleteData
                    // then returns at once.
                    DeleteData(header);
                    return null;
                }
                
            }
        }

        /// <summary>
        /// Rollback helper that accepts null. It reloads the import by Id in a fresh session,
        /// deletes it, and then deletes the tariff rows of its year.
        /// </summary>
        private void DeleteData(AdmQstTarifImport admQstTarifImport)
        {
            if (admQstTarifImport == null)
            {
                return;
            }
            using (Session session = ConnectionProvider.GetSession(Database.ADM))
            {
                // Year is read before the record is deleted.
                var year = admQstTarifImport.Year;
                _importDao.Get(session, admQstTarifImport.Id).Delete();
                DoDeleteData(session, year);
            }
        }
        /// <summary>
        /// Same removal by id; the record must exist, because Year is read from it.
        /// </summary>
        private void DeleteData(int importId)
        {
            using (Session session = ConnectionProvider.GetSession(Database.ADM))
            {
                var import = _importDao.Get(session, importId);
                var year = import.Year;
                import.Delete();
                DoDeleteData(session, year);
            }
        }
        #endregion

        #region Tarif Export


        /// <summary>
        /// Finds the row for kanton, code and year whose Einkommenab is the highest not above
        /// einkommen. For example, with rows starting at 3000 and 3100, income 3050 picks the 3000
        /// row and income 3100 picks the 3100 row. Income below the lowest step yields false.
        /// </summary>
        public bool TryGetQstTarif(int year, string code, string kanton, double einkommen, out IQstTarif tarif)
        {
            // Zero or negative income returns a tariff with Steuerpr and Steuerfr both at 0,
            // reported as found, without touching the database.
            if (einkommen <= 0d)
            {
                //kein Einkommen
                tarif = new QstTarif{ Steuerpr = 0d, Steuerfr = 0d, Kanton = kanton, Qstcode=code};
                return true;
            }

            try
            {
                using (Session session = ConnectionProvider.GetSession(Database.ADM))
                {
                var res = new XPQuery<AdmQstTarif>(session)
                    .Where(admQstTarif => admQstTarif.Kanton == kanton)
                    .Where(admQstTarif => admQstTarif.Qstcode == code)
                    .Where(admQstTarif => admQstTarif.Einkommenab <= einkommen)
                    .Where(admQstTarif => admQstTarif.Year == year)
                    .OrderByDescending(admQstTarif => admQstTarif.Einkommenab)
                    .Take(1).FirstOrDefault();

                // No row means einkommen is below every step, or kanton, code or year has no rows.
                if (res == null)
                {
                    Logger.Debug(string.Format("Did not found any QstTarif with code: {0}, kanton: {1}, einkommen ab: {2} and year {3}", code, kanton, einkommen, year));
                    tarif = null;
                    return false;
                }

                // Goes through MdoToModel, so text fields are trimmed like every other read.
                tarif = new QstTarif();
                MdoToModel(res, tarif);
                return true;
                }
            }
            catch (Exception e)
            {
                // Query errors are logged and reported as not found instead of being thrown.
                Logger.Error(e, "Error executing TryGetQstTarif: " + e.Message);
                tarif = null;
                return false;
            }
        }

        public List<string> GetTarifCodesByKanton(int year, string kanton)
        {
            using (Session session = ConnectionProvider.GetSession(Database.ADM))
            {
                return GetDao().GetTarifCodesByKanton(session, year, kanton);
            }
        }

        /// <summary>
        /// Projects each row inline instead of calling MdoToModel. It trims the same text fields
        /// and copies Id and Year, but skips whatever base.MdoToModel sets.
        /// </summary>
        public List<IQstTarif> GetTarifeByKanton(int year, string kanton)
        {
            using (Session session = ConnectionProvider.GetSession(Database.ADM))
            {
            return GetDao().GetTarifeByKanton(session, year, kanton)
                .ConvertAll(x => new QstTarif
                {
                    Kanton = x.Kanton.SecureTrim(), Status = x.Status.SecureTrim(), 
                    Qstcode = x.Qstcode.SecureTrim(), Geschlecht = x.Geschlecht.SecureTrim(), Recordart = x.Recordart.SecureTrim(), 
                    Transaktionsart = x.Transaktionsart.SecureTrim(), Gültigab = x.Gültigab, Einkommenab = x.Einkommenab, Schritt = x.Schritt,
                    Anzkinder = x.Anzkinder, Steuerfr = x.Steuerfr, Steuerpr = x.Steuerpr, Id = x.Id, Year = x.Year
                    
                }).ToList<IQstTarif>();
            }
        }

        #endregion

        #region model <-> mdo
        /// <summary>
        /// A null mdo leaves model untouched. base.MdoToModel runs first, then each text field
        /// passes through SecureTrim.
        /// </summary>
        public override void MdoToModel(AdmQstTarif mdo, IQstTarif model)
        {
            if (mdo == null)
            {
                return;
            }

            base.MdoToModel(mdo, model);
            model.Kanton = mdo.Kanton.SecureTrim();
            model.Status = mdo.Status.SecureTrim();
            model.Qstcode = mdo.Qstcode.SecureTrim();
            model.Geschlecht = mdo.Geschlecht.SecureTrim();
            model.Anzkinder = mdo.Anzkinder;
            model.Einkommenab = mdo.Einkommenab;
            model.Gültigab = mdo.Gültigab;
            model.Recordart = mdo.Recordart.SecureTrim();
            model.Schritt = mdo.Schritt;
            model.Steuerfr = mdo.Steuerfr;
            model.Steuerpr = mdo.Steuerpr;
            model.Transaktionsart = mdo.Transaktionsart.SecureTrim();

            model.Year = mdo.Year;
        }

        /// <summary>
        /// Reverse mapping that copies text fields untrimmed; a null model leaves mdo untouched.
        /// </summary>
        public override void ModelToMdo(IQstTarif model, AdmQstTarif mdo)
        {
            if (model == null)
            {
                return;
            }
            base.ModelToMdo(model, mdo);
            mdo.Kanton = model.Kanton;
            mdo.Status = model.Status;
            mdo.Qstcode = model.Qstcode;
            mdo.Geschlecht = model.Geschlecht;
            mdo.Anzkinder = model.Anzkinder;
            mdo.Einkommenab = model.Einkommenab;
            mdo.Gültigab = model.Gültigab;
            mdo.Recordart = model.Recordart;
            mdo.Schritt = model.Schritt;
            mdo.Steuerfr = model.Steuerfr;
            mdo.Steuerpr = model.Steuerpr;
            mdo.Transaktionsart = model.Transaktionsart;
            mdo.Year = model.Year;
        }

        public override IQstTarif New()
        {
            return new QstTarif();
        }
        /// <summary>
        /// The cast throws InvalidCastException if the injected dao does not implement
        /// IQstTarifDao.
        /// </summary>
        protected IQstTarifDao GetDao()
        {
            return (IQstTarifDao) Dao;
        }
        #endregion


        /// <summary>
        /// Opens a session only for this read and disposes it after GetModel returns.
        /// </summary>
        public IQstTarif Get(int key)
        {
            Logger.Debug(string.Format("Get {0} by Id:{1}", typeof(IQstTarif), key));
            using (Session session = ConnectionProvider.GetSession(Database.ADM))
            {
                return GetModel(session, key);
            }
        }

        public List<IQstTarif> GetAll()
        {
            Logger.Debug(string.Format("Get all  {0}", typeof(IQstTarif)));
            using (Session session = ConnectionProvider.GetSession(Database.ADM))
            {
                return GetModels(session);
            }
        }

      
        /// <summary>
        /// Uses the current ADM session, which this method neither opens nor disposes.
        /// </summary>
        public void Save(IQstTarif client)
        {
            Logger.Debug(string.Format("Saving  {0} {1}", typeof(IQstTarif), client));
            Save(ConnectionProvider.GetCurrentSession(Database.ADM), client);
        }

        /// <summary>
        /// Like Save, works on the current session without disposing it.
        /// </summary>
        public void Delete(IQstTarif client)
        {
            Logger.Debug(string.Format("Deleting  {0} {1}", typeof(IQstTarif), client));
            Delete(ConnectionProvider.GetCurrentSession(Database.ADM), client);
        }
    }
}
