/*
 * Keeps per-salary-cycle snapshots of employee records: a sal_mitarbeiter_h row holds a copy of
 * one sal_mitarbeiter's fields, linked to that employee by key and to one sal_firmaLohnlaeufe
 * cycle. AddHistory snapshots every employee that has no row yet for a cycle, UpdateHistory
 * refreshes or creates one employee's snapshot, ReplaceByHistory writes a cycle's snapshots back
 * onto the live employees, and DeleteHistory drops the snapshots of the given cycles.
 * CopyAttributes and CopyBackAttributes carry the same field list in opposite directions.
 * GetPensionChanges, separately, builds pension-related change items from pension ages read from
 * the AHV data of the current settlement date.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Commons.API.DAL;
using DevExpress.Xpo;
using StructureMap;
using NLog;
using DevExpress.Xpo.DB;
using DevExpress.Data.Filtering;
using MIVORIO.BIZ.Model;
using Commons;
using Payroll.DataAccess.Extensions;

namespace MIVORIO.BIZ.Dao
{
    /// <summary>
    /// Snapshot access for employees. Every public method works inside the caller's XPO session and
    /// leaves committing to the caller, except where a null session falls back to
    /// XpoDefault.Session.
    /// </summary>
    [Singleton]
    public class MitarbeiterHistoryDao : BaseDao<sal_mitarbeiter_h, int>, IDaoHistory
    {
        /// <summary>
        /// Lookup codes passed to GetCurrentDynAhvDataValue to read the pension age for men and for
        /// women.
        /// </summary>
        private const int PENSION_AGE_MAN_CODE = 102;
        private const int PENSION_AGE_WOMAN_CODE = 103;
        /// <summary>
        /// Created once per DAO instance, so GetByHistory's throwaway instance builds its own
        /// provider.
        /// </summary>
        private readonly AhvDataProvider _ahvDataProvider = new AhvDataProvider();
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Loads every snapshot whose cycle key is in salaryCycleIds into memory and deletes them
        /// as a batch in the given session, so the deletion takes effect when that session commits.
        /// </summary>
        public void DeleteHistory(Session session, List<int> salaryCycleIds)
        {
            var pxCriteria = new XPCollection<sal_mitarbeiter_h>(session);
            pxCriteria.Criteria = new InOperator("fk_lohnlauf.key_Lohnlauf", salaryCycleIds);
            var hist = pxCriteria.ToList();
            session.Delete(hist);
        }

        /// <summary>
        /// Refreshes the snapshot of one employee for cycle lohnlauf. It reuses the existing row
        /// found by ByMitarbeiter, or creates a new one, so repeated calls do not add a second
        /// snapshot for the same employee and cycle. employmentId is not read.
        /// </summary>
        public void UpdateHistory(Session session, int employeeId, int employmentId, int lohnlauf)
        {
            var employee = session.GetObjectByKey<sal_mitarbeiter>(employeeId);
            // Passing the caller's session keeps the lookup and the save in one unit of work;
            // without it, ByMitarbeiter would search the default session.
            var employeeHistory = ByMitarbeiter(employeeId, lohnlauf, session) ??
                                  new sal_mitarbeiter_h(session);

            CopyAttributes(session, employee, employeeHistory, lohnlauf);
            session.Save(employeeHistory);
        }

        /// <summary>
        /// Returns the employees that have no snapshot yet for the given cycle, found by a raw SQL
        /// anti-join and then loaded as XPO objects.
        /// </summary>
        private List<sal_mitarbeiter> GetMissingHistory(Session session, int salaryCyleId)
        {
            // The cycle key is an int, so the interpolated SQL can only contain digits and a sign.
            string query =
                "select distinct key_mitarbeiter from sal_mitarbeiter where key_mitarbeiter not in (" +
                $"   select distinct FK_Mitarbeiter from sal_mitarbeiter_h where fk_lohnlauf = {salaryCyleId})";

            var results = session.ExecuteQueryWithMetadata(query);
            // With ExecuteQueryWithMetadata the first result set describes the columns and the
            // second holds the data rows, so the key column's position is looked up by name rather
            // than assumed.
            var columnNames = results.ResultSet[0].ColumnNames();
            var sri = results.ResultSet[1];

            // Returns an empty list when every row has no values, which also covers a result with
            // no rows at all, so GetObjectsByKey is never called with an empty key list.
            if (sri.Rows.All(x => x.Values.IsNullOrEmpty()))
                // all returned values are null
                return new List<sal_mitarbeiter>();

            var pkIds = sri.Rows
                .Where(row => row.Values.IsNotNullOrEmpty())
                .Select(row => (int)row.Values[columnNames["key_mitarbeiter"]])
                .ToList();

            // The true argument makes XPO read the objects from the database rather than only from
            // the session cache.
            var missingEmployees = session.GetObjectsByKey(session.GetClassInfo<sal_mitarbeiter>(), pkIds, true)
                .Cast<sal_mitarbeiter>()
                .ToList();
            return missingEmployees;
        }

        /// <summary>
        /// Creates snapshots for every employee that lacks one for cycle salaryCyleId and saves
        /// them in one call. Running it twice for the same cycle adds nothing the second time,
        /// because the second query excludes employees that already have a row.
        /// </summary>
        public void AddHistory(Session session, int salaryCyleId)
        {
            var missingEmployees = GetMissingHistory(session, salaryCyleId);
            // Sized to the number of missing employees, since each one gets exactly one new
            // snapshot.
            var result = new List<sal_mitarbeiter_h>(missingEmployees.Count);

            foreach (var employee in missingEmployees)
            {
                var emplHist = new sal_mitarbeiter_h(session);
                CopyAttributes(session, employee, emplHist, salaryCyleId);
                result.Add(emplHist);
            }

            session.Save(result);
        }

        /// <summary>
        /// Overwrites each live employee with the values stored in the snapshots of cycle
        /// salaryCyleId, the reverse of AddHistory. Snapshots whose employee key no longer resolves
        /// to an object are skipped.
        /// </summary>
        public void ReplaceByHistory(Session session, int salaryCyleId)
        {
            var pxCriteria = new XPCollection<sal_mitarbeiter_h>(session);
            // The cycle key is an int, so the parsed criteria string holds only a number.
            pxCriteria.Criteria = CriteriaOperator.Parse($"fk_lohnlauf.key_Lohnlauf == {salaryCyleId}");

            var hist = pxCriteria.ToList();
            var toUpdate = new List<sal_mitarbeiter>();

            foreach (var mitHist in hist)
            {
                var mitarbeiter = session.GetObjectByKey<sal_mitarbeiter>(mitHist.FK_mitarbeiter);
                if (mitarbeiter != null)
                {
                    // CopyBackAttributes leaves the employee's key untouched, so the update lands
                    // on the same record that the snapshot was taken from.
                    CopyBackAttributes(session, mitHist, mitarbeiter);
                    toUpdate.Add(mitarbeiter);
                }
            }

            session.Save(toUpdate);
        }

        public override int GetNextKey(object arg = null)
        {
            // The next key is the current maximum plus one, read through the default session
            // instead of a caller's session. Two callers running at once can both get the same
            // key; an empty table yields the key 1.
            return (new XPQuery<sal_mitarbeiter_h>(XpoDefault.Session).Max(t => (int?)t.key_mitarbeiter_h) ?? 0) + 1;
        }

        /// <summary>
        /// Finds the snapshot of employee perskey for cycle llKey. It returns the first match or
        /// null, and uses XpoDefault.Session when no session is given.
        /// </summary>
        public sal_mitarbeiter_h ByMitarbeiter(int perskey, int llKey, Session session = null)
        {
            if (session == null)
            {
                session = XpoDefault.Session;
            }

            var pxCriteria = new XPCollection<sal_mitarbeiter_h>(session);
            pxCriteria.Criteria =
                CriteriaOperator.Parse(
                    $"FK_mitarbeiter == {perskey} && fk_lohnlauf.key_Lohnlauf == {llKey}");

            return pxCriteria.FirstOrDefault();
        }

        /// <summary>
        /// The employee as the snapshot shows it: a new employee object in the snapshot's session, not saved, with
        /// the employee's key and the snapshot's values.
        /// </summary>
        public static sal_mitarbeiter GetByHistory(sal_mitarbeiter_h history)
        {
            // key_mitarbeiter is set before the copy because CopyBackAttributes never writes the
            // key.
            var mitarbeiter = new sal_mitarbeiter(history.Session) { key_mitarbeiter = history.FK_mitarbeiter };
            new MitarbeiterHistoryDao().CopyBackAttributes(history.Session, history, mitarbeiter);
            return mitarbeiter;
        }

        /// <summary>
        /// Writes a snapshot's field values onto an employee. It does nothing if either side is
        /// null, and it does not touch the employee's key or any cycle link. A new field added to
        /// CopyAttributes has to be added here as well, or ReplaceByHistory and GetByHistory will
        /// not restore it.
        /// </summary>
        private void CopyBackAttributes(Session session, sal_mitarbeiter_h source, sal_mitarbeiter target)
        {
            if ((target == null) || (source == null))
            {
                return;
            }

            target.FK_Anrede = source.FK_Anrede;

            target.AHVNr = source.AHVNr;
            target.Ausweis_bis = source.Ausweis_bis;
            target.Ausweis_von = source.Ausweis_von;
            target.Bemerkungen = source.Bemerkungen;
            target.beschaustritt = source.beschaustritt;
            target.bescheintritt = source.bescheintritt;
            target.BestaPflichtig = source.BestaPflichtig;
            target.BFSPflichtig = source.BFSPflichtig;
            target.EMail = source.EMail;
            target.ErfasstAm = source.ErfasstAm;
            target.ErfasstVon = source.ErfasstVon;
            target.GebDatum = source.GebDatum;
            target.fk_qst = source.fk_qst;
            target.fk_qstkanton = source.fk_qstkanton;
            target.fk_qstort = source.fk_qstort;
            target.FK_Nationalitaet = source.FK_Nationalitaet;
            target.FK_Zivilstand = source.FK_Zivilstand;
            target.FK_QSTAustrittGrund = source.FK_QSTAustrittGrund;
            target.FK_Konfession = source.FK_Konfession;
            target.FK_Heimatort = source.FK_Heimatort;
            target.FK_Sprache = source.FK_Sprache;
            target.fk_muttersprache = source.fk_muttersprache;
            target.FK_Ausweis = source.FK_Ausweis;
            target.FK_FAK = source.FK_FAK;
            target.FK_Firma = source.FK_Firma;
            target.FK_NotfallAnrede = source.FK_NotfallAnrede;
            target.FK_NotfallOrt = source.FK_NotfallOrt;
            target.fk_partneranrede = source.fk_partneranrede;
            target.FK_PartnerHeimatort = source.FK_PartnerHeimatort;
            target.FK_PartnerKonfession = source.FK_PartnerKonfession;
            target.FK_PartnerNationalitaet = source.FK_PartnerNationalitaet;
            target.FK_Titel = source.FK_Titel;
            target.fk_verwandtschaftsgrad = source.fk_verwandtschaftsgrad;
            target.FK_Anrede = source.FK_Anrede;
            target.fromdate = source.fromdate;
            target.insertdate = source.insertdate;
            target.insertmachine = source.insertmachine;
            target.insertuser = source.insertuser;
            target.Kuerzel = source.Kuerzel;
            target.Militaereinteilung = source.Militaereinteilung;
            target.ModifiziertAm = source.ModifiziertAm;
            target.ModifiziertVon = source.ModifiziertVon;
            target.Name = source.Name;
            target.Natel = source.Natel;
            target.Nebenerwerb = source.Nebenerwerb;
            target.QSTandere = source.QSTandere;
            target.QSTRente = source.QSTRente;
            target.QSTWohnsitzSchweiz = source.QSTWohnsitzSchweiz;
            target.QSTWohnsitzAusland = source.QSTWohnsitzAusland;
            target.QSTWohnsitzKanton = source.QSTWohnsitzKanton;
            target.QSTAufenthaltsTyp = source.QSTAufenthaltsTyp;
            target.QSTLand = source.QSTLand;
            target.QSTSonderfaelle = source.QSTSonderfaelle;
            target.QSTSpezBewillCode = source.QSTSpezBewillCode;
            target.notfallmobile = source.notfallmobile;
            target.NotfallName = source.NotfallName;
            target.notfalltelefon = source.notfalltelefon;
            target.NotfallVorname = source.NotfallVorname;
            target.Partner_AG = source.Partner_AG;
            target.Partner_arbeitet = source.Partner_arbeitet;
            target.PartnerGebDatum = source.PartnerGebDatum;
            target.partnermobile = source.partnermobile;
            target.PartnerName = source.PartnerName;
            target.partnerstrasse = source.partnerstrasse;
            target.partnertelefon = source.partnertelefon;
            target.PartnerVorname = source.PartnerVorname;
            target.PartnerSozVersNr = source.PartnerSozVersNr;
            target.persinfo1 = source.persinfo1;
            target.persinfo2 = source.persinfo2;
            target.persinfo3 = source.persinfo3;
            target.persinfo4 = source.persinfo4;
            target.persinfo5 = source.persinfo5;
            target.persinfo6 = source.persinfo6;
            target.PersNr = source.PersNr;
            target.PersNr2 = source.PersNr2;
            target.PersNr3 = source.PersNr3;
            target.qstcode = source.qstcode;
            target.qstkinder = source.qstkinder;
            target.qstnettoaufrechnen = source.qstnettoaufrechnen;
            target.TechEintritt = source.TechEintritt;
            target.todate = source.todate;
            target.Vorname = source.Vorname;
            target.Alleinerziehend = source.Alleinerziehend;
            target.ZivilStandGueltigAb = source.ZivilStandGueltigAb;
            target.Konkubinat = source.Konkubinat;
            target.KonkubinatsArt = source.KonkubinatsArt;
            target.Partner_RentenBezueger = source.Partner_RentenBezueger;
            target.Partner_Hauptbesch = source.Partner_Hauptbesch;
            target.Partner_BeschVon = source.Partner_BeschVon;
            target.Partner_BeschBis = source.Partner_BeschBis;
            target.Partner_RenteVon = source.Partner_RenteVon;
            target.Partner_RenteBis = source.Partner_RenteBis;
            target.FK_PartnerOrt = source.FK_PartnerOrt;
            target.Partner_Strasse = source.Partner_Strasse;
            target.KonkubinatsCustody = source.KonkubinatsCustody;
            target.CHTage = source.CHTage;
            target.lohnblatt_pwd = source.lohnblatt_pwd;
            target.AHVFreiGrenzeTyp = source.AHVFreiGrenzeTyp;
            target.template = source.template;
            target.XBorder = source.XBorder;
        }

        /// <summary>
        /// Fills a snapshot from an employee. It does nothing if either side is null, and otherwise
        /// first sets the two links that identify the snapshot, then copies the same fields that
        /// CopyBackAttributes restores.
        /// </summary>
        private void CopyAttributes(Session session, sal_mitarbeiter source, sal_mitarbeiter_h target, int salaryCycleId)
        {
            if ((target == null) || (source == null))
            {
                return;
            }

            // XPO's GetObjectByKey returns null for an unknown key, so a cycle id with no matching
            // sal_firmaLohnlaeufe leaves the snapshot without a cycle reference. ByMitarbeiter and
            // GetMissingHistory would then not find it for that cycle.
            target.fk_lohnlauf = session.GetObjectByKey<sal_firmaLohnlaeufe>(salaryCycleId);
            // This key is what ReplaceByHistory and GetMissingHistory use to match a snapshot back
            // to its employee.
            target.FK_mitarbeiter = source.key_mitarbeiter;
            
            target.FK_Anrede = source.FK_Anrede;

            target.AHVNr = source.AHVNr;
            target.Ausweis_bis = source.Ausweis_bis;
            target.Ausweis_von = source.Ausweis_von;
            target.Bemerkungen = source.Bemerkungen;
            target.beschaustritt = source.beschaustritt;
            target.bescheintritt = source.bescheintritt;
            target.BestaPflichtig = source.BestaPflichtig;
            target.BFSPflichtig = source.BFSPflichtig;
            target.EMail = source.EMail;
            target.ErfasstAm = source.ErfasstAm;
            target.ErfasstVon = source.ErfasstVon;
            target.GebDatum = source.GebDatum;
            target.fk_qst = source.fk_qst;
            target.fk_qstkanton = source.fk_qstkanton;
            target.fk_qstort = source.fk_qstort;
            target.FK_Nationalitaet = source.FK_Nationalitaet;
            target.FK_Zivilstand = source.FK_Zivilstand;
            target.FK_QSTAustrittGrund = source.FK_QSTAustrittGrund;
            target.FK_Konfession = source.FK_Konfession;
            target.FK_Heimatort = source.FK_Heimatort;
            target.FK_Sprache = source.FK_Sprache;
            target.fk_muttersprache = source.fk_muttersprache;
            target.FK_Ausweis = source.FK_Ausweis;
            target.FK_FAK = source.FK_FAK;
            target.FK_Firma = source.FK_Firma;
            target.FK_NotfallAnrede = source.FK_NotfallAnrede;
            target.FK_NotfallOrt = source.FK_NotfallOrt;
            target.fk_partneranrede = source.fk_partneranrede;
            target.FK_PartnerHeimatort = source.FK_PartnerHeimatort;
            target.FK_PartnerKonfession = source.FK_PartnerKonfession;
            target.FK_PartnerNationalitaet = source.FK_PartnerNationalitaet;
            target.FK_Titel = source.FK_Titel;
            target.fk_verwandtschaftsgrad = source.fk_verwandtschaftsgrad;
            target.FK_Anrede = source.FK_Anrede;
            target.fromdate = source.fromdate;
            target.insertdate = source.insertdate;
            target.insertmachine = source.insertmachine;
            target.insertuser = source.insertuser;
            target.Kuerzel = source.Kuerzel;
            target.Militaereinteilung = source.Militaereinteilung;
            target.ModifiziertAm = source.ModifiziertAm;
            target.ModifiziertVon = source.ModifiziertVon;
            target.Name = source.Name;
            target.Natel = source.Natel;
            target.Nebenerwerb = source.Nebenerwerb;
            target.QSTandere = source.QSTandere;
            target.QSTRente = source.QSTRente;
            target.QSTWohnsitzSchweiz = source.QSTWohnsitzSchweiz;
            target.QSTWohnsitzAusland = source.QSTWohnsitzAusland;
            target.QSTWohnsitzKanton = source.QSTWohnsitzKanton;
            target.QSTAufenthaltsTyp = source.QSTAufenthaltsTyp;
            target.QSTLand = source.QSTLand;
            target.QSTSonderfaelle = source.QSTSonderfaelle;
            target.QSTSpezBewillCode = source.QSTSpezBewillCode;
            target.notfallmobile = source.notfallmobile;
            target.NotfallName = source.NotfallName;
            target.notfalltelefon = source.notfalltelefon;
            target.NotfallVorname = source.NotfallVorname;
            target.Partner_AG = source.Partner_AG;
            target.Partner_arbeitet = source.Partner_arbeitet;
            target.PartnerGebDatum = source.PartnerGebDatum;
            target.partnermobile = source.partnermobile;
            target.PartnerName = source.PartnerName;
            target.partnerstrasse = source.partnerstrasse;
            target.partnertelefon = source.partnertelefon;
            target.PartnerVorname = source.PartnerVorname;
            target.PartnerSozVersNr = source.PartnerSozVersNr;
            target.persinfo1 = source.persinfo1;
            target.persinfo2 = source.persinfo2;
            target.persinfo3 = source.persinfo3;
            target.persinfo4 = source.persinfo4;
            target.persinfo5 = source.persinfo5;
            target.persinfo6 = source.persinfo6;
            target.PersNr = source.PersNr;
            target.PersNr2 = source.PersNr2;
            target.PersNr3 = source.PersNr3;
            target.qstcode = source.qstcode;
            target.qstkinder = source.qstkinder;
            target.qstnettoaufrechnen = source.qstnettoaufrechnen;
            target.TechEintritt = source.TechEintritt;
            target.todate = source.todate;
            target.Vorname = source.Vorname;
            target.Alleinerziehend = source.Alleinerziehend;
            target.ZivilStandGueltigAb = source.ZivilStandGueltigAb;
            target.Konkubinat = source.Konkubinat;
            target.KonkubinatsArt = source.KonkubinatsArt;
            target.Partner_RentenBezueger = source.Partner_RentenBezueger;
            target.Partner_Hauptbesch = source.Partner_Hauptbesch;
            target.Partner_BeschVon = source.Partner_BeschVon;
            target.Partner_BeschBis = source.Partner_BeschBis;
            target.Partner_RenteVon = source.Partner_RenteVon;
            target.Partner_RenteBis = source.Partner_RenteBis;
            target.FK_PartnerOrt = source.FK_PartnerOrt;
            target.Partner_Strasse = source.Partner_Strasse;
            target.KonkubinatsCustody = source.KonkubinatsCustody;
            target.CHTage = source.CHTage;
            target.lohnblatt_pwd = source.lohnblatt_pwd;
            target.AHVFreiGrenzeTyp = source.AHVFreiGrenzeTyp;
            target.template = source.template;
            target.XBorder = source.XBorder;
        }

        /// <summary>
        /// Reads one numeric entry, chosen by codenr, from the AHV data model for
        /// Lohnlauf.Abrechnungsdatum.
        /// </summary>
        private int GetCurrentDynAhvDataValue(int codenr)
        {
            var model = _ahvDataProvider.GetModel(Lohnlauf.Abrechnungsdatum);
            VersDataModel versData = model?.GetVersDataByCode(codenr);
            // A missing model, a missing entry or an entry without a value all yield 0 instead of
            // an exception, so callers cannot tell a missing entry from a stored zero.
            if (versData == null || versData.Value == null)
            {
                return 0;
            }
            return Convert.ToInt32(Math.Truncate(Convert.ToDouble(versData.Value)));
        }

        /// <summary>
        /// Returns, keyed by person Id, one retirement change for each active employee whose
        /// pension date, worked out by Utils.CalculatePensionDate from birth date, sex and the two
        /// pension ages, falls no later than the date returned by date.FirstDayOfNextMonth().
        /// salaryCycleIds is not read.
        /// </summary>
        public Dictionary<int, BvgChangeItem> GetPensionChanges(DateTime date, List<int> salaryCycleIds, List<PersonProxy> activeEmployees)
        {
            // Both ages are read once per call, not once per person, and come from the AHV data of
            // Lohnlauf.Abrechnungsdatum rather than from the date argument.
            var mannPensionAge = GetCurrentDynAhvDataValue(PENSION_AGE_MAN_CODE);
            var weibPensionAge = GetCurrentDynAhvDataValue(PENSION_AGE_WOMAN_CODE);

            var changes = new Dictionary<int, BvgChangeItem>();
            var dateEnd = date.FirstDayOfNextMonth();

            foreach (var person in activeEmployees)
            {
                var pensionDate = Utils.CalculatePensionDate(person.Geburtsdatum, person.Geschlecht, mannPensionAge, weibPensionAge);
                // Because the comparison is strict, a pension date equal to dateEnd still yields a
                // change. When a person Id appears twice in activeEmployees, only the first
                // entry's employment key is used.
                if ((dateEnd < pensionDate) || changes.ContainsKey(person.Id))
                {
                    continue;
                }

                // Each entry is an end-of-employment change with subtype Pensionierung, tied to
                // the person's employment key (StelleKey), with its text taken from the resources.
                changes.Add(
                    person.Id,
                    new BvgChangeItem
                    {
                        FkEmploymentId = person.StelleKey,
                        Type = BVGChangeType.AustrittAnstellung,
                        SubType = (int)BVGChangeAnstSubType.Pensionierung,
                        ChangeText = Properties.Resources.MitarbeiterHistoryDao_GetPensionChanges_Pensionierung
                    }
                );
            }

            return changes;
        }
    }
}
