/*
 * Keeps per-salary-cycle snapshots of employee addresses in sal_mitarbeiteradressen_h, keyed by
 * employee, address number and salary cycle. AddHistory writes snapshots only for addresses that
 * have none for the cycle yet, while UpdateHistory snapshots every address of one employee and
 * overwrites existing rows. ReplaceByHistory restores the snapshots onto the live addresses, and
 * DeleteHistory removes them. CopyAttributes and CopyBackAttributes are the two field mappings
 * between the live and history shapes. GetAddressChanges reads snapshots of several cycles with
 * raw SQL and reports, per employee, the latest address when it differs between cycles, tagged
 * with the employment found through the injected MitarbeiterStelle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Commons;
using Commons.API.DAL;
using Commons.Exceptions;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Payroll.DataAccess.Extensions;
using MIVORIO.BIZ.Model;
using StructureMap;
using sal_mitarbeiteradressen = MIVORIO.BIZ.sal_mitarbeiteradressen;
using sal_ortschaften = MIVORIO.BIZ.sal_ortschaften;

namespace MIVORIO.BIZ.Dao;

[Singleton]
public class MitarbeiterAddressesHistoryDao : BaseDao<Mdo.sal_mitarbeiteradressen_h, int>, IDaoHistory
{
    /// <summary>
    /// Read only by GetAddressChanges, to find the employment an employee held on a cycle's
    /// settlement date.
    /// </summary>
    private readonly MitarbeiterStelle _mitarbeiterStelle;
    private static readonly NLog.ILogger Logger = NLog.LogManager.GetCurrentClassLogger();

    public MitarbeiterAddressesHistoryDao(MitarbeiterStelle mitarbeiterStelle)
    {
        _mitarbeiterStelle = mitarbeiterStelle;
    }


    /// <summary>
    /// Removes every snapshot row of the listed salary cycles; ToList loads the matching rows first
    /// so that session.Delete receives the objects themselves.
    /// </summary>
    public void DeleteHistory(Session session, List<int> salaryCycleIds)
    {
        var lohnhistory = new XPCollection<Mdo.sal_mitarbeiteradressen_h>(session);
        lohnhistory.Criteria = new InOperator(nameof(Mdo.sal_mitarbeiteradressen_h.FkLohnlauf), salaryCycleIds);
        var result = lohnhistory.ToList();
        session.Delete(result);
    }

    /// <summary>
    /// History keys come from the database, so asking this DAO for a key is treated as an error and
    /// always throws.
    /// </summary>
    public override int GetNextKey(object arg = null)
    {
        throw new ShouldNotHappenException("DB seed is used");
    }

    /// <summary>
    /// Snapshots all current addresses of one employee for cycle lohnlauf. An existing snapshot
    /// with the same employee, address number and cycle is reused and overwritten, otherwise a new
    /// row is created, so repeated calls do not duplicate rows; snapshots of addresses no longer in
    /// the live table are left as they are.
    /// </summary>
    public void UpdateHistory(Session session, int employeeId, int employmentId, int lohnlauf)
    {
        var detailsHistoryResults = new List<Mdo.sal_mitarbeiteradressen_h>();
        var addresses = AdressesByEmployee(session, employeeId);
        foreach (var searchAddress in addresses)
        {
            // The caller's session is passed on so the existing row is loaded in the same session
            // as the new ones; without it ByKey would read through XpoDefault.Session.
            var historicalAddress = ByKey(new MitarbeiteradressenKey(searchAddress.key.fk_mitarbeiter, searchAddress.key.adressnr), lohnlauf, session) ??
                                    new Mdo.sal_mitarbeiteradressen_h(session);

            CopyAttributes(session, searchAddress, historicalAddress, lohnlauf);
            detailsHistoryResults.Add(historicalAddress);
        }

        session.Save(detailsHistoryResults);
    }

    /// <summary>
    /// Typed form of one row of the GetAddressChanges query; the nullable ids accept database nulls
    /// through the casts.
    /// </summary>
    class AdressFieldRow
    {
        public int SalaryCyleId { get; set; }
        public DateTime Abrechnungsdatum { get; set; }
        public int FKMitarbeiter { get; set; }
        public int AdressNr { get; set; }
        public int? FKPlzOrt { get; set; }
        public int? Kanton { get; set; }
        public string Strasse { get; set; }
        public string HausNr { get; set; }
        public string PLZ { get; set; }
        public string Ort { get; set; }
        public string Land { get; set; }
    }

    /// <summary>
    /// Returns the live addresses that have no snapshot yet for the given cycle. The raw query
    /// returns only the key columns; result set 0 carries column metadata used to map names to
    /// positions, result set 1 the data rows. The composite keys are rebuilt with the employee
    /// object loaded by id and resolved in one GetObjectsByKey call, so the caller gets persistent
    /// objects of this session.
    /// </summary>
    private List<sal_mitarbeiteradressen> GetMissingHistory(Session session, int salaryCyleId)
    {
        var query = " select fk_mitarbeiter,adressnr" +
                    " FROM sal_mitarbeiteradressen T1 " +
                    "  WHERE NOT exists (" +
                    "       SELECT 1 FROM sal_mitarbeiteradressen_h T2 " +
                    "       WHERE T1.fk_mitarbeiter = T2.fk_mitarbeiter " +
                    "          AND   T1.adressnr       = T2.adressnr" +
                    $"           AND fk_lohnlauf = {salaryCyleId})";
        var res = session.ExecuteQueryWithMetadata(query);
        var columnNames = res.ResultSet[0].ColumnNames();
        // A result with no data is recognised by every row having no values; such rows are also
        // filtered out in the else branch.
        if (res.ResultSet[1].Rows.All(x => x.Values.IsNullOrEmpty()))
        {
            return new List<sal_mitarbeiteradressen>();
        }
        else
        {
            var objects = res.ResultSet[1].Rows.Where(row => row.Values.IsNotNullOrEmpty()).Select(
                row => new MitarbeiteradressenKey
                {
                    fk_mitarbeiter = session.GetObjectByKey<sal_mitarbeiter>((int)row.Values[columnNames["fk_mitarbeiter"]]),
                    adressnr = (int)row.Values[columnNames["adressnr"]]
                }).ToList();

            return session.GetObjectsByKey(session.GetClassInfo<sal_mitarbeiteradressen>(), objects, true).Cast<sal_mitarbeiteradressen>()
                          .ToList();
        }
    }

    /// <summary>
    /// Adds snapshots for the cycle only where none exist, so it can run repeatedly without
    /// duplicating or touching rows already taken. Example: for addresses (7,1) and (7,2), where
    /// (7,1) already has a row for the cycle, only (7,2) is copied.
    /// </summary>
    public void AddHistory(Session session, int salaryCyleId)
    {
        var missing = GetMissingHistory(session, salaryCyleId);
        var historyItems = new List<Mdo.sal_mitarbeiteradressen_h>(missing.Count);

        foreach (var sal_mitarbeiteradressen in missing)
        {
            var detailsHistoryResults = new Mdo.sal_mitarbeiteradressen_h(session);
            CopyAttributes(session, sal_mitarbeiteradressen, detailsHistoryResults, salaryCyleId);
            historyItems.Add(detailsHistoryResults);
        }

        session.Save(historyItems);
    }

    /// <summary>
    /// Finds the snapshot of one address for one cycle, or null; if several match, the first
    /// returned is used. The criteria dereferences key.fk_mitarbeiter, so it must be set.
    /// </summary>
    public Mdo.sal_mitarbeiteradressen_h ByKey(MitarbeiteradressenKey key, int llKey, Session session = null)
    {
        if (session == null)
        {
            session = XpoDefault.Session;
        }

        var xpcollection = new XPCollection<Mdo.sal_mitarbeiteradressen_h>(session);
        xpcollection.Criteria = CriteriaOperator.Parse($"FkMitarbeiter == {key.fk_mitarbeiter.key_mitarbeiter} " +
                                                       $" && Adressnr=={key.adressnr}" +
                                                       $" && FkLohnlauf == {llKey}");

        return xpcollection.FirstOrDefault();
    }

    /// <summary>
    /// Writes the snapshots of one cycle back onto the live address rows. History rows whose live
    /// address (employee plus address number) no longer exists are skipped rather than recreated.
    /// </summary>
    public void ReplaceByHistory(Session session, int salaryCyleId)
    {
        var xpcollection = new XPCollection<Mdo.sal_mitarbeiteradressen_h>(session);
        xpcollection.Criteria = CriteriaOperator.Parse($"FkLohnlauf == {salaryCyleId}");
        var historyentries = xpcollection.ToList();
        var editableList = new List<sal_mitarbeiteradressen>();
        foreach (var historyEntry in historyentries)
        {
            // The live key is composite and holds the employee object, so the employee is loaded
            // by id before the address lookup.
            var originalSalaryEntry = session.GetObjectByKey<sal_mitarbeiteradressen>(new MitarbeiteradressenKey
            {
                adressnr = historyEntry.Adressnr,
                fk_mitarbeiter = session.GetObjectByKey<sal_mitarbeiter>(historyEntry.FkMitarbeiter)
            });
            if (originalSalaryEntry != null)
            {
                CopyBackAttributes(session, historyEntry, originalSalaryEntry);
                editableList.Add(originalSalaryEntry);
            }
        }

        session.Save(editableList);
    }

    /// <summary>
    /// Returns, per employee, the latest snapshot among the given cycles when that employee's
    /// address differs between them; employees with unchanged addresses or with snapshots in only
    /// one cycle are absent. Empty cycle or employee lists return early, before building SQL that
    /// would otherwise hold an empty IN list.
    /// </summary>
    public Dictionary<int, BvgChangeItem> GetAddressChanges(List<int> salaryCycleIds, List<PersonProxy> activeEmployees)
    {
        var employeeids = activeEmployees.Select(x => x.Id).Distinct().ToList();
        if (salaryCycleIds == null || salaryCycleIds.Count == 0 || employeeids.Count == 0)
        {
            return new Dictionary<int, BvgChangeItem>();
        }

        // Runs on its own session, disposed when the method returns, rather than on a caller's
        // session.
        using var newhistorySession = new Session();


        // The subquery groups snapshots by employee, address number, street and place and keeps
        // groups with a single row. Joining back on employee and address number alone then returns
        // every snapshot of that address in the cycles, with DISTINCT removing repeats from
        // several matching groups. Example: cycle 1 has Street A and cycle 2 Street B for address
        // (7,1); both groups count 1, so both rows return. With Street A in both cycles the group
        // counts 2 and the address drops out. The join on sal_ortschaften drops snapshots without
        // a place.
        var query = "SELECT DISTINCT sal_firmaLohnlaeufe.key_Lohnlauf, sal_firmaLohnlaeufe.abrechnungsdatum, s1.houseNr, s1.strasse, s1.fk_plzort," +
                    "s1.fk_mitarbeiter, s1.adressnr, sal_ortschaften.fk_kanton, sal_ortschaften.plz, sal_ortschaften.ort, sal_ortschaften.land " +
                    "FROM sal_mitarbeiteradressen_h s1 " +
                    "INNER JOIN sal_firmaLohnlaeufe  ON sal_firmaLohnlaeufe.key_Lohnlauf = s1.fk_lohnlauf " +
                    "INNER JOIN sal_ortschaften    ON sal_ortschaften.key_plzortnr = s1.fk_plzort " +
                    " INNER JOIN (" +
                    "    SELECT s2.fk_mitarbeiter,adressnr" +
                    "    FROM  sal_mitarbeiteradressen_h s2 " +
                    $"    where s2.fk_lohnlauf in ({string.Join(",", salaryCycleIds)}) " +
                    $"    and s2.fk_mitarbeiter IN ({string.Join(",", employeeids)}) " +
                    "    GROUP BY  s2.fk_mitarbeiter, s2.adressnr, s2.strasse,s2.fk_plzort " +
                    "    HAVING COUNT(*) =1) dup " +
                    "    ON  dup.fk_mitarbeiter = s1.fk_mitarbeiter AND " +
                    "     dup.adressnr = s1.adressnr " +
                    $" where s1.fk_lohnlauf in ({string.Join(",", salaryCycleIds)}) " +
                    $" and s1.fk_mitarbeiter IN ({string.Join(",", employeeids)}) " +
                    " order by abrechnungsdatum";

        var res = newhistorySession.ExecuteQueryWithMetadata(query);
        var columnNames = res.ResultSet[0].ColumnNames();
        // Same empty-result check as in GetMissingHistory.
        if (res.ResultSet[1].Rows.All(x => x.Values.IsNullOrEmpty()))
        {
            return new Dictionary<int, BvgChangeItem>();
        }
        else
        {
            // Rows become typed AdressFieldRow values and are then grouped per employee. Only
            // employees whose rows span more than one cycle are kept, and of those the row with
            // the latest settlement date wins. In the example above employee 7 keeps the cycle 2
            // row with Street B. Grouping is by employee only, so with several address numbers the
            // latest among all of them is taken.
            var addresses = res.ResultSet[1].Rows.Where(row => row.Values.IsNotNullOrEmpty())
                               .Select(
                                   row => new AdressFieldRow
                                   {
                                       SalaryCyleId = (int)row.Values[columnNames["key_Lohnlauf"]],
                                       Abrechnungsdatum = (DateTime)row.Values[columnNames["abrechnungsdatum"]],
                                       FKMitarbeiter = (int)row.Values[columnNames["fk_mitarbeiter"]],
                                       FKPlzOrt = (int?)row.Values[columnNames["fk_plzort"]],
                                       AdressNr = (int)row.Values[columnNames["adressnr"]],
                                       Strasse = (string)row.Values[columnNames["strasse"]],
                                       HausNr = (string)row.Values[columnNames["houseNr"]],
                                       Kanton = (int?)row.Values[columnNames["fk_kanton"]],
                                       Ort = (string)row.Values[columnNames["ort"]],
                                       PLZ = (string)row.Values[columnNames["plz"]],
                                       Land = (string)row.Values[columnNames["land"]]
                                   })
                               .ToList();

            //there could be a case if someone change an address to belief.
            var duplicates = addresses.GroupBy(x => x.FKMitarbeiter)
                                      .ToDictionary(x => x.Key, x => x.OrderByDescending(a => a.Abrechnungsdatum))
                                      .Where(x => x.Value.Select(a => a.SalaryCyleId).Distinct().Count() > 1)
                                      .ToDictionary(x => x.Key, y => y.Value.OrderByDescending(a => a.Abrechnungsdatum).FirstOrDefault());

            var changed = new Dictionary<int, BvgChangeItem>();
            foreach (var address in duplicates)
            {
                // The employment is looked up for the settlement date of the chosen row; if none
                // is found, FkEmploymentId stays null.
                var employmentId = _mitarbeiterStelle.GetAktuelleStelleAt(address.Key, address.Value.Abrechnungsdatum)?.Key_MaStelle;
                // Keys come from a dictionary, so Add never meets a duplicate key.
                changed.Add(address.Key, new BvgChangeItem
                {
                    FkEmploymentId = employmentId,
                    Type = BVGChangeType.Adress,
                    SubType = BVGChangeHistorySubType.Now,
                    Value = new AdressOrtschaft()
                    {
                        Kanton = address.Value.Kanton,
                        Ort = address.Value.Ort.SecureTrim(),
                        PLZ = address.Value.PLZ.SecureTrim(),
                        Id = address.Value.FKPlzOrt,
                        Land = address.Value.Land.SecureTrim(),
                        Strasse = address.Value.Strasse.SecureTrim(),
                        HausNr = address.Value.HausNr.SecureTrim()
                    }
                });
            }

            return changed;
        }
    }

    /// <summary>
    /// Maps a snapshot back onto a live address. The key fields are left untouched because they
    /// identify the target, and the place is re-resolved from its stored id to an sal_ortschaften
    /// object of the same session. Does nothing if either side is null.
    /// </summary>
    private void CopyBackAttributes(Session session, Mdo.sal_mitarbeiteradressen_h source, sal_mitarbeiteradressen target)
    {
        if (target == null || source == null)
        {
            return;
        }

        target.fk_adresstyp = source.FkAdresstyp;
        target.fk_plzort = session.GetObjectByKey<sal_ortschaften>(source.FkPlzort);
        target.fromdate = source.Fromdate;
        target.insertdate = source.Insertdate;
        target.insertmachine = source.Insertmachine;
        target.lohnblattadresse = source.Lohnblattadresse;
        target.qstadresse = source.Qstadresse;
        target.sortorder = source.Sortorder;
        target.strasse = source.Strasse;
        target.HouseNr = source.HouseNr;
        target.insertuser = source.Insertuser;
        target.telefon1 = source.Telefon1;
        target.telefon2 = source.Telefon2;
        target.zusatzbezeichnung = source.Zusatzbezeichnung;
        target.todate = source.Todate;
    }

    /// <summary>
    /// Inverse of CopyBackAttributes, used by AddHistory and UpdateHistory. It stores the employee
    /// and place as plain ids and stamps the cycle id; a missing place becomes a null FkPlzort.
    /// Does nothing if either side is null.
    /// </summary>
    private void CopyAttributes(Session session, sal_mitarbeiteradressen source, Mdo.sal_mitarbeiteradressen_h target, int salaryCyleId)
    {
        if (target == null || source == null)
        {
            return;
        }

        target.Adressnr = source.key.adressnr;
        target.FkAdresstyp = source.fk_adresstyp;
        target.FkLohnlauf = salaryCyleId;
        target.FkMitarbeiter = source.key.fk_mitarbeiter.key_mitarbeiter;
        target.FkPlzort = source.fk_plzort?.key_plzortnr;
        target.Fromdate = source.fromdate;
        target.Insertdate = source.insertdate;
        target.Insertmachine = source.insertmachine;
        target.Lohnblattadresse = source.lohnblattadresse;
        target.Qstadresse = source.qstadresse;
        target.Sortorder = source.sortorder;
        target.Strasse = source.strasse;
        target.HouseNr = source.HouseNr;
        target.Insertuser = source.insertuser;
        target.Telefon1 = source.telefon1;
        target.Telefon2 = source.telefon2;
        target.Zusatzbezeichnung = source.zusatzbezeichnung;
        target.Todate = source.todate;
    }

    /// <summary>
    /// Loads all live addresses of one employee by following the composite key to the employee's
    /// id; an unknown id gives an empty list.
    /// </summary>
    private List<sal_mitarbeiteradressen> AdressesByEmployee(Session session, int employeeId)
    {
        var stelleXp = new XPCollection<sal_mitarbeiteradressen>(session);
        stelleXp.Criteria = CriteriaOperator.Parse($"key.fk_mitarbeiter.key_mitarbeiter == {employeeId}");
        return stelleXp.ToList();
    }
}
