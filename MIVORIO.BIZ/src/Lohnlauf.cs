/*
 * Manages the sal_firmaLohnlaeufe records (runs). It maps them to and from LohnLaufStruct, answers
 * queries by date and type, tracks the active run, and creates, activates, carries forward, resets
 * and deletes runs together with the rows that depend on them. The active run is shared static
 * state: AktuellerLL queries XpoDefault.Session for the active DEFAULT run on every access unless
 * AktuellerLLOverride is set, and Abrechnungsdatum caches that run's date in _abrechnungsDatum
 * until ResetAbrechnungsDatum clears it, which AktiviereLL and VortragenLohnlauf do.
 * VortragenLohnlauf copies a source run's rows into a target run, shifting copied keys by an
 * offset and then realigning sal_xxcounters, and then calls VerbucheAlle to fix the active run's
 * sal_jahr rows. The delete and reset methods remove dependent rows before the rows they
 * reference, mostly through raw SQL batches built from integer keys.
 */
using Commons.API.Model;
using Commons.API.i18n;
using DevExpress.Data.Filtering;
using DevExpress.Utils;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using Payroll.Model.Impl;
using Commons;
using Commons.Model;
using Payroll.Model;

using MIVORIO.BIZ.Connection;
using MIVORIO.BIZ.Dao;
using MIVORIO.BIZ.ioc;
using MIVORIO.BIZ.Model;
using MIVORIO.BIZ.Properties;
using MIVORIO.BIZ.Service;
using StructureMap;
using Commons.Exceptions;
using NLog;
using Commons.Service;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Linq;

namespace MIVORIO.BIZ
{
    /// <summary>
    /// Registered as a singleton. Per-instance state is limited to the injected DAOs and the
    /// ProgressChanged event. The active run, its override and the cached settlement date are
    /// static, so every caller in the process sees the same values.
    /// </summary>
    [Singleton]
    public class Lohnlauf : BaseModelDao<sal_firmaLohnlaeufe, LohnLaufStruct, int>
    {
        /// <summary>
        /// Used only in VortragenRWManager, to get the key for a new sal_fibuconfigbasis row when
        /// the target run has none.
        /// </summary>
        private readonly FibuConfigBasis _fibuConfigBasis;
        /// <summary>
        /// Its GetUniqueKey result is the base offset for the keys of sal_vorerfassung rows copied
        /// during carry-forward.
        /// </summary>
        private readonly Vorerfassung _vorerfassungDao;
        /// <summary>
        /// Its GetUniqueKey result is the base offset for the keys of sal_fibuvorerfassung rows
        /// copied during carry-forward.
        /// </summary>
        private readonly FibuVorerfassung _fibuVorerfassungDao;
        /// <summary>
        /// Archives the sal_jahrauszahlung rows of reset runs in LohnlaufZurücksetzen.
        /// </summary>
        private readonly Jahrauszahlung _jahrauszahlung;
        /// <summary>
        /// Copies the sal_mitarbQstCodeHist rows of the source run to the target run during
        /// carry-forward.
        /// </summary>
        private readonly MitarbQstCodeHistDao _mitarbQstCodeHistDao;
        /// <summary>
        /// Deletes per-run history when a run is deleted, and restores master data from history
        /// when runs are reset.
        /// </summary>
        private readonly HistoryService _historyService;

        /// <summary>
        /// Removes published salary sheets on delete and reset. Their report payloads are cleared
        /// by DeleteReportData through raw SQL instead.
        /// </summary>
        private readonly PublishingDao _publishingDao;

        /// <summary>
        /// Supplies the year record (sal_firmaLohnlaufjahr) for a settlement year in
        /// AddSalaryCycle, creating it when missing.
        /// </summary>
        private readonly LohnLaufJahr _lohnLaufJahrDao;
        /// <summary>
        /// Provides the unique key for the sal_firmaLohnperioden row that AddSalaryCycle creates
        /// with a new run.
        /// </summary>
        private readonly LohnPeriode _lohnPeriode;
        /// <summary>
        /// Per-run FakVerband history: copied to the target on carry-forward, and deleted on delete
        /// and reset.
        /// </summary>
        private readonly FakVerbandDao _fakVerbandDao;
        /// <summary>
        /// Per-run AHV history: written for the target on carry-forward, and deleted on delete and
        /// reset.
        /// </summary>
        private readonly AhvHistoryDao _ahvHistoryDao;
        /// <summary>
        /// Provides the AHV insurance whose values are recorded for the target run at the end of
        /// VortragenLohnlauf.
        /// </summary>
        private readonly IVersicherungDao _versicherungDao;

        /// <summary>
        /// Batch size for the fixing UPDATEs in VerbucheAlleUI. A flush happens whenever index % 5
        /// == 0, so the first batch holds one statement and later batches hold five. With 12
        /// persons, flushes happen at indexes 0, 5 and 10, and index 11 is sent after the loop.
        /// </summary>
        private const int ANZAHL_PERS = 5;
        /// <summary>
        /// Raised with (max, pos, text). Inside per-row loops it reports the loop position. Between
        /// carry-forward phases it is raised with negative max values, position 0 and empty text.
        /// </summary>
        public event Lohnlauf.ProgressValue ProgressChanged;

        /// <summary>
        /// The container supplies all dependencies. They are stored as given and not checked for
        /// null.
        /// </summary>
        public Lohnlauf(FibuConfigBasis fcb, Vorerfassung vorerfassungDao, FibuVorerfassung fibuVorerfassungDao, Jahrauszahlung jahrauszahlung, MitarbQstCodeHistDao mitarbQstCodeHistDao, HistoryService historyService, PublishingDao publishingDao, LohnLaufJahr lohnLaufJahrDao, LohnPeriode lohnPeriode, FakVerbandDao fakVerbandDao,  AhvHistoryDao ahvHistoryDao, IVersicherungDao versicherungDao)
        {
            _fibuConfigBasis = fcb;
            _vorerfassungDao = vorerfassungDao;
            _fibuVorerfassungDao = fibuVorerfassungDao;
            _jahrauszahlung = jahrauszahlung;
            _mitarbQstCodeHistDao = mitarbQstCodeHistDao;
            _historyService = historyService;
            _publishingDao = publishingDao;
            _lohnLaufJahrDao = lohnLaufJahrDao;
            _lohnPeriode = lohnPeriode;
            _fakVerbandDao = fakVerbandDao;
            _ahvHistoryDao = ahvHistoryDao;
            _versicherungDao = versicherungDao;
        }

        /// <summary>
        /// True when the active run's settlement date is strictly later than that of run llId. A
        /// run with the same date as the active run is not in the past. An active run must exist,
        /// or the property access throws.
        /// </summary>
        public bool IsInThePast(int llId)
        {
            var ll = ByPk(llId);
            return AktuellerLL.abrechnungsdatum > ll.abrechnungsdatum;
        }

        /// <summary>
        /// Copies a persisted run into a model, trimming labels and short names with SecureTrim.
        /// mdo.fk_jahr is dereferenced without a null check, so a run without a year throws here,
        /// even though fk_JahrDate below uses a null-conditional.
        /// </summary>
        public override void MdoToModel(sal_firmaLohnlaeufe mdo, LohnLaufStruct model)
        {
            DevExpress.Utils.Guard.ArgumentNotNull(model, nameof(model));
            DevExpress.Utils.Guard.ArgumentNotNull(mdo, nameof(mdo));
            // The key goes into model.Id, while ModelToMdo reads model.key_Lohnlauf. Both must
            // hold the same key for a round trip to keep it.
            model.Id = mdo.key_Lohnlauf;
            model.abrechnungsdatum = mdo.abrechnungsdatum;
            model.aktiv = mdo.aktiv;
            model.Bezeichnung0 = mdo.Bezeichnung0.SecureTrim();
            model.Bezeichnung1 = mdo.Bezeichnung1.SecureTrim();
            model.Bezeichnung2 = mdo.Bezeichnung2.SecureTrim();
            model.Bezeichnung3 = mdo.Bezeichnung3.SecureTrim();
            model.Kürzel0 = mdo.Kürzel0.SecureTrim();
            model.Kürzel1 = mdo.Kürzel1.SecureTrim();
            model.Kürzel2 = mdo.Kürzel2.SecureTrim();
            model.Kürzel3 = mdo.Kürzel3.SecureTrim();
            model.fk_jahr = new int?(mdo.fk_jahr.key_jahr);
            model.sortkey = mdo.sortkey;
            model.fibudatum = mdo.fibudatum;
            model.valutadatum = mdo.valutadatum;
            model.unterschriftsdatum = mdo.unterschriftsdatum;
            model.betrifftdatum = mdo.betrifftdatum;
            model.gesperrt = mdo.gesperrt;
            model.visible = mdo.visible;
            model.fixdatum = mdo.fixdatum;
            model.erfasstAm = mdo.erfasstAm;
            model.erfasstVon = mdo.erfasstVon;
            model.fk_JahrDate = mdo.fk_jahr?.jahr;
            // The stored int is cast to the enum without validation, so an unknown value becomes
            // an unnamed LohnlaufTyp value.
            model.lohnlauftyp = (LohnlaufTyp) mdo.lohnlauftyp;
            model.fk_template = mdo.FK_lohnlauf_template;
        }

        /// <summary>
        /// Reverse of MdoToModel. It writes every field listed below, including aktiv, gesperrt and
        /// the dates, but does not touch lohncode or the berechnet_* fields.
        /// </summary>
        public override void ModelToMdo(Session session, LohnLaufStruct model, sal_firmaLohnlaeufe mdo)
        {
            DevExpress.Utils.Guard.ArgumentNotNull(model, nameof(model));
            DevExpress.Utils.Guard.ArgumentNotNull(mdo, nameof(mdo));
            mdo.Id = model.key_Lohnlauf;
            mdo.abrechnungsdatum = model.abrechnungsdatum;
            mdo.aktiv = model.aktiv;
            mdo.Bezeichnung0 = model.Bezeichnung0.SecureTrim();
            mdo.Bezeichnung1 = model.Bezeichnung1.SecureTrim();
            mdo.Bezeichnung2 = model.Bezeichnung2.SecureTrim();
            mdo.Bezeichnung3 = model.Bezeichnung3.SecureTrim();
            mdo.Kürzel0 = model.Kürzel0.SecureTrim();
            mdo.Kürzel1 = model.Kürzel1.SecureTrim();
            mdo.Kürzel2 = model.Kürzel2.SecureTrim();
            mdo.Kürzel3 = model.Kürzel3.SecureTrim();
            // The year is looked up through the session passed in, so the assigned object comes
            // from the same session as mdo.
            mdo.fk_jahr = LohnLaufJahr.Data(session, model.fk_jahr);
            mdo.sortkey = model.sortkey;
            mdo.fibudatum = model.fibudatum;
            mdo.valutadatum = model.valutadatum;
            mdo.unterschriftsdatum = model.unterschriftsdatum;
            mdo.betrifftdatum = model.betrifftdatum;
            mdo.gesperrt = model.gesperrt;
            mdo.visible = model.visible;
            mdo.fixdatum = model.fixdatum;
            mdo.erfasstAm = model.erfasstAm;
            mdo.erfasstVon = model.erfasstVon;
            // The enum is stored as its int value. DEFAULT is 0 and JAHRESABSCHLUSS is 1.
            mdo.lohnlauftyp = (int) model.lohnlauftyp;
            mdo.FK_lohnlauf_template = model.fk_template;
        }

        /// <summary>
        /// Returns the highest key_Lohnlauf plus one, for example 43 when the highest key is 42.
        /// arg is not used. The maximum is read through a new Session of its own, not through any
        /// session held by the caller.
        /// </summary>
        public override int GetNextKey(object arg = null)
        {
            using (Session session = new Session())
                return new XPQuery<sal_firmaLohnlaeufe>(session).Max(t => t.key_Lohnlauf) + 1;
        }

        /// <summary>
        /// Loads every run of every type into LohnLaufStruct objects inside a short-lived session.
        /// The list is sorted by settlement date in memory, ascending by default or descending when
        /// orderedDesc is true.
        /// </summary>
        public List<LohnLaufStruct> GetAll(bool orderedDesc = false)
        {
            using (Session session = new Session())
            {
                List<LohnLaufStruct> list = new XPCollection<sal_firmaLohnlaeufe>(session).ToList().ConvertAll(x => new LohnLaufStruct(x));

                list = orderedDesc ? list.OrderByDescending(x => x.abrechnungsdatum).ToList() : list.OrderBy(x => x.abrechnungsdatum).ToList();

                return list;
            }
        }

        /// <summary>
        /// A null argument does nothing. Otherwise the run and its dependent rows are removed by
        /// Delete(int). Its year record is then also deleted when no remaining DEFAULT run points
        /// to the same year key.
        /// </summary>
        public void Delete(LohnLaufStruct ll)
        {
            if (ll == null)
                return;
            
            Delete(ll.key_Lohnlauf);
            
            // The year check runs after the delete, so the deleted run no longer counts. Runs of
            // other types in that year are not considered by LLExistsinSameYear.
            if (ll.fk_jahr.HasValue && !LLExistsinSameYear(ll))
            {
                LohnLaufJahr.Delete(ll.fk_jahr.Value);
            }
        }

        /// <summary>
        /// Earliest settlement date over all runs of all types, computed in memory. With no runs,
        /// Min over an empty list throws InvalidOperationException.
        /// </summary>
        public DateTime GetFirstAbrechnungsDatum()
        {
            using (Session session = new Session())
                return new XPCollection<sal_firmaLohnlaeufe>(session).ToList().Min(x => x.abrechnungsdatum);
        }

        /// <summary>
        /// Returns the keys of runs whose settlement month begins after the month of the given run.
        /// Only runs from the first day of the following month onward count, so other runs in the same month are
        /// not returned. Example: for a run on the 15th, a run on the 31st of the same month is
        /// excluded, while a run in the following month is included.
        /// </summary>
        private List<int> GetAlleLLNachLohnlauf(int lohnlaufId)
        {
            // Not filtered by run type. GetObjectByKey returns null for an unknown key, and
            // reading its date then throws.
            using (Session session = new Session())
            {
                DateTime date = session.GetObjectByKey<sal_firmaLohnlaeufe>(lohnlaufId).abrechnungsdatum;
                XPCollection<sal_firmaLohnlaeufe> xpCollection = new XPCollection<sal_firmaLohnlaeufe>(session);
                var propertyFunction = (CriteriaOperator) new OperandProperty("abrechnungsdatum");

                // The bound is the first day of the month after the run's month. A run in month 3
                // gives a bound of day 1 of month 4. A run in month 12 rolls over to month 1 of
                // the next year through AddMonths.
                var valueFunction = (CriteriaOperator) new OperandValue(new DateTime(date.Year, date.Month, 1).AddMonths(1));
                
                xpCollection.Criteria = new BinaryOperator(propertyFunction, 
                                                                                                 valueFunction,
                                                                                                 BinaryOperatorType.GreaterOrEqual);
                // The criteria are applied when the collection loads. Only the keys are projected
                // afterwards.
                return xpCollection.Select(x => x.Id).ToList();
            }
        }

        /// <summary>
        /// DEFAULT and JAHRESABSCHLUSS runs are kept apart by typ. The year is compared through
        /// GetYear in the criteria. With no session, the shared XpoDefault.Session is used.
        /// </summary>
        public List<sal_firmaLohnlaeufe> GetAlleLLImJahr(int year, LohnlaufTyp typ = LohnlaufTyp.DEFAULT, Session session = null)
        {
            if (session == null)
            {
                session = XpoDefault.Session;
            }

            XPCollection<sal_firmaLohnlaeufe> monatsLohnläufe = new XPCollection<sal_firmaLohnlaeufe>(session);
            monatsLohnläufe.Criteria = CriteriaOperator.And(
                new BinaryOperator("lohnlauftyp", (int)typ), CriteriaOperator.Parse(string.Format("GetYear(abrechnungsdatum) == {0}", year)));
            // Reload forces a fresh read, so rows changed since the session last cached them are
            // picked up.
            monatsLohnläufe.Reload();
            return monatsLohnläufe.OrderBy(m => m.abrechnungsdatum).ToList();
        }
        
        /// <summary>
        /// Only runs in the same year and month as bis are considered, not all runs before it. With
        /// runs on days 15 and 30 of the month of bis, the result is day 30. A run in the previous
        /// month is ignored, and an empty month gives null.
        /// </summary>
        public DateTime? GetLatestAbrechnungsDatum(DateTime bis, LohnlaufTyp typ = LohnlaufTyp.DEFAULT)
        {
            List<sal_firmaLohnlaeufe> alleLLImJahrUndMonat;
            // The list is materialised inside the using block. After disposal, only the already
            // loaded dates are read.
            using (Session session = ConnectionFactory.GetSession())
            {
                alleLLImJahrUndMonat = GetAlleLLImJahrUndMonat(bis, typ, session);
            }

            return alleLLImJahrUndMonat.IsNullOrEmpty()
                ? new DateTime?()
                : new DateTime?(alleLLImJahrUndMonat.OrderByDescending(l => l.abrechnungsdatum).Select(l => l.abrechnungsdatum).FirstOrDefault());
        }

        /// <summary>
        /// Same filter as GetAlleLLImJahr, with the month added. Results are sorted by settlement
        /// date, ascending.
        /// </summary>
        public List<sal_firmaLohnlaeufe> GetAlleLLImJahrUndMonat(DateTime date, LohnlaufTyp typ = LohnlaufTyp.DEFAULT, Session session = null)
        {
            if (session == null)
            {
                session = XpoDefault.Session;
            }

            XPCollection<sal_firmaLohnlaeufe> monatsLohnläufe = new XPCollection<sal_firmaLohnlaeufe>(session);
            monatsLohnläufe.Criteria = CriteriaOperator.And(
                new BinaryOperator("lohnlauftyp", (int)typ), 
                CriteriaOperator.Parse(
                    string.Format("GetYear(abrechnungsdatum) == {0} && GetMonth(abrechnungsdatum) == {1}", date.Year, date.Month)));
            monatsLohnläufe.Reload();
            return monatsLohnläufe.OrderBy(m => m.abrechnungsdatum).ToList();
        }

        /// <summary>
        /// Matches year and month in memory for runs of every type, after loading all runs. The
        /// result is not sorted.
        /// </summary>
        public List<sal_firmaLohnlaeufe> GetLLInMonat(DateTime date)
        {
            XPCollection<sal_firmaLohnlaeufe> xpCollection = new XPCollection<sal_firmaLohnlaeufe>(XpoDefault.Session);
            xpCollection.Reload();
            return xpCollection.ToList().Where<sal_firmaLohnlaeufe>(x =>
            {
                if (x.abrechnungsdatum.Year == date.Year)
                    return x.abrechnungsdatum.Month == date.Month;
                return false;
            }).ToList();
        }

        /// <summary>
        /// Loads the DEFAULT runs from the shared session and checks whether any points to the same
        /// year key. When ll.fk_jahr has no value, the result is false even if a run's key equals
        /// 0.
        /// </summary>
        private bool LLExistsinSameYear(LohnLaufStruct ll)
        {
            return this.Data(LohnlaufTyp.DEFAULT).ToList().Any<sal_firmaLohnlaeufe>(x =>
            {
                int key_jahr = x.fk_jahr.key_jahr;
                int? fkJahr = ll.fk_jahr;
                if (key_jahr == fkJahr.GetValueOrDefault())
                    return fkJahr.HasValue;
                return false;
            });
        }

        /// <summary>
        /// Both bounds are widened to whole months: from the first day of von's month to the last
        /// day of bis's month. With von on day 20 of month 2 and bis on day 5 of month 4, runs from
        /// day 1 of month 2 through the last day of month 4 match. The filter and sort run in
        /// memory.
        /// </summary>
        public List<sal_firmaLohnlaeufe> GeLLBetweenDates(DateTime von, DateTime bis, LohnlaufTyp typ = LohnlaufTyp.DEFAULT, Session session = null)
        {
            if (session == null)
            {
                session = XpoDefault.Session;
            }

            XPCollection<sal_firmaLohnlaeufe> x = new XPCollection<sal_firmaLohnlaeufe>(session);
            x.Reload();
            return x.ToList().Where<sal_firmaLohnlaeufe>(m =>
            {
                if (m.abrechnungsdatum >= Commons.Extensions.FirstDayOfMonth(von) && m.abrechnungsdatum <= Commons.Extensions.LastDayOfMonth(bis))
                    return m.lohnlauftyp == (int)typ;
                return false;
            }).OrderBy<sal_firmaLohnlaeufe, DateTime>(m => m.abrechnungsdatum).ToList();
        }

        /// <summary>
        /// Latest run of the given type by settlement date, or null when none exists. OrderBy is
        /// stable, so among runs on the same date the one loaded last is returned.
        /// </summary>
        public sal_firmaLohnlaeufe GetLastLL(LohnlaufTyp typ = LohnlaufTyp.DEFAULT)
        {
            XPCollection<sal_firmaLohnlaeufe> x = new XPCollection<sal_firmaLohnlaeufe>(XpoDefault.Session);
            x.Reload();
            return x.ToList().Where<sal_firmaLohnlaeufe>(m => m.lohnlauftyp == (int)typ).OrderBy<sal_firmaLohnlaeufe, DateTime>(
                        m => m.abrechnungsdatum).LastOrDefault<sal_firmaLohnlaeufe>();
        }

        /// <summary>
        /// Filters runs to current's year and orders them by month only. Among several runs in the
        /// latest month, the result is the one loaded last, which is not necessarily the one with
        /// the latest day.
        /// </summary>
        public sal_firmaLohnlaeufe GetLastLLImJahr(DateTime current, LohnlaufTyp typ = LohnlaufTyp.DEFAULT)
        {
            XPCollection<sal_firmaLohnlaeufe> x = new XPCollection<sal_firmaLohnlaeufe>(XpoDefault.Session);
            x.Reload();
            return x.ToList().Where<sal_firmaLohnlaeufe>(m =>
    {
        if (m.abrechnungsdatum.Year == current.Year)
            return m.lohnlauftyp == (int)typ;
        return false;
    }).OrderBy<sal_firmaLohnlaeufe, int>(m => m.abrechnungsdatum.Month).LastOrDefault<sal_firmaLohnlaeufe>();
        }

        /// <summary>
        /// Runs of the given type dated up to date are grouped by calendar month, and each month
        /// keeps its latest run. The two most recent months are returned, newest first. For
        /// example, runs on day 10 and day 25 of month 5 plus day 28 of month 4 yield day 25 of
        /// month 5, then day 28 of month 4. With one month of data, one item is returned.
        /// </summary>
        public List<LohnLaufStruct> GetLast2LL(DateTime date, LohnlaufTyp typ = LohnlaufTyp.DEFAULT)
        {
            using (Session session = new Session())
            {
                return new XPCollection<sal_firmaLohnlaeufe>(session).ToList().Where<sal_firmaLohnlaeufe>(m =>
    {
        if (m.abrechnungsdatum <= date)
            return m.lohnlauftyp == (int)typ;
        return false;
    }).GroupBy(p => new DateTime(p.abrechnungsdatum.Year, p.abrechnungsdatum.Month, 1)).ToDictionary(y => y.Key, y => y.OrderByDescending(x => x.abrechnungsdatum).First()).OrderByDescending<KeyValuePair<DateTime, sal_firmaLohnlaeufe>, DateTime>(x => x.Key).Take<KeyValuePair<DateTime, sal_firmaLohnlaeufe>>(2).Select<KeyValuePair<DateTime, sal_firmaLohnlaeufe>, LohnLaufStruct>(x => new LohnLaufStruct(x.Value)).ToList<LohnLaufStruct>();
            }
        }

        /// <summary>
        /// DEFAULT runs from day 1 of the active run's year through the last day of its month, read
        /// in the given session. The active run is looked up in that session without the override.
        /// If there is none, reading its date throws.
        /// </summary>
        public List<sal_firmaLohnlaeufe> GetLohnläufeInYear(Session session)
        {
            sal_firmaLohnlaeufe aktuellerLL = GetAktuellerLL(session);
            DateTime year = aktuellerLL.abrechnungsdatum.FirstDayOfYear();
            DateTime month = aktuellerLL.abrechnungsdatum.LastDayOfMonth();
            XPCollection<sal_firmaLohnlaeufe> xpCollection = new XPCollection<sal_firmaLohnlaeufe>(session);
            CriteriaOperator[] operands = new CriteriaOperator[3]
            {
        new BinaryOperator("abrechnungsdatum", year, BinaryOperatorType.GreaterOrEqual),
        new BinaryOperator("abrechnungsdatum", month, BinaryOperatorType.LessOrEqual),
        new BinaryOperator("lohnlauftyp", (int)LohnlaufTyp.DEFAULT, BinaryOperatorType.Equal)
            };
            xpCollection.Criteria = CriteriaOperator.And(operands);
            return xpCollection.ToList().OrderBy<sal_firmaLohnlaeufe, DateTime>(x => x.abrechnungsdatum).ToList<sal_firmaLohnlaeufe>();
        }
        /// <summary>
        /// DEFAULT runs from day 1 of fromYear through the end of the month of the static
        /// Abrechnungsdatum. That date comes from the override or the cache, not from the session
        /// passed in.
        /// </summary>
        public List<sal_firmaLohnlaeufe> GetLohnläufeBisCurrent(Session session, int fromYear)
        {
            XPCollection<sal_firmaLohnlaeufe> xpCollection = new XPCollection<sal_firmaLohnlaeufe>(session);
            CriteriaOperator[] operands = new CriteriaOperator[3]
            {
        new BinaryOperator("abrechnungsdatum", new DateTime(fromYear, 1, 1), BinaryOperatorType.GreaterOrEqual),
        new BinaryOperator("abrechnungsdatum", Commons.Extensions.LastDayOfMonth(Abrechnungsdatum), BinaryOperatorType.LessOrEqual),
        new BinaryOperator("lohnlauftyp", (int)LohnlaufTyp.DEFAULT, BinaryOperatorType.Equal)
            };
            xpCollection.Criteria = CriteriaOperator.And(operands);
            return xpCollection.ToList().OrderBy<sal_firmaLohnlaeufe, DateTime>(x => x.abrechnungsdatum).ToList<sal_firmaLohnlaeufe>();
        }

        /// <summary>
        /// Runs of the given type dated up to and including the static Abrechnungsdatum itself.
        /// Unlike the session overload, the bound is not extended to month end. The filter runs in
        /// memory after a reload.
        /// </summary>
        public List<sal_firmaLohnlaeufe> GetLohnläufeBisCurrent(int? fromYear = null, LohnlaufTyp typ = LohnlaufTyp.DEFAULT)
        {
            XPCollection<sal_firmaLohnlaeufe> monatsLohnläufe = new XPCollection<sal_firmaLohnlaeufe>(XpoDefault.Session);
            monatsLohnläufe.Reload();
            return monatsLohnläufe.ToList()
                                                                     .ToList()
                                                                     .Where<sal_firmaLohnlaeufe>(m =>
            {
                if (m.abrechnungsdatum <= Abrechnungsdatum)
                    return m.lohnlauftyp == (int)typ;
                return false;
            }).OrderBy<sal_firmaLohnlaeufe, DateTime>(m => m.abrechnungsdatum).ToList<sal_firmaLohnlaeufe>();
        }

        /// <summary>
        /// Like GetLohnläufeBisCurrent, but runs of every type are included.
        /// </summary>
        public List<sal_firmaLohnlaeufe> GetAllLohnläufeBisCurrent(int? fromYear = null)
        {
            XPCollection<sal_firmaLohnlaeufe> x = new XPCollection<sal_firmaLohnlaeufe>(XpoDefault.Session);
            x.Reload();
            return x.ToList().ToList().Where<sal_firmaLohnlaeufe>(m => m.abrechnungsdatum <= Abrechnungsdatum).OrderBy<sal_firmaLohnlaeufe, DateTime>(m => m.abrechnungsdatum).ToList<sal_firmaLohnlaeufe>();
        }

        /// <summary>
        /// Strictly before Abrechnungsdatum, so the active run and any other run on the same date
        /// are excluded.
        /// </summary>
        public List<sal_firmaLohnlaeufe> GetLohnläufeBisCurrentExklusiv(LohnlaufTyp typ = LohnlaufTyp.DEFAULT)
        {
            XPCollection<sal_firmaLohnlaeufe> monatsLohnläufe = new XPCollection<sal_firmaLohnlaeufe>(XpoDefault.Session);
            monatsLohnläufe.Reload();
            return monatsLohnläufe.ToList().ToList().Where<sal_firmaLohnlaeufe>(m =>
            {
                if (m.abrechnungsdatum < Abrechnungsdatum)
                    return m.lohnlauftyp == (int)typ;
                return false;
            }).OrderBy<sal_firmaLohnlaeufe, DateTime>(m => m.abrechnungsdatum).ToList<sal_firmaLohnlaeufe>();
        }

        /// <summary>
        /// Same strict bound as GetLohnläufeBisCurrentExklusiv, across runs of all types.
        /// </summary>
        public List<sal_firmaLohnlaeufe> GetAllLohnläufeBisCurrentExklusiv()
        {
            XPCollection<sal_firmaLohnlaeufe> x = new XPCollection<sal_firmaLohnlaeufe>(XpoDefault.Session);
            x.Reload();
            return x.ToList().ToList().Where<sal_firmaLohnlaeufe>(m => m.abrechnungsdatum < Abrechnungsdatum).OrderBy<sal_firmaLohnlaeufe, DateTime>(m => m.abrechnungsdatum).ToList<sal_firmaLohnlaeufe>();
        }

        /// <summary>
        /// Checks whether a JAHRESABSCHLUSS run exists in the calendar year of the given date. The
        /// day and month play no part.
        /// </summary>
        public bool ExistsAlreadyJahresabschluss(DateTime abrechnungsdatum)
        {
            XPCollection<sal_firmaLohnlaeufe> xpCollection = new XPCollection<sal_firmaLohnlaeufe>(XpoDefault.Session);
            CriteriaOperator[] operands = new CriteriaOperator[2]
            {
        new BinaryOperator("lohnlauftyp", (int)LohnlaufTyp.JAHRESABSCHLUSS, BinaryOperatorType.Equal),
        CriteriaOperator.Parse(string.Format("GetYear(abrechnungsdatum) == {0}", abrechnungsdatum.Year), new object[0])
            };
            xpCollection.Criteria = CriteriaOperator.And(operands);
            xpCollection.Reload();
            return xpCollection.Any<sal_firmaLohnlaeufe>();
        }

        /// <summary>
        /// All runs of every type, sorted by sortkey on XpoDefault.Session. With
        /// DeleteObjectOnRemove set, removing an item from the returned collection deletes that run
        /// in XPO.
        /// </summary>
        public XPCollection<sal_firmaLohnlaeufe> AllData()
        {
            XPCollection<sal_firmaLohnlaeufe> xpCollection = new XPCollection<sal_firmaLohnlaeufe>(XpoDefault.Session);
            xpCollection.Sorting.Add(new SortProperty("sortkey", SortingDirection.Ascending));
            xpCollection.DeleteObjectOnRemove = true;
            xpCollection.Reload();
            return xpCollection;
        }

        /// <summary>
        /// Runs of one type in the given session, sorted by sortkey. Removing an item from the
        /// collection deletes the run, as in AllData.
        /// </summary>
        public XPCollection<sal_firmaLohnlaeufe> Data(Session session, LohnlaufTyp typ = LohnlaufTyp.DEFAULT)
        {
            XPCollection<sal_firmaLohnlaeufe> xpCollection = new XPCollection<sal_firmaLohnlaeufe>(session);
            
            xpCollection.Criteria = CriteriaOperator.And(new BinaryOperator("lohnlauftyp", (int)typ, BinaryOperatorType.Equal));
            xpCollection.Sorting.Add(new SortProperty("sortkey", SortingDirection.Ascending));
            xpCollection.DeleteObjectOnRemove = true;
            xpCollection.Reload();
            return xpCollection;
        }

        public XPCollection<sal_firmaLohnlaeufe> Data(LohnlaufTyp typ = LohnlaufTyp.DEFAULT)
        {
            return Data(XpoDefault.Session, typ);
        }

        /// <summary>
        /// Runs of one type dated on or before bis, inclusive, on the shared session. Removing an
        /// item deletes the run.
        /// </summary>
        public XPCollection<sal_firmaLohnlaeufe> Data(DateTime bis, LohnlaufTyp typ = LohnlaufTyp.DEFAULT)
        {
            XPCollection<sal_firmaLohnlaeufe> xpCollection = new XPCollection<sal_firmaLohnlaeufe>(XpoDefault.Session);
            xpCollection.Criteria = CriteriaOperator.And(new BinaryOperator("lohnlauftyp", (int)typ, BinaryOperatorType.Equal), new BinaryOperator("abrechnungsdatum", bis, BinaryOperatorType.LessOrEqual));
            xpCollection.Sorting.Add(new SortProperty("sortkey", SortingDirection.Ascending));
            xpCollection.DeleteObjectOnRemove = true;
            xpCollection.Reload();
            return xpCollection;
        }

        /// <summary>
        /// True only when the given run sorts before the active run by sortkey. For the active run
        /// itself the result is false. Both runs must exist, because a missing record makes
        /// DataClass return null and the sortkey access throws.
        /// </summary>
        public bool IstAktivierbar(int key)
        {
            return DataClass(new int?(key), null).sortkey < DataClass(new int?(Lohnlauf.AktuellerKey), null).sortkey;
        }

        /// <summary>
        /// First clears aktiv on every active DEFAULT run, so at most one DEFAULT run stays active.
        /// Then it activates the given run and fills empty dates. With an unknown key, the
        /// deactivation still happens and no run is left active.
        /// </summary>
        public void AktiviereLL(int key, Session session = null)
        {
            if (session == null)
            {
                session = XpoDefault.Session;
            }

            DeaktiviereAllAktivLL(session);
            sal_firmaLohnlaeufe objectByKey = session.GetObjectByKey<sal_firmaLohnlaeufe>(key);
            if (objectByKey != null)
            {
                objectByKey.aktiv = 1;
                // A date counts as empty when it equals either DateTime.MinValue or the SQL Server
                // minimum. Unterschrifts-, Valuta- and Fibudatum then take the settlement date.
                if (objectByKey.unterschriftsdatum == DateTime.MinValue || objectByKey.unterschriftsdatum == SqlDateTime.MinValue.Value)
                    objectByKey.unterschriftsdatum = objectByKey.abrechnungsdatum;
                if (objectByKey.valutadatum == DateTime.MinValue || objectByKey.valutadatum == SqlDateTime.MinValue.Value)
                    objectByKey.valutadatum = objectByKey.abrechnungsdatum;
                if (objectByKey.fibudatum == DateTime.MinValue || objectByKey.fibudatum == SqlDateTime.MinValue.Value)
                    objectByKey.fibudatum = objectByKey.abrechnungsdatum;
                objectByKey.Save();
            }
            // The cache is cleared and the cached settlement date reset so that later reads pick
            // up the newly activated run.
            LoerCache.DeleteAllCache();
            ResetAbrechnungsDatum();
        }

        /// <summary>
        /// Year of the active run, or of the override when one is set, as an int. -1 when there is
        /// none. AktuellerLL is read twice, which queries the database twice when no override is
        /// set.
        /// </summary>
        public static int Jahr
        {
            get
            {
                if (Lohnlauf.AktuellerLL == null) {
                    return -1;
                }
                else
                return System.Convert.ToInt32(Lohnlauf.AktuellerLL.fk_jahr.jahr);
            }
        }

        /// <summary>
        /// Formats a label as two-digit month, name, optional short name in brackets, and year in
        /// square brackets, for example "03 - &lt;name&gt; (&lt;short&gt;) [&lt;year&gt;]". Without
        /// a short name, two spaces remain before the year. Null gives an empty string.
        /// </summary>
        public static string Bezeichnung(sal_firmaLohnlaeufe ll)
        {
            if (ll != null)
            {
                string kuerzel = ll.GetKuerzel();
                string kuerzelText = !string.IsNullOrEmpty(kuerzel) ? "(" + kuerzel + ")" : string.Empty;
                return string.Format("{0:MM} - {1} {2} [{3}]", ll.abrechnungsdatum, ll.GetBezeichnung(), kuerzelText, ll.fk_jahr.jahr);
            }
            return string.Empty;
        }
        /// <summary>
        /// Resolves the key through DataClass. A key with no record gives null and therefore an
        /// empty label.
        /// </summary>
        public static string Bezeichnung(int key)
        {
            return Lohnlauf.Bezeichnung(Lohnlauf.DataClass(new int?(key), null));
        }

        /// <summary>
        /// A null key means the active run, or -1 when none exists. Returns null when no session is
        /// available. For a missing key, GetObjectByKey also yields null.
        /// </summary>
        public static sal_firmaLohnlaeufe DataClass(int? key = null, Session session = null)
        {
            if (session == null)
            {
                session = XpoDefault.Session;
            }

            if (session == null)
                return null;
            int lohnlaufKey = (key.HasValue ? key.GetValueOrDefault() : Lohnlauf.AktuellerKey);
            return session.GetObjectByKey<sal_firmaLohnlaeufe>(lohnlaufKey);
        }

        /// <summary>
        /// Computes the date one month after the latest run of any type. If the latest run fell on
        /// its month's last day, the result is moved to the last day of the following month. Day 30
        /// of month 4 gives day 31 of month 5. Day 30 of month 1 gives the last day of month 2,
        /// through AddMonths clamping.
        /// </summary>
        public DateTime GetNextLLDate()
        {
            using (Session session = new Session())
            {
                DateTime maxDatum = new XPQuery<sal_firmaLohnlaeufe>(session).Max<sal_firmaLohnlaeufe, DateTime>((System.Linq.Expressions.Expression<Func<sal_firmaLohnlaeufe, DateTime>>)(t => t.abrechnungsdatum));
                // Drops the time of day, so the returned date is midnight.
                DateTime letztesDatum = new DateTime(maxDatum.Year, maxDatum.Month, maxDatum.Day);
                DateTime naechstesDatum = letztesDatum.AddMonths(1);
                if (maxDatum.Day == letztesDatum.LastDayOfMonth().Day)
                    naechstesDatum = naechstesDatum.LastDayOfMonth();
                return naechstesDatum;
            }
        }

        /// <summary>
        /// Builds an unsaved DEFAULT run in memory. All dates are set to date, and it is marked as
        /// entered today by the logged-in user. Short names and names are month abbreviations and
        /// full month names, with slots 0 to 3 in German, French, Italian and English. No key is
        /// set.
        /// </summary>
        public LohnLaufStruct CreateLL(DateTime date)
        {
            return new LohnLaufStruct()
            {
                abrechnungsdatum = date,
                betrifftdatum = date,
                fibudatum = date,
                unterschriftsdatum = date,
                valutadatum = date,
                erfasstAm = DateTime.Today,
                erfasstVon = SessionManager.Current.LoggedInUser.Loginname,
                lohncode = 0,
                visible = 1,
                Kürzel0 = date.ToString("MMM", CultureInfoProvider.CultureInfoByLanguage(Language.German)),
                Kürzel1 = date.ToString("MMM", CultureInfoProvider.CultureInfoByLanguage(Language.French)),
                Kürzel2 = date.ToString("MMM", CultureInfoProvider.CultureInfoByLanguage(Language.Italian)),
                Kürzel3 = date.ToString("MMM", CultureInfoProvider.CultureInfoByLanguage(Language.English)),
                Bezeichnung0 = date.ToString("MMMM", CultureInfoProvider.CultureInfoByLanguage(Language.German)),
                Bezeichnung1 = date.ToString("MMMM", CultureInfoProvider.CultureInfoByLanguage(Language.French)),
                Bezeichnung2 = date.ToString("MMMM", CultureInfoProvider.CultureInfoByLanguage(Language.Italian)),
                Bezeichnung3 = date.ToString("MMMM", CultureInfoProvider.CultureInfoByLanguage(Language.English)),
                lohnlauftyp = LohnlaufTyp.DEFAULT
            };
        }

        /// <summary>
        /// Updates the run with the given Id, or creates a new one when Id is 0 or less. A new run
        /// gets the next key, the year for the settlement date (found or created), and a sortkey
        /// one above the current maximum. A new run also gets a period covering the whole
        /// settlement month, for all persons.
        /// </summary>
        public void AddSalaryCycle(LohnLaufStruct newSalaryCycle)
        {
            // The settlement year and month drive the year lookup and the range of the period
            // created for a new run.
            var year = newSalaryCycle.abrechnungsdatum.Year;
            var month = newSalaryCycle.abrechnungsdatum.Month;
            BizHelper.ExecuteInOneSeparateTransaction(session =>
            {
                // The year record is fetched or created even when an existing run is updated, but
                // it is only assigned to new runs. An updated run keeps its previous year even if
                // its date moves into another year.
                sal_firmaLohnlaufjahr soure = _lohnLaufJahrDao.GetOrCreate(session, year);
                sal_firmaLohnlaeufe mdo;
                if (newSalaryCycle.Id > 0)
                {
                    mdo = ByPk(session, newSalaryCycle.Id);
                }
                else
                {
                    mdo = new sal_firmaLohnlaeufe(session);
                    // GetNextKey does not use the argument. It reads the maximum key through its
                    // own new session, not the transaction's session.
                    mdo.key_Lohnlauf = GetNextKey(session);
                    mdo.fk_jahr = soure;
                    // A new run sorts after every existing run of any type. IstAktivierbar relies
                    // on this ordering.
                    mdo.sortkey = new XPQuery<sal_firmaLohnlaeufe>(session).Max(t => t.sortkey) + 1;
                }
                
                // These fields are overwritten on both update and create. aktiv, gesperrt and
                // fixdatum are not touched here.
                mdo.abrechnungsdatum = newSalaryCycle.abrechnungsdatum;
                mdo.betrifftdatum = newSalaryCycle.betrifftdatum;
                mdo.fibudatum = newSalaryCycle.fibudatum;
                mdo.unterschriftsdatum = newSalaryCycle.unterschriftsdatum;
                mdo.valutadatum = newSalaryCycle.valutadatum;
                mdo.erfasstAm = newSalaryCycle.erfasstAm;
                mdo.erfasstVon = newSalaryCycle.erfasstVon;
                mdo.lohncode = newSalaryCycle.lohncode;
                mdo.visible = newSalaryCycle.visible;
                mdo.Kürzel0 = newSalaryCycle.Kürzel0;
                mdo.Kürzel1 = newSalaryCycle.Kürzel1;
                mdo.Kürzel2 = newSalaryCycle.Kürzel2;
                mdo.Kürzel3 = newSalaryCycle.Kürzel3;
                mdo.Bezeichnung0 = newSalaryCycle.Bezeichnung0;
                mdo.Bezeichnung1 = newSalaryCycle.Bezeichnung1;
                mdo.Bezeichnung2 = newSalaryCycle.Bezeichnung2;
                mdo.Bezeichnung3 = newSalaryCycle.Bezeichnung3;
                mdo.lohnlauftyp = (int)newSalaryCycle.lohnlauftyp;
                mdo.FK_lohnlauf_template = newSalaryCycle.fk_template;
                
                // An existing run keeps its periods.
                if (newSalaryCycle.Id > 0)
                {
                    return;
                }

                // The new run gets one period spanning its whole settlement month. In month 2 of a
                // leap year, Bis is day 29. The period has lohncodewert -1, and its texts come
                // from resources in the four language slots.
                new sal_firmaLohnperioden(session)
                {
                    fk_lohnlauf = mdo,
                    key_Lohnperiode = _lohnPeriode.GetUniqueKey(session),
                    Von = new DateTime(year, month, 1),
                    Bis = new DateTime(year, month, DateTime.DaysInMonth(year, month)),

                    kuerzel = PayrollAdminBIZ.Properties.Resources.Lohnlauf_NeuerLohnLauf_Alle,
                    lohncodewert = -1,
                    schedulefarbe = 0,
                    sortkey = 0,
                    visible = 1,
                    erfasstAm = DateTime.Now,
                    erfasstVon = SessionManager.Current.LoggedInUser.Loginname,

                    Bezeichnung0 = Utils.Translate("Lohnlauf_NeuerLohnLauf_Alle_Personen", typeof(MIVORIO.BIZ.Properties.Resources), Language.German),
                    Bezeichnung1 = Utils.Translate("Lohnlauf_NeuerLohnLauf_Alle_Personen", typeof(MIVORIO.BIZ.Properties.Resources), Language.French),
                    Bezeichnung2 = Utils.Translate("Lohnlauf_NeuerLohnLauf_Alle_Personen", typeof(MIVORIO.BIZ.Properties.Resources), Language.Italian),
                    Bezeichnung3 = Utils.Translate("Lohnlauf_NeuerLohnLauf_Alle_Personen", typeof(MIVORIO.BIZ.Properties.Resources), Language.English)
                }.Save();
            }, ex => Logger.Error(ex), true);
        }

        /// <summary>
        /// Inside one separate transaction, deletes the run and every row tied to its key. The
        /// history DAOs and publishing DAO are called first, then a single SQL batch runs. Errors
        /// go to the log through the error callback.
        /// </summary>
        public void Delete(int llKey)
        {
            BizHelper.ExecuteInOneSeparateTransaction(session =>
            {
                Logger.Debug(string.Format("Start deleting LL {0}", llKey));

                var deleteSQL = string.Empty;

                // Only the first sal_fibuconfigbasis row of the run is loaded. Its key selects the
                // configuration child rows to delete.
                var llconfigQuery = new XPCollection<sal_fibuconfigbasis>(session);
                llconfigQuery.Criteria = CriteriaOperator.Parse(string.Format("fk_lohnlauf = {0}", llKey));
                sal_fibuconfigbasis configBasis = llconfigQuery.FirstOrDefault();

                _publishingDao.Delete(new SalarySheetReportPeriod(llKey));

                deleteSQL = string.Empty;

                _historyService.DeleteHistory(session, llKey);
                _fakVerbandDao.DeleteHistory(session, llKey);
                _ahvHistoryDao.DeleteHistory(session, llKey);

                if (configBasis != null)
                {
                    Logger.Debug(string.Format("=> ConfigKey sal_fibuconfigbasis: {0}", configBasis.key_config));
                    var key_config = configBasis.key_config;

                    // The configuration's child rows are deleted before sal_fibuconfigbasis itself
                    // further down, so no remaining row still points at a deleted configuration.
                    deleteSQL += string.Format("DELETE FROM sal_fibuconfigloa            WHERE fk_config = {0} \n", key_config);
                    deleteSQL += string.Format("DELETE FROM sal_fibuconfigstelle         WHERE fk_config = {0} \n", key_config);
                    deleteSQL += string.Format("DELETE FROM sal_fibuconfigorganisation   WHERE fk_config = {0} \n", key_config);

                    deleteSQL += string.Format("DELETE FROM sal_jahrfibu                 WHERE FK_KonfigFibu = {0} \n", key_config);
                }

                // sal_fibuvorerfassung rows are found through sal_vorerfassung, so they must be
                // deleted before sal_vorerfassung is cleared near the end of the batch.
                deleteSQL += string.Format("DELETE from sal_fibuvorerfassung where fk_vorerfassung in (select key_vorerfassung from sal_vorerfassung where FK_LohnLauf = {0}) \n", llKey);
                deleteSQL += string.Format("DELETE FROM sal_jahrberkoord  WHERE  EXISTS( SELECT Key_Jahr FROM sal_jahr WHERE sal_jahrberkoord.fk_jahr = Key_Jahr AND FK_LohnLauf = {0}) \n", llKey);
                // sal_ELMResult is reached through sal_ELMStatus, so it goes first.
                deleteSQL += string.Format("DELETE FROM sal_ELMResult WHERE ELMStatus IN (SELECT Key_ELMStatus from sal_ELMStatus  WHERE FK_LohnLauf = {0})\n", llKey);
                deleteSQL += string.Format("DELETE FROM sal_ELMStatus WHERE FK_LohnLauf = {0}\n", llKey);

                deleteSQL += string.Format("DELETE FROM sal_fibuconfigbasis WHERE fk_lohnlauf = {0}\n", llKey);
                deleteSQL += string.Format("DELETE FROM sal_fibukonto WHERE fk_lohnlauf = {0}\n", llKey);
                deleteSQL += string.Format("DELETE FROM sal_jahr WHERE FK_LohnLauf = {0}\n", llKey);
                deleteSQL += string.Format("DELETE FROM sal_jahrauszahlung WHERE fk_lohnlauf = {0}\n", llKey);
                deleteSQL += string.Format("DELETE FROM sal_jahrauszahlung_archived WHERE fk_lohnlauf = {0}\n", llKey);
                deleteSQL += string.Format("DELETE FROM sal_kostenstellen WHERE fk_lohnlauf = {0}\n", llKey);
                deleteSQL += string.Format("DELETE FROM sal_kstsichtweisen WHERE fk_lohnlauf = {0}\n", llKey);
                deleteSQL += string.Format("DELETE FROM sal_kstverteilung WHERE fk_lohnlauf = {0}\n", llKey);
                
                deleteSQL += string.Format("DELETE FROM sal_lohnblattbemerkungen WHERE fk_lohnlauf = {0}\n", llKey);
                deleteSQL += string.Format("DELETE FROM sal_lohnlauferrors WHERE FK_Lohnlauf = {0}\n", llKey);

                deleteSQL += string.Format("DELETE FROM sal_mitarbeiter_h WHERE fk_lohnlauf = {0}\n", llKey);
                deleteSQL += string.Format("DELETE FROM sal_xxmitarbeiterstelle_h WHERE fk_lohnlauf = {0}\n", llKey);

                deleteSQL += string.Format("DELETE FROM sal_mitarbeiterorgcodes WHERE fk_lohnlauf = {0}\n", llKey);
                deleteSQL += string.Format("DELETE FROM sal_mitarbQstCodeHist WHERE fk_lohnlauf = {0}\n", llKey);
                deleteSQL += string.Format("DELETE FROM sal_mitarbQstELM WHERE fk_lohnlauf = {0}\n", llKey);

                // Corrections are deleted both where this run is the referenced run and where it
                // is the owning run.
                deleteSQL += string.Format("DELETE FROM sal_mitarbQstKorr WHERE fk_betrifftlohnlauf = {0}\n", llKey);
                deleteSQL += string.Format("DELETE FROM sal_mitarbQstKorr WHERE fk_lohnlauf = {0}\n", llKey);
                
                deleteSQL += string.Format("DELETE FROM sal_organisationscodes WHERE fk_lohnlauf = {0}\n", llKey);
                
                // Items are deleted through their parent sal_qstnebenbesch rows, which therefore
                // go second.
                deleteSQL += string.Format("DELETE FROM sal_qstnebenbeschitem  WHERE  EXISTS( SELECT FK_qstnebenbesch_id FROM sal_qstnebenbesch WHERE sal_qstnebenbesch.sal_qstnebenbesch_id = sal_qstnebenbeschitem.FK_qstnebenbesch_id AND FK_LohnLauf = {0}) \n", llKey);
                deleteSQL += string.Format("DELETE FROM sal_qstnebenbesch WHERE FK_lohnlauf = {0}\n", llKey);
                
                deleteSQL += string.Format("DELETE FROM sal_vorerfassung WHERE FK_LohnLauf = {0}\n", llKey);

                // The periods and then the run itself come last, after everything that references
                // them.
                deleteSQL += string.Format("DELETE FROM sal_firmaLohnperioden WHERE fk_lohnlauf = {0}\n", llKey);
                deleteSQL += string.Format("DELETE FROM sal_firmaLohnlaeufe WHERE key_Lohnlauf = {0}\n", llKey);

                // The whole batch is sent in one call within the transaction.
                session.ExecuteNonQuery(deleteSQL);
            },
            ex =>
            {
                Logger.Error(ex);
            }, true);
        }

        /// <summary>
        /// Lists active positions of non-template employees that are employed in the active
        /// settlement month but have no sal_jahr row for the active run. A position counts when it
        /// started in or before that month and has no exit, an exit in or after that month, or
        /// austrittaufheben = 1. With the active month 6, an exit in month 5 of the same year
        /// excludes the position, while an entry in month 6 includes it.
        /// </summary>
        public List<PersInfoStruct> GetAllNichtBerechnetenStellen()
        {
            List<PersInfoStruct> list = new List<PersInfoStruct>();

            // The key and date are read once into locals that shadow the static members. The query
            // therefore uses one fixed pair even if those members change while it runs.
            int AktuellerKey = Lohnlauf.AktuellerKey;
            DateTime Abrechnungsdatum = Lohnlauf.Abrechnungsdatum;
            int month = Abrechnungsdatum.Month;
            int year = Abrechnungsdatum.Year;

            var query = $@"SELECT rtrim(sal_mitarbeiter.PersNr) as pnr, 
rtrim(sal_mitarbeiter.Name) as namen, 
rtrim(sal_mitarbeiter.Vorname) as vorname, 
sal_xxmitarbeiterstelle.Stelle_Eintritt, 
sal_xxmitarbeiterstelle.Stelle_Austritt, 
sal_xxmitarbeiterstelle.Stelle_Aktiv, 
sal_xxmitarbeiterstelle.austrittaufheben, 
rtrim(sal_Stellen.bezeichnung0) as stelle 
FROM sal_xxmitarbeiterstelle INNER JOIN 
sal_mitarbeiter ON sal_xxmitarbeiterstelle.fk_mitarbeiter = sal_mitarbeiter.key_mitarbeiter INNER JOIN 
sal_Stellen ON sal_xxmitarbeiterstelle.FK_Stelle = sal_Stellen.Key_Stelle 
WHERE (YEAR(sal_xxmitarbeiterstelle.Stelle_Eintritt) < {year} 
    OR  (YEAR(sal_xxmitarbeiterstelle.Stelle_Eintritt) = {year} 
        AND MONTH(sal_xxmitarbeiterstelle.Stelle_Eintritt) <= {month})) 
  AND sal_mitarbeiter.template = 0 
  AND (YEAR(sal_xxmitarbeiterstelle.Stelle_Austritt) IS NULL 
       OR YEAR(sal_xxmitarbeiterstelle.Stelle_Austritt) > {year} 
       OR (YEAR(sal_xxmitarbeiterstelle.Stelle_Austritt) = {year} 
           AND MONTH(sal_xxmitarbeiterstelle.Stelle_Austritt) >= {month}) 
       OR sal_xxmitarbeiterstelle.austrittaufheben = 1) 
  AND sal_xxmitarbeiterstelle.Stelle_Aktiv = 1 
  AND sal_xxmitarbeiterstelle.Key_MaStelle NOT IN 
      (SELECT DISTINCT sal_jahr.FK_PersStelle FROM sal_jahr WHERE sal_jahr.fk_lohnlauf = {AktuellerKey}) 
ORDER BY sal_mitarbeiter.PersNr ";

            SelectedData selectedData = null;
            selectedData = XpoDefault.Session.ExecuteQuery(query);

            // A null result or an empty first result set gives an empty list.
            if ((selectedData != null ? selectedData.ResultSet : null) != null && selectedData.ResultSet[0].Rows.Any<SelectStatementResultRow>())
            {
                for (int index = 0; index < selectedData.ResultSet[0].Rows.Count<SelectStatementResultRow>(); ++index)
                {
                    // Values are read by position, matching the SELECT column order 0 to 7. A row
                    // with a null PersNr is skipped entirely.
                    object pnr = selectedData.ResultSet[0].Rows[index].Values[0];
                    if (pnr != null)
                    {
                        PersInfoStruct persInfoStruct = new PersInfoStruct()
                        {
                            pnr = Convert.ToString(pnr)
                        };
                        object namen = selectedData.ResultSet[0].Rows[index].Values[1];
                        if (namen != null)
                            persInfoStruct.namen = Convert.ToString(namen);
                        object vorname = selectedData.ResultSet[0].Rows[index].Values[2];
                        if (vorname != null)
                            persInfoStruct.vorname = Convert.ToString(vorname);
                        object eintritt = selectedData.ResultSet[0].Rows[index].Values[3];
                        if (eintritt != null)
                            persInfoStruct.Stelle_Eintritt = Convert.ToDateTime(eintritt);
                        object austritt = selectedData.ResultSet[0].Rows[index].Values[4];
                        if (austritt != null)
                            persInfoStruct.Stelle_Austritt = new DateTime?(Convert.ToDateTime(austritt));
                        object aktiv = selectedData.ResultSet[0].Rows[index].Values[5];
                        if (aktiv != null)
                            persInfoStruct.Stelle_Aktiv = Convert.ToBoolean(aktiv);
                        object austrittAufheben = selectedData.ResultSet[0].Rows[index].Values[6];
                        if (austrittAufheben != null)
                            persInfoStruct.austrittaufheben = Convert.ToBoolean(austrittAufheben);
                        object stelle = selectedData.ResultSet[0].Rows[index].Values[7];
                        if (stelle != null)
                            persInfoStruct.stelle = Convert.ToString(stelle);
                        list.Add(persInfoStruct);
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Clears aktiv on every active DEFAULT run and saves each one. Runs of other types are not
        /// changed.
        /// </summary>
        private void DeaktiviereAllAktivLL(Session session = null)
        {
            if (session == null)
            {
                session = XpoDefault.Session;
            }

            XPCollection<sal_firmaLohnlaeufe> monatsLohnläufe = new XPCollection<sal_firmaLohnlaeufe>(session);
            
            monatsLohnläufe.Criteria = CriteriaOperator.And(new BinaryOperator("lohnlauftyp", (int)LohnlaufTyp.DEFAULT, BinaryOperatorType.Equal), CriteriaOperator.Parse("aktiv == true"));
            
            foreach (sal_firmaLohnlaeufe llToDeactivate in monatsLohnläufe)
            {
                llToDeactivate.aktiv = 0;
                llToDeactivate.Save();
            }
        }

        /// <summary>
        /// -1 stands for the active run, including the override when set. The result is null when
        /// the key has no record.
        /// </summary>
        public static LohnLaufStruct GetAktuellerLohnlauf(int key = -1)
        {
            return Lohnlauf.Data(key == -1 ? Lohnlauf.AktuellerKey : key);
        }

        /// <summary>
        /// The override wins. Otherwise the date is loaded once and kept in _abrechnungsDatum,
        /// where DateTime.MinValue means not loaded. When no run is active, DateTime.Today is
        /// cached and stays until ResetAbrechnungsDatum is called, even across a date change. The
        /// setter writes only the cache, so it has no effect while an override is set.
        /// </summary>
        public static DateTime Abrechnungsdatum
        {
            get
            {
                if (AktuellerLLOverride != null)
                    return AktuellerLLOverride.abrechnungsdatum;

                if (_abrechnungsDatum == DateTime.MinValue)
                    _abrechnungsDatum = GetAbrechnungsDatum();
                return _abrechnungsDatum;
            }
            set
            {
                _abrechnungsDatum = value;
            }
        }

        /// <summary>
        /// Makes the next Abrechnungsdatum read query the active run again.
        /// </summary>
        public static void ResetAbrechnungsDatum()
        {
            _abrechnungsDatum = DateTime.MinValue;
        }

        /// <summary>
        /// Uses the active run's date, falling back to today when there is none. This value is not
        /// cached.
        /// </summary>
        public static DateTime GetAbrechnungsDatum()
        {
            return AktuellerLL?.abrechnungsdatum ?? DateTime.Today;
        }

        /// <summary>
        /// Loads the active run twice, once for the name and once for the date.
        /// </summary>
        public static string AktLohnLaufText => GetAktuellerLohnlauf(-1).GetBezeichnung() + " (" + GetAktuellerLohnlauf(-1).abrechnungsdatum.ToShortDateString() + ")";

        /// <summary>
        /// When set, replaces the active run for AktuellerLL and everything built on it, such as
        /// Abrechnungsdatum, AktuellerKey, Jahr and DataClass. GetAktuellerLL(session) and the
        /// deactivation in AktiviereLL ignore it.
        /// </summary>
        public static sal_firmaLohnlaeufe AktuellerLLOverride { get; set; }

        /// <summary>
        /// Not cached: each read without an override runs a reloaded query on XpoDefault.Session.
        /// If several DEFAULT runs are active, the first one loaded is returned, with no sort
        /// applied.
        /// </summary>
        public static sal_firmaLohnlaeufe AktuellerLL
        {
            get
            {
                if (XpoDefault.Session == null)
                    return null;

                if(AktuellerLLOverride != null)
                    return AktuellerLLOverride;

                XPCollection<sal_firmaLohnlaeufe> xpCollection = new XPCollection<sal_firmaLohnlaeufe>(XpoDefault.Session);
                xpCollection.Criteria = CriteriaOperator.And(CriteriaOperator.Parse("aktiv == true", new object[0]), new BinaryOperator("lohnlauftyp", (int)LohnlaufTyp.DEFAULT, BinaryOperatorType.Equal));
                xpCollection.Reload();
                return xpCollection.FirstOrDefault<sal_firmaLohnlaeufe>();
            }
        }
        
        /// <summary>
        /// Same query as AktuellerLL, but in the given session, without the override and without an
        /// explicit Reload.
        /// </summary>
        public static sal_firmaLohnlaeufe GetAktuellerLL(Session session)
        {
            XPCollection<sal_firmaLohnlaeufe> xpCollection = new XPCollection<sal_firmaLohnlaeufe>(session);
            xpCollection.Criteria = CriteriaOperator.And(CriteriaOperator.Parse("aktiv == true", new object[0]), new BinaryOperator("lohnlauftyp", (int)LohnlaufTyp.DEFAULT, BinaryOperatorType.Equal));
            return xpCollection.FirstOrDefault<sal_firmaLohnlaeufe>();
        }

        /// <summary>
        /// -1 when there is no active run.
        /// </summary>
        public static int AktuellerKey => AktuellerLL?.key_Lohnlauf ?? -1;

        /// <summary>
        /// -1 when there is no active run or the run has no year.
        /// </summary>
        public static int AktuellerJahrKey => AktuellerLL?.fk_jahr?.key_jahr ?? -1;
        

    /// <summary>
    /// Builds the model from the shared session. Unlike MdoToModel, it sets key_Lohnlauf rather
    /// than Id, leaves texts untrimmed, and also copies lohncode, the berechnet_* fields and
    /// fk_eigenelohnlaeufe. Returns null for an unknown key.
    /// </summary>
    public static LohnLaufStruct Data(int key)
        {
            sal_firmaLohnlaeufe objectByKey = XpoDefault.Session.GetObjectByKey<sal_firmaLohnlaeufe>(key);
            return objectByKey == null ? null : new LohnLaufStruct()
            {
                abrechnungsdatum = objectByKey.abrechnungsdatum,
                aktiv = objectByKey.aktiv,
                berechnet_am = objectByKey.berechnet_am,
                berechnet_von = objectByKey.berechnet_von,
                betrifftdatum = objectByKey.betrifftdatum,
                Bezeichnung0 = objectByKey.Bezeichnung0,
                Bezeichnung1 = objectByKey.Bezeichnung1,
                Bezeichnung2 = objectByKey.Bezeichnung2,
                Bezeichnung3 = objectByKey.Bezeichnung3,
                erfasstAm = objectByKey.erfasstAm,
                erfasstVon = objectByKey.erfasstVon,
                fibudatum = objectByKey.fibudatum,
                fixdatum = objectByKey.fixdatum,
                fk_eigenelohnlaeufe = objectByKey.fk_eigenelohnlaeufe,
                fk_jahr = objectByKey.fk_jahr?.key_jahr,
                fk_JahrDate = objectByKey.fk_jahr?.jahr,
                gesperrt = objectByKey.gesperrt,
                key_Lohnlauf = objectByKey.key_Lohnlauf,
                Kürzel0 = objectByKey.Kürzel0,
                Kürzel1 = objectByKey.Kürzel1,
                Kürzel2 = objectByKey.Kürzel2,
                Kürzel3 = objectByKey.Kürzel3,
                lohncode = objectByKey.lohncode,
                lohnlauftyp = (LohnlaufTyp)objectByKey.lohnlauftyp,
                sortkey = objectByKey.sortkey,
                unterschriftsdatum = objectByKey.unterschriftsdatum,
                valutadatum = objectByKey.valutadatum,
                visible = objectByKey.visible,
                fk_template = objectByKey.FK_lohnlauf_template
            };
        }

        /// <summary>
        /// True when the run exists and at least one sal_jahr row references it.
        /// </summary>
        public static bool HatJahresDaten(int key)
        {
            sal_firmaLohnlaeufe objectByKey = XpoDefault.Session.GetObjectByKey<sal_firmaLohnlaeufe>(key);
            return objectByKey != null && DevExpress.Xpo.XpoDefault.Session.FindObject<sal_jahr>(new BinaryOperator("FK_LohnLauf", objectByKey)) != null;
        }

        /// <summary>
        /// Finds the earliest DEFAULT run dated strictly after the given run. A run on the same
        /// date is skipped. Returns null when the given run is missing or nothing follows it.
        /// </summary>
        public sal_firmaLohnlaeufe GetNextLL(int currentLLId)
        {
            sal_firmaLohnlaeufe llClass = Lohnlauf.DataClass(new int?(currentLLId), null);
            if (llClass == null)
                return null;
            DateTime abrechnungsdatum = llClass.abrechnungsdatum;
            XPCollection<sal_firmaLohnlaeufe> xpCollection = new XPCollection<sal_firmaLohnlaeufe>(XpoDefault.Session);
            CriteriaOperator[] operands = new CriteriaOperator[2]
            {
        new BinaryOperator("lohnlauftyp", (int)LohnlaufTyp.DEFAULT, BinaryOperatorType.Equal),
        new BinaryOperator("abrechnungsdatum", abrechnungsdatum, BinaryOperatorType.Greater)
            };
            xpCollection.Criteria = CriteriaOperator.And(operands);
            xpCollection.Sorting.Add(new SortProperty("abrechnungsdatum", SortingDirection.Ascending));
            xpCollection.Reload();
            return xpCollection.FirstOrDefault<sal_firmaLohnlaeufe>();
        }

        public int NextLL(int oldLL)
        {
            // -1 when no later run exists.
            return this.GetNextLL(oldLL)?.key_Lohnlauf ?? -1;
        }

        /// <summary>
        /// Carries a source run forward into a target run. The defaults are the active run and the
        /// DEFAULT run after it. Configuration, org codes, remarks and QST code history are copied
        /// first, and report data is cleared. Entries of each active position are copied next, the
        /// key counters realigned, and the active run's sal_jahr rows fixed. AHV and FakVerband
        /// history are written last. Always returns 0.
        /// </summary>
        public int VortragenLohnlauf(int lQuellLohnlauf = -1, int lZielLohnlauf = -1)
        {
            if (lQuellLohnlauf == -1)
                lQuellLohnlauf = Lohnlauf.AktuellerKey;
            if (lZielLohnlauf == -1)
                lZielLohnlauf = this.NextLL(lQuellLohnlauf);
            SelectedData selectedData = null;
            // Active positions are counted once here. The loop below walks these same rows by
            // index.
            string sqlText = @"SELECT DISTINCT key_mastelle FROM sal_xxmitarbeiterstelle WHERE(sal_xxmitarbeiterstelle.Stelle_Aktiv = 1)";
            SelectedData data = XpoDefault.Session.ExecuteQuery(sqlText);
            int stellenCount = 0;
            if ((data?.ResultSet) != null && data.ResultSet[0].Rows.Any<SelectStatementResultRow>()) {
                stellenCount = data.ResultSet[0].Rows.Count<SelectStatementResultRow>();
            }
            
            VortragenRWManager(lQuellLohnlauf, lZielLohnlauf);
            ProgressChanged?.Invoke(-15, 0, string.Empty);
            
            // Org codes are copied only when the target has none, so running again does not
            // duplicate them.
            sqlText = $@"IF NOT EXISTS (SELECT fk_lohnlauf from sal_organisationscodes WHERE fk_lohnlauf = {lZielLohnlauf}) 
INSERT INTO sal_organisationscodes (fk_lohnlauf,key_orgcode,fk_firma,kuerzel,bezeichnung0,bezeichnung1,bezeichnung2,bezeichnung3) SELECT {lZielLohnlauf},key_orgcode,fk_firma,kuerzel,bezeichnung0,bezeichnung1,bezeichnung2,bezeichnung3 FROM sal_organisationscodes WHERE fk_lohnlauf = {lQuellLohnlauf} 
";
            XpoDefault.Session.ExecuteQuery(sqlText);
            ProgressChanged?.Invoke(-25, 0, string.Empty);
            VortragenLohnblattbemerkungen(lQuellLohnlauf, lZielLohnlauf);
            
            _mitarbQstCodeHistDao.CopyToNextSalaryCycle(lQuellLohnlauf, lZielLohnlauf);

            DeleteReportData(lQuellLohnlauf, lZielLohnlauf);
            
            ProgressChanged?.Invoke(-30, 0, string.Empty);
            ProgressChanged?.Invoke(-50, 0, string.Empty);

            // Copied rows get key = offset - lowest source key + old key. With source keys 100,
            // 101 and 105 and an offset of 500, the new keys are 500, 501 and 505. Gaps are kept,
            // and each copied sal_fibuvorerfassung row is linked to its vorerfassung row through
            // the same vorerfassung shift.
            var vorOffset = this._vorerfassungDao.GetUniqueKey();
            var vorVortragenOffset = this._fibuVorerfassungDao.GetUniqueKey();

            // The query is ordered by key, so the first row holds the lowest source key. With no
            // source rows, the shift base stays 0.
            sqlText = $@"SELECT key_vorerfassung FROM sal_vorerfassung WHERE fk_lohnlauf = {lQuellLohnlauf} ORDER BY key_vorerfassung ";
            selectedData = XpoDefault.Session.ExecuteQuery(sqlText);
            int minVorerfassung = 0;
            if (((selectedData != null ? selectedData.ResultSet : null) != null) &&
                selectedData.ResultSet[0].Rows.Any())
            {
                var val1 = selectedData.ResultSet[0].Rows[0].Values[0];
                if (val1 != null)
                    minVorerfassung = (int)val1;
            }
            else
            {
                minVorerfassung = 0;
            }

            sqlText = $@"SELECT key_fibuvorerfassung FROM sal_fibuvorerfassung LEFT JOIN sal_vorerfassung ON sal_fibuvorerfassung.fk_vorerfassung = sal_vorerfassung.key_vorerfassung WHERE sal_vorerfassung.fk_lohnlauf = {lQuellLohnlauf} ORDER BY key_fibuvorerfassung ";
            selectedData = XpoDefault.Session.ExecuteQuery(sqlText);
            var minFibuVorerfassung = 0;
            if (((selectedData != null ? selectedData.ResultSet : null) != null) &&
                selectedData.ResultSet[0].Rows.Any())
            {
                var val1 = selectedData.ResultSet[0].Rows[0].Values[0];
                if (val1 != null)
                    minFibuVorerfassung = Convert.ToInt32(val1);
            }
            else
            {
                minFibuVorerfassung = 0;
            }

            object[] objArray = new object[2];

            for(int index = 0; index < stellenCount; ++index)
            {
                this.ProgressChanged?.Invoke(stellenCount, index, Resources.Lohnlauf_Stellenverbuchen);
                objArray[0] = 0;
                
                // objArray[0] is set to 0 just above and serves as the column index, so this reads
                // key_mastelle from the current row.
                int maStelleKey = Convert.ToInt32(data.ResultSet[0].Rows[index].Values[(int)objArray[0]]);
                // Runs only when the target has no sal_vorerfassung rows for this position.
                // Entries are copied while vortragen_bis is in or after the target's month: a
                // later year, or the same year and a month >= the target's. For a target in month
                // 7, month 7 is copied and month 6 is not. A NULL vortragen_bis fails both
                // comparisons and is not copied. Flagged values are zeroed, and betrag is zeroed
                // depending on verteiltyp.
                sqlText = $@"IF (SELECT COUNT(*) FROM sal_vorerfassung WHERE (fk_lohnlauf = {lZielLohnlauf} AND fk_mastelle = {maStelleKey}))=0  
 BEGIN 
INSERT INTO sal_vorerfassung (key_vorerfassung,fk_lohnlauf,fk_mastelle,fk_lohnart,einheit,ansatz,gueltig_von,gueltig_bis,einheitnull,ansatznull,bezeichnung,kuerzel,fk_firma,einheit_korr,ansatz_korr,verarbeitet,bearbeitetamEff,vortragen_bis,verteiltyp,Zusatzzeile,Zusatzzeilenull) 
SELECT 
{vorOffset - minVorerfassung} + sal_vorerfassung.key_vorerfassung AS VorerfassungKey, 
{lZielLohnlauf} AS LohnlaufKey, 
sal_vorerfassung.fk_mastelle,sal_vorerfassung.fk_lohnart,sal_vorerfassung.einheit,sal_vorerfassung.ansatz,sal_vorerfassung.gueltig_von,sal_vorerfassung.gueltig_bis,sal_vorerfassung.einheitnull,sal_vorerfassung.ansatznull,sal_vorerfassung.bezeichnung,sal_vorerfassung.kuerzel,sal_vorerfassung.fk_firma,sal_vorerfassung.einheit_korr,sal_vorerfassung.ansatz_korr,sal_vorerfassung.verarbeitet,sal_vorerfassung.bearbeitetamEff,sal_vorerfassung.vortragen_bis,sal_vorerfassung.verteiltyp,Zusatzzeile,Zusatzzeilenull 
FROM sal_vorerfassung 
WHERE (sal_vorerfassung.fk_lohnlauf = {lQuellLohnlauf} AND sal_vorerfassung.fk_mastelle ={maStelleKey} AND ((YEAR(sal_vorerfassung.vortragen_bis) > (SELECT YEAR(sal_firmalohnlaeufe.abrechnungsdatum) from sal_firmalohnlaeufe where sal_firmalohnlaeufe.key_lohnlauf = {lZielLohnlauf})) OR (YEAR(sal_vorerfassung.vortragen_bis) = (SELECT YEAR(sal_firmalohnlaeufe.abrechnungsdatum) from sal_firmalohnlaeufe where sal_firmalohnlaeufe.key_lohnlauf = {lZielLohnlauf}) AND MONTH(sal_vorerfassung.vortragen_bis) >= (SELECT MONTH(sal_firmalohnlaeufe.abrechnungsdatum) from sal_firmalohnlaeufe where sal_firmalohnlaeufe.key_lohnlauf = {lZielLohnlauf}))))
UPDATE sal_vorerfassung SET einheit = 0 WHERE (sal_vorerfassung.einheitnull = 1 AND sal_vorerfassung.fk_lohnlauf = {lZielLohnlauf} AND sal_vorerfassung.fk_mastelle = {maStelleKey}) 
UPDATE sal_vorerfassung SET ansatz = 0 WHERE (sal_vorerfassung.ansatznull = 1 AND sal_vorerfassung.fk_lohnlauf = {lZielLohnlauf} AND sal_vorerfassung.fk_mastelle = {maStelleKey}) 
UPDATE sal_vorerfassung SET Zusatzzeile = '' WHERE (sal_vorerfassung.Zusatzzeilenull = 1 AND sal_vorerfassung.fk_lohnlauf = {lZielLohnlauf} AND sal_vorerfassung.fk_mastelle = {maStelleKey}) 
INSERT INTO sal_fibuvorerfassung(key_fibuvorerfassung,fk_vorerfassung,verteiltyp,stamm,sal_fibuvorerfassung.einheit,sal_fibuvorerfassung.ansatz,sal_fibuvorerfassung.betrag,fk_fibusoll,fk_fibuhaben,fk_kst,fk_sicht3,fk_sicht4) 
SELECT 
{vorVortragenOffset - minFibuVorerfassung} + key_fibuvorerfassung 
AS FibuVorerfassungKey, 
{vorOffset - minVorerfassung} + key_vorerfassung 
AS VorerfassungKey, 
sal_fibuvorerfassung.verteiltyp ,stamm,sal_fibuvorerfassung.einheit,sal_fibuvorerfassung.ansatz,sal_fibuvorerfassung.betrag,fk_fibusoll,fk_fibuhaben,fk_kst,fk_sicht3,fk_sicht4 
FROM sal_fibuvorerfassung 
LEFT JOIN sal_vorerfassung ON sal_fibuvorerfassung.fk_vorerfassung = sal_vorerfassung.key_vorerfassung 
WHERE (sal_vorerfassung.fk_lohnlauf = {lQuellLohnlauf} AND sal_vorerfassung.fk_mastelle = {maStelleKey} AND ((YEAR(sal_vorerfassung.vortragen_bis) > (SELECT YEAR(sal_firmalohnlaeufe.abrechnungsdatum) from sal_firmalohnlaeufe where sal_firmalohnlaeufe.key_lohnlauf = {lZielLohnlauf})) OR (YEAR(sal_vorerfassung.vortragen_bis) = (SELECT YEAR(sal_firmalohnlaeufe.abrechnungsdatum) from sal_firmalohnlaeufe where sal_firmalohnlaeufe.key_lohnlauf = {lZielLohnlauf}) AND MONTH(sal_vorerfassung.vortragen_bis) >= (SELECT MONTH(sal_firmalohnlaeufe.abrechnungsdatum) from sal_firmalohnlaeufe where sal_firmalohnlaeufe.key_lohnlauf = {lZielLohnlauf})))) 
UPDATE sal_fibuvorerfassung SET betrag = 0 WHERE sal_fibuvorerfassung.fk_vorerfassung IN(SELECT key_vorerfassung FROM sal_vorerfassung WHERE ((sal_vorerfassung.verteiltyp = 0 AND sal_vorerfassung.einheitnull = 1 OR sal_vorerfassung.verteiltyp = 1 AND sal_vorerfassung.ansatznull = 1) AND (sal_vorerfassung.fk_lohnlauf = {lZielLohnlauf} AND sal_vorerfassung.fk_mastelle = {maStelleKey} )))  END 
";

                XpoDefault.Session.ExecuteNonQuery(sqlText);

                // The distribution is copied only when the target has none for this position.
                // fk_stelle is matched against the position key.
                sqlText = $@"IF (SELECT COUNT(*) FROM sal_kstverteilung WHERE (sal_kstverteilung.fk_lohnlauf = {lZielLohnlauf} AND sal_kstverteilung.fk_stelle = {maStelleKey}))=0 
 BEGIN 
INSERT INTO sal_kstverteilung (fk_lohnlauf,fk_stelle,fk_kst,stammkst,prozent,fk_sicht3,fk_sicht4) 
SELECT {lZielLohnlauf} AS LohnlaufKey, sal_kstverteilung.fk_stelle,sal_kstverteilung.fk_kst,sal_kstverteilung.stammkst,sal_kstverteilung.prozent,sal_kstverteilung.fk_sicht3,sal_kstverteilung.fk_sicht4 
FROM sal_kstverteilung 
WHERE (sal_kstverteilung.fk_lohnlauf = {lQuellLohnlauf} AND sal_kstverteilung.fk_stelle = {maStelleKey}) 
END 
";
                XpoDefault.Session.ExecuteNonQuery(sqlText);

                sqlText = $@"IF (SELECT COUNT(*) FROM sal_mitarbeiterorgcodes 
WHERE (sal_mitarbeiterorgcodes.fk_lohnlauf = {lZielLohnlauf}
       AND sal_mitarbeiterorgcodes.fk_mastelle = {maStelleKey})) = 0 
BEGIN 
INSERT INTO sal_mitarbeiterorgcodes 
(fk_lohnlauf,fk_mastelle,fk_orgcode) 
SELECT {lZielLohnlauf}, fk_mastelle,fk_orgcode 
FROM   sal_mitarbeiterorgcodes 
WHERE  (sal_mitarbeiterorgcodes.fk_lohnlauf = {lQuellLohnlauf} 
        AND sal_mitarbeiterorgcodes.fk_mastelle = {maStelleKey}) 
END ";

                XpoDefault.Session.ExecuteNonQuery(sqlText);

                // Records the target on the position. ReorganisationVortragen later compares this
                // against the target run's date.
                sqlText = $@"UPDATE sal_xxmitarbeiterstelle SET fk_lohnlaufvorgetragen = {lZielLohnlauf} WHERE (sal_xxmitarbeiterstelle.key_mastelle = {maStelleKey})";

                XpoDefault.Session.ExecuteNonQuery(sqlText);

                // The source run's QST corrections for this position are marked as settled.
                MitarbQSTKorrektur.SetzeAbgerechnet(maStelleKey, lQuellLohnlauf, true);
            }
            
            
            // The counters are set to the highest key now present, or -1 for an empty table,
            // because the shifted keys were written without going through them.
            sqlText = $@"UPDATE sal_xxcounters SET sal_xxcounters.counter = 
(select isnull(max(key_vorerfassung),-1) from sal_vorerfassung) 
WHERE (key_counter = 'sal_vorerfassung') 

UPDATE sal_xxcounters SET counter = 
(select isnull(max(key_fibuvorerfassung),-1) from sal_fibuvorerfassung) 
WHERE (key_counter = 'sal_fibuvorerfassung') 

";
            XpoDefault.Session.ExecuteNonQuery(sqlText);

            // VerbucheAlle works on the active run. That is the source only when no source key was
            // passed or the passed key is the active run.
            this.VerbucheAlle();

            //AHV Grössen von Quell Lohnlauf in Ziel Lohnlauf übernehmen
            var quellFakVerbandAhvGrösse = _fakVerbandDao.GetBySalaryCycle(lQuellLohnlauf);
            // The target's FakVerband history copies IsActive from the source. It is false when
            // the source has none.
            _fakVerbandDao.AddHistory(new FakVerband { 
                SalaryCycleId = lZielLohnlauf,
                IsActive = quellFakVerbandAhvGrösse?.IsActive ?? false
            });
            
            var ahv = _versicherungDao.GetAhvVersicherung();
            _ahvHistoryDao.AddHistory(lZielLohnlauf, ahv);

            // Clears the cached settlement date so the next read queries the active run again.
            ResetAbrechnungsDatum();
            return 0;
        }

        /// <summary>
        /// Clears ReportData and HasReportData on publishing rows whose run is dated on or before
        /// the source run. When the target falls in a later year, rows with YEAR up to the source
        /// year are cleared as well. For a source in month 12 and a target in month 1 of the next
        /// year, the source year's rows also lose their data.
        /// </summary>
        private void DeleteReportData(int lQuellLohnlauf, int lZielLohnlauf)
        {
            Logger.Debug("Deleting report data");

            var salaryCycle = this.GetModel(lQuellLohnlauf);
            var salaryCycleNew = this.GetModel(lZielLohnlauf);

            Logger.Debug($"Deleting salary sheet report data for salary cycle < {salaryCycle} (all dates before {salaryCycle.abrechnungsdatum.Year})");
            // The date is embedded in the sortable "s" format, which SQL Server parses
            // independently of the language setting.
            string strSQL = " update sal_publishing_data " +
                            " set ReportData = null, HasReportData = 0 " +
                            " where key_publishing_data_id in " +
                            "   ( " +
                            "   select key_publishing_data_id " +
                            "   from sal_publishing_data" +
                            "   inner join sal_publishing" +
                            "       on sal_publishing.key_publishing_id = sal_publishing_data.FK_publishing" +
                            "   left join sal_firmaLohnlaeufe" +
                            "       on sal_publishing.FK_lohnlauf = sal_firmaLohnlaeufe.key_Lohnlauf" +
                            "   WHERE " +
                            $"       sal_firmaLohnlaeufe.abrechnungsdatum <= '{salaryCycle.abrechnungsdatum:s}'";
            if (salaryCycleNew.abrechnungsdatum.Year > salaryCycle.abrechnungsdatum.Year)   //Ziel-LL im nächsten Jahr
            {
                Logger.Debug($"Deleting salary certificates report data for year < {salaryCycle.abrechnungsdatum.Year} (all years before {salaryCycle.abrechnungsdatum.Year})");
                strSQL += $" OR sal_publishing.[YEAR] <= {salaryCycle.abrechnungsdatum.Year} ";
            }
            strSQL += " )";
            XpoDefault.Session.ExecuteNonQuery(strSQL);
        }

        /// <summary>
        /// Discards the status value of VerbucheAlleUI.
        /// </summary>
        public void VerbucheAlle()
        {
            VerbucheAlleUI();
        }



        /// <summary>
        /// Three steps for the active run. First, each position with unfixed sal_jahr rows whose
        /// wage type has lc_verbuchen_pers &gt; 0 is booked through VerbuchungimPersonalstamm.
        /// Next, the year record notes the machine and time. Finally, all unfixed sal_jahr rows are
        /// fixed, person by person, in batches. Always returns 0.
        /// </summary>
        private int VerbucheAlleUI()
        {
            int aktuellerLLKey = Lohnlauf.AktuellerKey;
            int jahrKey = Lohnlauf.AktuellerJahrKey;
            
            string strSQL = "SELECT DISTINCT sal_jahr.FK_PersStelle ";
            strSQL += "FROM sal_jahr INNER JOIN ";
            strSQL += "sal_lohnarten ON sal_jahr.FK_Lohnart = sal_lohnarten.Key_Lohnart AND sal_jahr.FK_Firma = sal_lohnarten.FK_Firma ";
            strSQL += "WHERE (sal_jahr.Fixiert = 0) AND (sal_lohnarten.lc_verbuchen_pers > 0) AND (sal_jahr.FK_Firma = ";
            strSQL += SessionManager.Current.Firma.ToString();
            strSQL += ") AND (sal_jahr.FK_LohnLauf=";
            strSQL += aktuellerLLKey.ToString();
            strSQL += ")";

            SelectedData data1 = null;
            data1 = XpoDefault.Session.ExecuteQuery(strSQL);
            if (((data1 != null ? data1.ResultSet : null) != null) && (data1.ResultSet[0].Rows.Count<SelectStatementResultRow>() > 0))
            {
                
                int rowCount = data1.ResultSet[0].Rows.Count();
                
                for(int j=0; j<rowCount; j++)
                {
                    // The type pattern skips null values, and the cast assumes an int column.
                    if(data1.ResultSet[0].Rows[j].Values[0] is object val1)
                    {
                        int lStelleKey = (int)val1;
                        this.ProgressChanged?.Invoke(rowCount, j, Resources.Lohnlauf_VerbucheAlleUI_Verbuchung_im_Personalstamm);
                        // Loer is resolved from the container for every position.
                        Bootstrapper.GetInstance<Loer>().VerbuchungimPersonalstamm(lStelleKey, false);
                    }
                }
            }
            
            SetJahrLetzterMonat(jahrKey);

            strSQL = "SELECT DISTINCT FK_Pers FROM sal_jahr WHERE fk_lohnlauf = ";
            strSQL += aktuellerLLKey.ToString();
            strSQL += " ORDER BY fk_pers ";

            data1 = null;
            data1 = XpoDefault.Session.ExecuteQuery(strSQL);
            if (((data1 != null ? data1.ResultSet : null) != null) && (data1.ResultSet[0].Rows.Any()))
            {

                int rowCount = data1.ResultSet[0].Rows.Count();

                strSQL = string.Empty;

                int lPers = 0;
                
                for (int index = 0; index < rowCount; ++index)
                {
                    var val1 = data1.ResultSet[0].Rows[index].Values[0];
                    if(val1 != null)
                    {
                        lPers = Convert.ToInt32(val1);
                        // Each person gets its own UPDATE. Statements accumulate and are sent in
                        // batches, following the rule described at ANZAHL_PERS.
                        strSQL += $"UPDATE sal_jahr SET fixiert = 1 WHERE fk_lohnlauf = {aktuellerLLKey} AND Fixiert = 0 AND fk_pers = {lPers}  \n ";
                    }

                    if (index % Lohnlauf.ANZAHL_PERS == 0) {
                        XpoDefault.Session.ExecuteNonQuery(strSQL);
                        strSQL = string.Empty;
                    }
                    ProgressChanged?.Invoke(rowCount, index, Resources.Lohnlauf_JahrfixierenbitteumGeduld);
                }

                ProgressChanged?.Invoke(rowCount, rowCount, Resources.Lohnlauf_JahrfixierenbitteumGeduld);

                // Sends whatever remains after the last batch boundary.
                if (!string.IsNullOrEmpty(strSQL))
                    XpoDefault.Session.ExecuteNonQuery(strSQL);
            }
            return 0;
        }
        
        /// <summary>
        /// Writes the machine name and the current time to the year record of the current firm. The
        /// time is formatted by SQLDateHelper.
        /// </summary>
        private void SetJahrLetzterMonat(int lJahrKey)
        {
            string jetzt = SQLDateHelper.SQLDateTime(DateTime.Now, true);
            string strSQL = "UPDATE sal_firmaLohnlaufjahr SET ";
            strSQL += "letztermonatfixiert_von='";
            strSQL += Environment.MachineName;
            strSQL += "',letztermonatfixiert_am=";
            strSQL += jetzt;
            strSQL += " WHERE (fk_firma = ";
            strSQL += SessionManager.Current.Firma.ToString();
            strSQL += " AND key_jahr = ";
            strSQL += lJahrKey.ToString();
            strSQL += ")\n";
            XpoDefault.Session.ExecuteQuery(strSQL);
        }
        
        /// <summary>
        /// Copies remarks from the source to the target unless the target already has some, in
        /// which case nothing happens. Keys are shifted by next unique key minus lowest source key,
        /// as with Vorerfassungen. Remarks are copied while vortragenbis is in or after the
        /// target's month. A NULL vortragenbis is not copied. Always returns 0.
        /// </summary>
        private int VortragenLohnblattbemerkungen(int lQuellLohnlauf, int lZielLohnlauf = -1)
        {
            int key = 0;
            int minBemerkungKey = 0;

            key = new LohnblattBemerkungen().GetUniqueKey();
            if (lZielLohnlauf == -1)
                lZielLohnlauf = this.NextLL(lQuellLohnlauf);
            
            string strSQL = "SELECT sal_lohnblattbemerkungen.fk_lohnlauf FROM sal_lohnblattbemerkungen WHERE sal_lohnblattbemerkungen.fk_lohnlauf = ";
            strSQL += lZielLohnlauf.ToString();
            SelectedData data = null;
            data = XpoDefault.Session.ExecuteQuery(strSQL);
            // Any existing remark on the target stops the copy, so running again does not
            // duplicate remarks.
            if (((data != null ? data.ResultSet : null) != null) && data.ResultSet[0].Rows.Count<SelectStatementResultRow>() > 0)
                return 0;
            strSQL = "SELECT key_bemerkung FROM sal_lohnblattbemerkungen WHERE fk_lohnlauf = ";
            strSQL += lQuellLohnlauf.ToString();
            strSQL += " ORDER BY key_bemerkung ";
            data = null;
            data = XpoDefault.Session.ExecuteQuery(strSQL);
            if (((data != null ? data.ResultSet : null) != null) && data.ResultSet[0].Rows.Count<SelectStatementResultRow>() > 0)
            {
                var val1 = data.ResultSet[0].Rows[0].Values[0];
                if (val1 != null)
                    minBemerkungKey = (int)val1;
            }
            else
            {
                minBemerkungKey = 0;
            }

            strSQL = "INSERT INTO sal_lohnblattbemerkungen (key_bemerkung,fk_lohnlauf,fk_firma,fk_mitarbeiter,fk_mastelle,fk_abteilung,fk_funktion,fk_ffunktion,fk_arbeitsort,immeranzeigen,bemerkung,vortragenbis,Bemerkung0,Bemerkung1,Bemerkung2,Bemerkung3) ";
            strSQL += "SELECT ";
            strSQL += (key - minBemerkungKey).ToString();
            strSQL += " + key_bemerkung ";
            strSQL += "AS BemerkungKey, ";
            strSQL += lZielLohnlauf.ToString();
            strSQL += " AS LohnlaufKey, ";
            strSQL += "fk_firma,fk_mitarbeiter,fk_mastelle,fk_abteilung,fk_funktion,fk_ffunktion,fk_arbeitsort,immeranzeigen,bemerkung,vortragenbis,Bemerkung0,Bemerkung1,Bemerkung2,Bemerkung3 ";
            strSQL += "FROM sal_lohnblattbemerkungen WHERE (sal_lohnblattbemerkungen.fk_lohnlauf = ";
            strSQL += lQuellLohnlauf.ToString();
            strSQL += " AND ((YEAR(sal_lohnblattbemerkungen.vortragenbis) > (SELECT YEAR(sal_firmalohnlaeufe.abrechnungsdatum) from sal_firmalohnlaeufe where sal_firmalohnlaeufe.key_lohnlauf = ";
            strSQL += lZielLohnlauf.ToString();
            strSQL += ")) OR (YEAR(sal_lohnblattbemerkungen.vortragenbis) = (SELECT YEAR(sal_firmalohnlaeufe.abrechnungsdatum) from sal_firmalohnlaeufe where sal_firmalohnlaeufe.key_lohnlauf = ";
            strSQL += lZielLohnlauf.ToString();
            strSQL += ") AND MONTH(sal_lohnblattbemerkungen.vortragenbis) >= (SELECT MONTH(sal_firmalohnlaeufe.abrechnungsdatum) from sal_firmalohnlaeufe where sal_firmalohnlaeufe.key_lohnlauf = ";
            strSQL += lZielLohnlauf.ToString();
            strSQL += "))))\n";
            // The counter is then realigned to the highest key, because the shifted keys bypassed
            // it.
            XpoDefault.Session.ExecuteQuery(strSQL);
            strSQL = "UPDATE sal_xxcounters SET counter = ";
            strSQL += "(select isnull(max(key_bemerkung),-1) from sal_lohnblattbemerkungen) ";
            strSQL += "WHERE (key_counter = 'sal_lohnblattbemerkungen') ";
            strSQL += "\n";

            data = XpoDefault.Session.ExecuteQuery(strSQL);

            return 0;
        }

        /// <summary>
        /// When the target already has a sal_fibuconfigbasis row for the current firm, only the
        /// tables below are topped up. Otherwise the source configuration and its loa, organisation
        /// and stelle child rows are copied under one new key, with fixiert and exportiert set to
        /// NULL. Always returns 0.
        /// </summary>
        private int VortragenRWManager(int lQuellLohnlauf, int lZielLohnlauf = -1)
        {
            int key = 0;
            if (lZielLohnlauf == -1)
                lZielLohnlauf = this.NextLL(lQuellLohnlauf);
            string strSQL = "SELECT sal_fibuconfigbasis.key_config FROM sal_fibuconfigbasis WHERE (sal_fibuconfigbasis.fk_firma = ";
            strSQL += SessionManager.Current.Firma.ToString();
            strSQL += " AND sal_fibuconfigbasis.fk_lohnlauf = ";
            strSQL += lZielLohnlauf.ToString();
            strSQL += ")";
            var data = XpoDefault.Session.ExecuteQuery(strSQL);
            if (((data != null ? data.ResultSet : null) != null) && data.ResultSet[0].Rows.Count<SelectStatementResultRow>() > 0)
            {
                // Only the last non-null key is kept. It is not used further on this path.
                for (int index = 0; index < data.ResultSet[0].Rows.Count<SelectStatementResultRow>(); ++index)
                {
                    object val = data.ResultSet[0].Rows[index].Values[0];
                    if (val != null)
                        key = (int)val;
                }
            }
            else
            {
                key = this._fibuConfigBasis.GetUniqueKey();

                strSQL = "INSERT INTO sal_fibuconfigbasis (key_config,fk_lohnlauf,fk_firma,bezeichnung,lohncode_org,von,";
                strSQL += "bis,organisationdef_visible,stellendef_visible,fk_lohndurchlaufkto,fk_minusnettokto,stammkst_zwingend,kstverteilung_100,";
                strSQL += "techverteilschluessel,sicht3_aktiv,sicht3_wahl,sicht3_formel,sicht4_aktiv,sicht4_wahl,sicht4_formel,fixiert,exportiert,rundunggenauigkeit, Bezeichnung0,Bezeichnung1,Bezeichnung2,Bezeichnung3) ";
                strSQL += "SELECT ";
                strSQL += key.ToString();
                strSQL += "AS ConfigKey, ";
                strSQL += lZielLohnlauf.ToString();
                strSQL += " AS fk_lohnlauf, ";
                strSQL += "fk_firma,bezeichnung,lohncode_org,von,bis,organisationdef_visible,stellendef_visible,fk_lohndurchlaufkto,";
                strSQL += "fk_minusnettokto,stammkst_zwingend,kstverteilung_100,techverteilschluessel,sicht3_aktiv,sicht3_wahl,sicht3_formel,";
                strSQL += "sicht4_aktiv,sicht4_wahl,sicht4_formel,";
                strSQL += "NULL, ";
                strSQL += "NULL, ";
                strSQL += "rundunggenauigkeit,Bezeichnung0,Bezeichnung1,Bezeichnung2,Bezeichnung3 ";
                strSQL += "FROM sal_fibuconfigbasis WHERE (fk_lohnlauf = ";
                strSQL += lQuellLohnlauf.ToString();
                strSQL += ")\n ";

                strSQL += "INSERT INTO sal_fibuconfigloa(fk_config,fk_loa,kontierung,fk_fibusoll,fk_fibuhaben,verteil_typ,fix_auf_kst,mutiertvon,mutiertam,fk_loafirma,FibuSoll,FibuHaben,Kostenstelle,MWSTCode,MWSTCodeKey,MWSTInkl,MWSTSoll) ";
                strSQL += "SELECT ";
                strSQL += key.ToString();
                strSQL += "AS fk_config, ";
                strSQL += "fk_loa,kontierung,fk_fibusoll,fk_fibuhaben,verteil_typ,fix_auf_kst,mutiertvon,mutiertam,fk_loafirma,FibuSoll,FibuHaben,Kostenstelle,MWSTCode,MWSTCodeKey,MWSTInkl,MWSTSoll ";
                strSQL += "FROM sal_fibuconfigloa LEFT JOIN ";
                strSQL += "sal_fibuconfigbasis ON sal_fibuconfigloa.fk_config = sal_fibuconfigbasis.key_config ";
                strSQL += "WHERE (sal_fibuconfigbasis.fk_lohnlauf = ";
                strSQL += lQuellLohnlauf.ToString();
                strSQL += ")\n ";

                strSQL += "INSERT INTO sal_fibuconfigorganisation(fk_config,fk_loa,lohncode_org_value,fk_fibusoll,fk_fibuhaben,mutiertvon,mutiertam,fk_loafirma ) ";
                strSQL += "SELECT ";
                strSQL += key.ToString();
                strSQL += "AS fk_config, ";
                strSQL += "fk_loa,lohncode_org_value,fk_fibusoll,fk_fibuhaben,mutiertvon,mutiertam,fk_loafirma ";
                strSQL += "FROM sal_fibuconfigorganisation LEFT JOIN ";
                strSQL += "sal_fibuconfigbasis ON sal_fibuconfigorganisation.fk_config = sal_fibuconfigbasis.key_config ";
                strSQL += "WHERE (sal_fibuconfigbasis.fk_lohnlauf = ";
                strSQL += lQuellLohnlauf.ToString();
                strSQL += ")\n ";

                strSQL += "INSERT INTO sal_fibuconfigstelle(fk_config,fk_mitarbeiter,fk_stelle,fk_loa,fk_fibusoll,fk_fibuhaben,mutiertvon,mutiertam,fk_loafirma) ";
                strSQL += "SELECT ";
                strSQL += key.ToString();
                strSQL += "AS fk_config, ";
                strSQL += "fk_mitarbeiter,fk_stelle,fk_loa,fk_fibusoll,fk_fibuhaben,mutiertvon,mutiertam,fk_loafirma ";
                strSQL += "FROM sal_fibuconfigstelle LEFT JOIN ";
                strSQL += "sal_fibuconfigbasis ON sal_fibuconfigstelle.fk_config = sal_fibuconfigbasis.key_config ";
                strSQL += "WHERE (sal_fibuconfigbasis.fk_lohnlauf = ";
                strSQL += lQuellLohnlauf.ToString();
                strSQL += ")\n ";
            }

            // sal_kostenstellen, sal_fibukonto and sal_kstsichtweisen are each copied only when
            // the target has no rows in that table, so running again does not duplicate them.
            strSQL += "IF NOT EXISTS (SELECT fk_lohnlauf from sal_kostenstellen WHERE fk_lohnlauf = ";
            strSQL += lZielLohnlauf.ToString();
            strSQL += ") ";
            strSQL += "INSERT INTO sal_kostenstellen(fk_lohnlauf,key_kst,fk_firma,kstnr,bezeichnung0,bezeichnung1,bezeichnung2,bezeichnung3,endstufe,fk_parent,bemerkungen) ";
            strSQL += "SELECT ";
            strSQL += lZielLohnlauf.ToString();
            strSQL += " AS fk_lohnlauf, ";
            strSQL += "key_kst,fk_firma,kstnr,bezeichnung0,bezeichnung1,bezeichnung2,bezeichnung3,endstufe,fk_parent,bemerkungen ";
            strSQL += "FROM sal_kostenstellen ";
            strSQL += "WHERE (fk_lohnlauf = ";
            strSQL += lQuellLohnlauf.ToString();
            strSQL += ")\n ";

            strSQL += "IF NOT EXISTS (SELECT fk_lohnlauf from sal_fibukonto WHERE fk_lohnlauf = ";
            strSQL += lZielLohnlauf.ToString();
            strSQL += ") ";
            strSQL += "INSERT INTO sal_fibukonto(fk_lohnlauf,key_konto,fk_firma,fibukontonr,bezeichnung0,bezeichnung1,bezeichnung2,bezeichnung3,endstufe,fk_parent,kontotyp,kontoart,fk_waehrung,fk_mwst,kstaktiv,s3aktiv,s4aktiv,bemerkungen) ";
            strSQL += "SELECT ";
            strSQL += lZielLohnlauf.ToString();
            strSQL += " AS fk_lohnlauf, ";
            strSQL += "key_konto,fk_firma,fibukontonr,bezeichnung0,bezeichnung1,bezeichnung2,bezeichnung3,endstufe,fk_parent,kontotyp,kontoart,fk_waehrung,fk_mwst,kstaktiv,s3aktiv,s4aktiv,bemerkungen ";
            strSQL += "FROM sal_fibukonto ";
            strSQL += "WHERE (fk_lohnlauf = ";
            strSQL += lQuellLohnlauf.ToString();
            strSQL += ")\n ";

            strSQL += "IF NOT EXISTS (SELECT fk_lohnlauf from sal_kstsichtweisen WHERE fk_lohnlauf = ";
            strSQL += lZielLohnlauf.ToString();
            strSQL += ") ";
            strSQL += "INSERT INTO sal_kstsichtweisen(fk_lohnlauf,key_kst,fk_firma,kstnr,bezeichnung0,bezeichnung1,bezeichnung2,bezeichnung3,endstufe,fk_parent,bemerkungen,sichtweise) ";
            strSQL += "SELECT ";
            strSQL += lZielLohnlauf.ToString();
            strSQL += " AS fk_lohnlauf, ";
            strSQL += "key_kst,fk_firma,kstnr,bezeichnung0,bezeichnung1,bezeichnung2,bezeichnung3,endstufe,fk_parent,bemerkungen,sichtweise ";
            strSQL += "FROM sal_kstsichtweisen ";
            strSQL += "WHERE (fk_lohnlauf = ";
            strSQL += lQuellLohnlauf.ToString();
            strSQL += ")\n ";

            XpoDefault.Session.ExecuteQuery(strSQL);
            // Realigns the sal_fibuconfigbasis counter with the highest key after a possible
            // insert.
            strSQL = "UPDATE sal_xxcounters SET counter = ";
            strSQL += "(SELECT ISNULL(MAX(key_config),-1) FROM sal_fibuconfigbasis) ";
            strSQL += "WHERE key_counter = 'sal_fibuconfigbasis' \n ";

            XpoDefault.Session.ExecuteQuery(strSQL);
            return 0;
        }

        /// <summary>
        /// For the target run, finds positions with rows in sal_vorerfassung, sal_kstverteilung or
        /// sal_mitarbeiterorgcodes. Only positions never carried forward, or last carried forward
        /// to a run dated before the target, are selected. With lOption 1, those rows are deleted
        /// from the target. Otherwise the positions are marked as carried forward to the target.
        /// Always returns 0.
        /// </summary>
        public int ReorganisationVortragen(int lQuellLohnlauf = -1, int lZielLohnlauf = -1, int lOption = 1)
        {
            if (lQuellLohnlauf == -1)
                lQuellLohnlauf = Lohnlauf.AktuellerKey;
            if (lZielLohnlauf == -1)
                lZielLohnlauf = this.NextLL(lQuellLohnlauf);
            SelectedData data = null;
            string updateSql = string.Empty;
            string strSQL = "SELECT sal_vorerfassung.fk_mastelle FROM sal_vorerfassung ";
            strSQL += "LEFT OUTER JOIN sal_xxmitarbeiterstelle ON sal_vorerfassung.fk_mastelle = sal_xxmitarbeiterstelle.key_mastelle ";
            strSQL += "LEFT OUTER JOIN sal_firmalohnlaeufe ON sal_xxmitarbeiterstelle.fk_lohnlaufvorgetragen = sal_firmalohnlaeufe.key_lohnlauf ";
            strSQL += "WHERE (sal_vorerfassung.fk_lohnlauf = ";
            strSQL += lZielLohnlauf.ToString();
            strSQL += " AND (sal_xxmitarbeiterstelle.fk_lohnlaufvorgetragen IS NULL OR sal_firmalohnlaeufe.abrechnungsdatum < (SELECT sal_firmalohnlaeufe.abrechnungsdatum FROM sal_firmalohnlaeufe WHERE key_lohnlauf = ";
            strSQL += lZielLohnlauf.ToString();
            strSQL += ")))";
            data = XpoDefault.Session.ExecuteQuery(strSQL);
            // The SELECT is then reused as an IN subquery, so the action hits exactly the
            // positions it found.
            if (((data != null ? data.ResultSet : null) != null) && data.ResultSet[0].Rows.Count<SelectStatementResultRow>() != 0)
            {
                if (lOption == 1)
                {
                    // sal_fibuvorerfassung rows go before the sal_vorerfassung rows they
                    // reference.
                    updateSql += "DELETE FROM sal_fibuvorerfassung WHERE sal_fibuvorerfassung.fk_vorerfassung IN(";
                    updateSql += "SELECT sal_vorerfassung.key_vorerfassung FROM sal_vorerfassung WHERE sal_vorerfassung.fk_mastelle IN(";
                    updateSql += strSQL;
                    updateSql += ") AND (sal_vorerfassung.fk_lohnlauf = ";
                    updateSql += lZielLohnlauf.ToString();
                    updateSql += ")) \n ";
                    updateSql += "DELETE FROM sal_vorerfassung WHERE sal_vorerfassung.fk_mastelle IN(";
                    updateSql += strSQL;
                    updateSql += ") AND (sal_vorerfassung.fk_lohnlauf = ";
                    updateSql += lZielLohnlauf.ToString();
                    updateSql += ") \n ";
                }
                else
                {
                    updateSql = "UPDATE sal_xxmitarbeiterstelle SET fk_lohnlaufvorgetragen = ";
                    updateSql += lZielLohnlauf.ToString();
                    updateSql += " WHERE (sal_xxmitarbeiterstelle.key_mastelle IN (";
                    updateSql += strSQL;
                    updateSql += ")) \n ";
                }
            }

            strSQL = "SELECT sal_kstverteilung.fk_stelle FROM sal_kstverteilung ";
            strSQL += "LEFT OUTER JOIN sal_xxmitarbeiterstelle ON sal_kstverteilung.fk_stelle = sal_xxmitarbeiterstelle.key_mastelle ";
            strSQL += "LEFT OUTER JOIN sal_firmalohnlaeufe ON sal_xxmitarbeiterstelle.fk_lohnlaufvorgetragen = sal_firmalohnlaeufe.key_lohnlauf ";
            strSQL += "WHERE (sal_kstverteilung.fk_lohnlauf = ";
            strSQL += lZielLohnlauf.ToString();
            strSQL += " AND (sal_xxmitarbeiterstelle.fk_lohnlaufvorgetragen IS NULL OR sal_firmalohnlaeufe.abrechnungsdatum < (SELECT sal_firmalohnlaeufe.abrechnungsdatum FROM sal_firmalohnlaeufe WHERE key_lohnlauf = ";
            strSQL += lZielLohnlauf.ToString();
            strSQL += ")))";
            data = XpoDefault.Session.ExecuteQuery(strSQL);
            if (((data != null ? data.ResultSet : null) != null) && data.ResultSet[0].Rows.Count<SelectStatementResultRow>() != 0)
            {
                if (lOption == 1)
                {
                    updateSql += "DELETE FROM sal_kstverteilung WHERE sal_kstverteilung.fk_stelle IN(";
                    updateSql += strSQL;
                    updateSql += ") AND (sal_kstverteilung.fk_lohnlauf = ";
                    updateSql += lZielLohnlauf.ToString();
                    updateSql += ") \n ";
                }
                else
                {
                    updateSql += "UPDATE sal_xxmitarbeiterstelle SET fk_lohnlaufvorgetragen = ";
                    updateSql += lZielLohnlauf.ToString();
                    updateSql += " WHERE (sal_xxmitarbeiterstelle.key_mastelle IN (";
                    updateSql += strSQL;
                    updateSql += ")) \n ";
                }
            }

            strSQL = "SELECT sal_mitarbeiterorgcodes.fk_mastelle FROM sal_mitarbeiterorgcodes ";
            strSQL += "LEFT OUTER JOIN sal_xxmitarbeiterstelle ON sal_mitarbeiterorgcodes.fk_mastelle = sal_xxmitarbeiterstelle.key_mastelle ";
            strSQL += "LEFT OUTER JOIN sal_firmalohnlaeufe ON sal_xxmitarbeiterstelle.fk_lohnlaufvorgetragen = sal_firmalohnlaeufe.key_lohnlauf ";
            strSQL += "WHERE (sal_mitarbeiterorgcodes.fk_lohnlauf = ";
            strSQL += lZielLohnlauf.ToString();
            strSQL += " AND (sal_xxmitarbeiterstelle.fk_lohnlaufvorgetragen IS NULL OR sal_firmalohnlaeufe.abrechnungsdatum < (SELECT sal_firmalohnlaeufe.abrechnungsdatum FROM sal_firmalohnlaeufe WHERE key_lohnlauf = ";
            strSQL += lZielLohnlauf.ToString();
            strSQL += ")))";
            data = XpoDefault.Session.ExecuteQuery(strSQL);
            if (((data != null ? data.ResultSet : null) != null) && data.ResultSet[0].Rows.Count<SelectStatementResultRow>() > 0)
            {
                if (lOption == 1)
                {
                    updateSql += "DELETE FROM sal_mitarbeiterorgcodes WHERE sal_mitarbeiterorgcodes.fk_mastelle IN(";
                    updateSql += strSQL;
                    updateSql += ") AND (sal_mitarbeiterorgcodes.fk_lohnlauf = ";
                    updateSql += lZielLohnlauf.ToString();
                    updateSql += ") \n ";
                }
                else
                {
                    updateSql += "UPDATE sal_xxmitarbeiterstelle SET fk_lohnlaufvorgetragen = ";
                    updateSql += lZielLohnlauf.ToString();
                    updateSql += " WHERE (sal_xxmitarbeiterstelle.key_mastelle IN (";
                    updateSql += strSQL;
                    updateSql += ")) \n ";
                }
            }

            // All collected statements run as one batch, and only when at least one table had
            // matches.
            if (!string.IsNullOrEmpty(updateSql))
                data = XpoDefault.Session.ExecuteQuery(updateSql);
            return 0;
        }

        /// <summary>
        /// Deletes every remark of the run. Always returns 0.
        /// </summary>
        public int DeleteDataLohnlaufBemerk(int lLohnLaufKey)
        {
            string strSQL = "DELETE FROM sal_lohnblattbemerkungen WHERE FK_LohnLauf=";
            strSQL += lLohnLaufKey.ToString();
            XpoDefault.Session.ExecuteQuery(strSQL);
            return 0;
        }

        /// <summary>
        /// Removes the run's sal_jahr rows, including fixed ones. Their unfixed sal_jahrfibu rows,
        /// all sal_jahrberkoord rows and the run's sal_jahrauszahlung rows are removed with them,
        /// in one transaction on the shared session. The error callback is empty. Always returns 0.
        /// </summary>
        public int LoescheBerechnungLohnlauf2(int llkey)
        {
            XPCollection<sal_jahr> jahrInLL = new XPCollection<sal_jahr>(XpoDefault.Session);
            jahrInLL.Criteria = CriteriaOperator.Parse(string.Format(" FK_LohnLauf = {0}", llkey));
            XPCollection<sal_jahrfibu> jahrfibu = new XPCollection<sal_jahrfibu>(XpoDefault.Session);
            jahrfibu.Criteria = CriteriaOperator.And(new InOperator("FK_Jahr", (IEnumerable)jahrInLL), CriteriaOperator.Parse("Fixiert = 0"));
            XPCollection<sal_jahrauszahlung> jahrAuszahlung = new XPCollection<sal_jahrauszahlung>(XpoDefault.Session);
            jahrAuszahlung.Criteria = CriteriaOperator.Parse(string.Format(" fk_lohnlauf = {0}", llkey));
            XPCollection<sal_jahrberkoord> jahrberkoord = new XPCollection<sal_jahrberkoord>(XpoDefault.Session);
            // Enumerating jahrInLL here loads the sal_jahr rows before the transaction starts.
            jahrberkoord.Criteria = new InOperator("fk_jahr", jahrInLL.Select(x => x.Key_Jahr).ToList());
            BizHelper.ExecuteInOneTransaction(() =>
            {
                XpoDefault.Session.Delete((ICollection)jahrfibu);
                XpoDefault.Session.Delete((ICollection)jahrAuszahlung);
                XpoDefault.Session.Delete((ICollection)jahrberkoord);
                XpoDefault.Session.Delete((ICollection)jahrInLL);
            }, (Action<Exception>)(ex => { }), true);
            return 0;
        }

        /// <summary>
        /// Löscht Lohndaten
        /// nurNichtFixierte = false : auch die fixierten Sätze werden gelöscht
        /// nurNichtFixierte = true  : es werden nur die nicht fixierten Sätze gelöscht
        /// </summary>
        public int LoescheBerechnungLohnlauf(int llkey, bool nurNichtFixierte)
        {
            // Deletes the run's sal_jahrfibu rows, or with nurNichtFixierte only those whose
            // sal_jahr row is not fixed.
            string fibuDatenLöschenQuery = string.Format("DELETE FROM sal_jahrfibu where fk_jahr IN ( SELECT key_jahr FROM sal_jahr WHERE fk_lohnlauf = {0} ",
                                                         llkey);
            if (nurNichtFixierte)
                fibuDatenLöschenQuery += " AND Fixiert = '0' )";
            else
                fibuDatenLöschenQuery += ")";

            // Payouts are deleted regardless of nurNichtFixierte.
            string auszahlungenLöschenQuery = string.Format("DELETE FROM sal_jahrauszahlung WHERE fk_lohnlauf= {0}", llkey);
            string berKoordLöschenQuery = "DELETE FROM sal_jahrberkoord WHERE EXISTS ( SELECT Key_Jahr FROM sal_jahr  " +
                                          string.Format(" WHERE sal_jahrberkoord.fk_jahr = Key_Jahr AND FK_LohnLauf = {0} ", llkey);
            if (nurNichtFixierte)
                berKoordLöschenQuery += " AND Fixiert = '0' )";
            else
                berKoordLöschenQuery += ")";

            string berechnungenLöschenQuery = string.Format("DELETE FROM sal_jahr WHERE fk_lohnlauf = {0} ",
                                                             llkey);
            if (nurNichtFixierte)
                berechnungenLöschenQuery += " AND Fixiert = '0'";

            // Rows reached through sal_jahr are deleted before sal_jahr itself, because their
            // subqueries select from it. On failure the error is logged and rethrown as a
            // ManagedException carrying the message.
            BizHelper.ExecuteInOneSeparateTransaction(session =>
            {
                Logger.Debug("Fibu-Data delete: " + fibuDatenLöschenQuery);
                session.ExecuteQuery(fibuDatenLöschenQuery);

                Logger.Debug("Auszahlunegn-Data delete: " + auszahlungenLöschenQuery);
                session.ExecuteQuery(auszahlungenLöschenQuery);

                Logger.Debug(" QST-Korrekturenauf nicht abgerechnet setzen");
                MitarbQSTKorrektur.SetzeAbgerechnet(session, llkey, false);

                Logger.Debug(" sal_jahrberkoord löschen: " + berKoordLöschenQuery);
                session.ExecuteQuery(berKoordLöschenQuery);

                Logger.Debug(" Berechnungen löschen: " + berechnungenLöschenQuery);
                session.ExecuteQuery(berechnungenLöschenQuery);

                Logger.Debug(" Salary sheets löschen");
                this._publishingDao.Delete(llkey.AsList(), session);

                Loer loer = Bootstrapper.GetInstance<Loer>();
                // Clears the person and position keys held by Loer after the data is gone.
                loer.PersKey = loer.StellenKey = 0;
            }, ex =>
            {
                Logger.Error(ex, "Error by deleting calculations");
                throw new ManagedException(string.Format(Resources.Allegemein_Fehler__0_, ex.Message));
            }, false);

            return 0;
        }

        /// <summary>
        /// Resets abLL and every later run. The inclusive set is all runs dated on or after abLL's
        /// date, of any type. It throws when no run is dated strictly later. Calculations,
        /// corrections, errors and dates are cleared, master data is restored from history, payouts
        /// are archived, and sheets are deleted. Optionally Vorerfassungen are removed too. abLL
        /// becomes active last.
        /// </summary>
        public void LohnlaufZurücksetzen(Session session, LohnLaufStruct abLL, bool mitVorerfassungen)
        {
            List<sal_firmaLohnlaeufe> lLs = this.GetAlleLohnläufeAbLLInkl(session, abLL);
            List<int> list = lLs.Select(x => x.key_Lohnlauf).ToList();
            string lohnlaufKeys = string.Join(",", (IEnumerable<int>)list);
            List<sal_firmaLohnlaeufe> alleLohnläufeAbLlExkl = this.GetAlleLohnläufeAbLLExkl(session, abLL);
            if (alleLohnläufeAbLlExkl.IsNullOrEmpty<sal_firmaLohnlaeufe>())
                throw new ManagedException(Resources.Lohnlauf_LohnlaufZurücksetzen_Eine_oder_mehrere_Lohnläufe_haben_das_geiche_Abrechnungsdatum__Bitte_die_entsprechende_abrechnungsdatum_der_Lohnläufe_entsprechend_anpassen);
            string lohnlaufKeysExkl = string.Join(",", alleLohnläufeAbLlExkl.Select(x => x.key_Lohnlauf));
            string vorerfassungenLöschenSql = "DELETE FROM sal_vorerfassung  WHERE FK_Lohnlauf IN (" + lohnlaufKeys + ")";
            List<string> stringList = new List<string>();
            stringList.Add("UPDATE sal_mitarbQstKorr SET Abgerechnet = 0 WHERE fk_lohnlauf IN (" + lohnlaufKeys + ")");
            stringList.Add("UPDATE sal_mitarbQstKorr SET QSTAbzugOld = 0 WHERE fk_lohnlauf IN (" + lohnlaufKeys + ")");
            stringList.Add("UPDATE sal_mitarbQstKorr SET QSTLohnOld = 0 WHERE fk_lohnlauf IN (" + lohnlaufKeys + ")");
            stringList.Add("UPDATE sal_mitarbQstKorr SET QSTPsatzOld = 0 WHERE fk_lohnlauf IN (" + lohnlaufKeys + ")");
            stringList.Add("DELETE FROM sal_jahrberkoord WHERE EXISTS ( SELECT Key_Jahr FROM sal_jahr WHERE sal_jahrberkoord.fk_jahr = Key_Jahr AND FK_LohnLauf IN (" + lohnlaufKeys + ") )");
            stringList.Add("DELETE FROM sal_jahrfibu WHERE FK_KonfigFibu IN (SELECT key_config FROM sal_fibuconfigbasis WHERE fk_lohnlauf IN (" + lohnlaufKeys + "))");
            stringList.Add("DELETE FROM sal_lohnlauferrors WHERE fk_lohnlauf IN (" + lohnlaufKeys + ")");
            // Only runs dated strictly after abLL lose their QST code history. abLL keeps its own.
            stringList.Add("DELETE FROM sal_mitarbQstCodeHist WHERE fk_lohnlauf IN (" + lohnlaufKeysExkl + ")");
            stringList.Add("DELETE FROM sal_jahr WHERE fk_lohnlauf IN (" + lohnlaufKeys + ")");
            // Unterschrifts-, Fix- and Fibudatum are set to NULL for every reset run.
            stringList.Add("UPDATE sal_firmaLohnlaeufe set unterschriftsdatum = null, fixdatum = null, fibudatum = null where key_Lohnlauf IN ( " + lohnlaufKeys + ")");
            stringList.Add("UPDATE sal_mitarbQstKorr set Abgerechnet = 0 where fk_lohnlauf IN ( " + lohnlaufKeys + ")");
            Lohnlauf.Logger.Debug(" Lohnlaufdaten löschen: " + vorerfassungenLöschenSql);                                        
            stringList.ForEach(sql => session.ExecuteQuery(sql));

            Logger.Debug($" Replacing stammdaten with history values from  {abLL.key_Lohnlauf}");
            // History uses a different set: runs from the first day of the month after abLL's
            // month. With abLL on day 15 and another run on day 31 of the same month, that run
            // loses its QST code history above but keeps its history here.
            var lohnlaufIdList = GetAlleLLNachLohnlauf(abLL.Id);
            _historyService.ReplaceByHistory(abLL.key_Lohnlauf, lohnlaufIdList);
            _fakVerbandDao.DeleteHistory(session, lohnlaufIdList);
            _ahvHistoryDao.DeleteHistory(session, lohnlaufIdList);
            
            if (mitVorerfassungen)
            {
                Lohnlauf.Logger.Debug(" Vorerfassungen löschen: " + vorerfassungenLöschenSql);
                session.ExecuteQuery(vorerfassungenLöschenSql);
            }
            Lohnlauf.Logger.Debug(" Jahrauszahlungen werden archiviert");
            this._jahrauszahlung.ArchiviereJahrAuszahlungenAb(session, lLs);

            _publishingDao.Delete(list, session);

            Logger.Debug(string.Format(" Lohnlauf {0} wird aktiviert", abLL));
            // Activation also clears the cache and the cached settlement date.
            this.AktiviereLL(abLL.Id, session);
        }
        
        /// <summary>
        /// Includes runs of every type on or after the given date.
        /// </summary>
        private List<sal_firmaLohnlaeufe> GetAlleLohnläufeAbLLInkl(Session uow, LohnLaufStruct lohnlauf)
        {
            XPCollection<sal_firmaLohnlaeufe> xpCollection = new XPCollection<sal_firmaLohnlaeufe>(uow);
            CriteriaOperator[] operands = new CriteriaOperator[1]
            {
                new BinaryOperator("abrechnungsdatum", lohnlauf.abrechnungsdatum, BinaryOperatorType.GreaterOrEqual)
            };
            xpCollection.Criteria = CriteriaOperator.And(operands);
            return xpCollection.ToList<sal_firmaLohnlaeufe>();
        }

        /// <summary>
        /// Includes runs of every type strictly after the given date.
        /// </summary>
        private List<sal_firmaLohnlaeufe> GetAlleLohnläufeAbLLExkl(Session uow, LohnLaufStruct lohnlauf)
        {
            XPCollection<sal_firmaLohnlaeufe> xpCollection = new XPCollection<sal_firmaLohnlaeufe>(uow);
            CriteriaOperator[] operands = new CriteriaOperator[1]
            {
        new BinaryOperator("abrechnungsdatum", lohnlauf.abrechnungsdatum, BinaryOperatorType.Greater)
            };
            xpCollection.Criteria = CriteriaOperator.And(operands);
            return xpCollection.ToList<sal_firmaLohnlaeufe>();
        }

        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// max and pos describe progress within a loop, and progressText is a resource text or
        /// empty.
        /// </summary>
        public delegate void ProgressValue(int max, int pos, string progressText);

        /// <summary>
        /// Stored as int in lohnlauftyp. Most queries in this class default to DEFAULT.
        /// </summary>
        public enum LohnlaufTyp
        {
            NOT_SET = -1,
            DEFAULT = 0,
            JAHRESABSCHLUSS = 1,
        }

        /// <summary>
        /// DateTime.MinValue means no date is loaded. Reset by ResetAbrechnungsDatum and filled by
        /// the Abrechnungsdatum getter.
        /// </summary>
        private static DateTime _abrechnungsDatum = DateTime.MinValue;
    }
}
