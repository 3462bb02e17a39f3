/*
 * Builds the SQL text for a per-employee export and provides small helpers for reading its
 * results. GetQuery assembles one large SELECT that joins employee master data, one selected job
 * assignment and many lookup tables, with the payroll run number written into several join
 * conditions. When asked, it appends the shared assignment filter held in _activeStellenFilter.
 * GetColumIndex turns a result column name into its stored position and throws on a missing name.
 * Get picks one of four language variants of a label. No method writes instance or static state,
 * so each result depends only on the arguments.
 */
using System.Collections.Generic;
using System.Linq;
using Commons;
using Commons.Exceptions;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using NLog;
using StructureMap;

namespace MIVORIO.BIZ.Dao
{
    /// <summary>
    /// The only field is a static readonly string, and no method changes shared state, so one
    /// instance shared by all callers behaves the same as separate instances.
    /// </summary>
    [Singleton]
    public class PersonalExportDataDao
    {
        /// <summary>
        /// Resolves a result column by its alias. For example, with a map holding PersNr at 2,
        /// asking for PersNr returns 2. Whether persnr also matches depends on the comparer the
        /// caller used to build the dictionary. Throwing instead of returning a sentinel means a
        /// renamed alias in GetQuery fails at the lookup rather than silently reading the wrong
        /// column.
        /// </summary>
        private int GetColumIndex(Dictionary<string, int> columnNames, string name)
        {
            // A single TryGetValue does the lookup. On a miss the out variable holds 0, which is a
            // valid-looking position, so it must never be returned; the throw below prevents that.
            if (columnNames.TryGetValue(name, out var index))
            {
                // Returns whatever position the dictionary's builder stored; it is not checked
                // against the width of any row.
                return index;
            }
            // The message quotes the requested name, so the alias that failed to resolve is
            // visible in logs.
            throw new ManagedException($"Column['{name}'] not found");
        }

        /// <summary>
        /// Builds the query text without running it, over rows with FK_Firma = 1. The INNER JOIN to
        /// t2 comes after the ON of the assignment join, so a row survives only if its assignment's
        /// Stelle_Eintritt equals that employee's maximum. Employees with no assignment row drop
        /// out, and two assignments sharing the maximum date produce two rows. lohnlauf is written
        /// as digits into the ON clauses of four LEFT JOINs; for example, 12 gives
        /// sal_kstverteilung.fk_lohnlauf = 12. Because these conditions sit in ON rather than
        /// WHERE, a missing match for that run leaves nulls in the Kst and OrgCode columns instead
        /// of dropping the row.
        /// </summary>
        private string GetQuery(int lohnlauf, bool onlyActive)
        {
            // Each SalaerFeldN is a scalar subquery that reads Wert at SortKey 5000+N for the
            // chosen assignment; SalaerFeld7, for instance, reads SortKey 5007. It is null when no
            // such row exists, and SQL Server raises an error if more than one matches.
            // sal_lohncodes is joined twice: as qstlc filtered on fk_lohncode 5010 and matched to
            // fk_qst, and unaliased filtered on 7001 and matched to FK_Lohnstatus. This keeps
            // their labels in separate QstAbzug and Lohncode columns. Korrespondenzsprache maps
            // FK_Sprache 1 to 4 onto DE, FR, IT and EN, and any other value, including null, onto
            // an empty string.
            var query = "select template as IsTemplate,key_mitarbeiter,sal_mitarbeiter.PersNr,sal_mitarbeiter.Name,sal_mitarbeiter.Vorname,sal_mitarbeiter.GebDatum,sal_mitarbeiter.Kuerzel,sal_anreden.geschlecht,sal_mitarbeiteradressen.strasse as WohnortStrasse,sal_mitarbeiteradressen.houseNr as WohnortHausNr,WohnortAdresse.plz as WohnortPlz,WohnortAdresse.ort as WohnortOrt,sal_mitarbeiter.persinfo1 as TelIntern,sal_mitarbeiter.persinfo2 as EMailBetrieb,sal_mitarbeiter.persinfo4 as TelMobile,sal_mitarbeiter.persinfo5 as EMailPrivat,sal_mitarbeiter.FK_Zivilstand,sal_mitarbeiter.Militaereinteilung,sal_mitarbeiter.FK_FAK, sal_xxmitarbeiterstelle.Stelle_Aktiv,sal_xxmitarbeiterstelle.Stelle_Eintritt,sal_xxmitarbeiterstelle.Stelle_Austritt,sal_xxmitarbeiterstelle.Stelle_Pensum,sal_fuehrungsfunktionen.bezeichnung0 as EinstufungDE,sal_fuehrungsfunktionen.bezeichnung1 as EinstufungFR,sal_fuehrungsfunktionen.bezeichnung2 as EinstufungIT,sal_fuehrungsfunktionen.bezeichnung3 as EinstufungEN,sal_abteilungen.bezeichnung0 as AbteilungDE,sal_abteilungen.bezeichnung1 as AbteilungFR,sal_abteilungen.bezeichnung2 as AbteilungIT,sal_abteilungen.bezeichnung3 as AbteilungEN,sal_ortschaften.ort,sal_ortschaften.plz,sal_lohncodes.fk_lohncode,sal_mitarbeiter.FK_Ausweis as Ausweis,sal_lohncodes.lohncodenr as lohncodenr,sal_lohncodes.bezeichnung0 as LohncodeDE,sal_lohncodes.bezeichnung1 as LohncodeFR,sal_lohncodes.bezeichnung2 as LohncodeIT,sal_lohncodes.bezeichnung3 as LohncodeEN,sal_mitarbeiter.Ausweis_von as AusweisVon, sal_mitarbeiter.Ausweis_bis as AusweisBis, sal_xxmitarbeiterstelle.Key_MaStelle as FK_Stelle_Key, qstlc.bezeichnung0 as QstAbzugDE,qstlc.bezeichnung1 as QstAbzugFR,qstlc.bezeichnung2 as QstAbzugIT,qstlc.bezeichnung3 as QstAbzugEN,sal_funktionen.bezeichnung0 as FunktionDE,sal_funktionen.bezeichnung1 as FunktionFR,sal_funktionen.bezeichnung2 as FunktionIT,sal_funktionen.bezeichnung3 as FunktionEN,sal_kostenstellen.bezeichnung0 as KstDE,sal_kostenstellen.bezeichnung1 as KstFR,sal_kostenstellen.bezeichnung2 as KstIT,sal_kostenstellen.bezeichnung3 as KstEN, " +
                        "(SELECT Wert from sal_mitarbeitersalaer ms where ms.SortKey = 5001 and FK_MaStelle = sal_xxmitarbeiterstelle.Key_MaStelle)  AS SalaerFeld1, " +
                        "(SELECT Wert from sal_mitarbeitersalaer ms where ms.SortKey = 5002 and FK_MaStelle = sal_xxmitarbeiterstelle.Key_MaStelle)  AS SalaerFeld2, " +
                        "(SELECT Wert from sal_mitarbeitersalaer ms where ms.SortKey = 5003 and FK_MaStelle = sal_xxmitarbeiterstelle.Key_MaStelle)  AS SalaerFeld3, " +
                        "(SELECT Wert from sal_mitarbeitersalaer ms where ms.SortKey = 5004 and FK_MaStelle = sal_xxmitarbeiterstelle.Key_MaStelle)  AS SalaerFeld4, " +
                        "(SELECT Wert from sal_mitarbeitersalaer ms where ms.SortKey = 5005 and FK_MaStelle = sal_xxmitarbeiterstelle.Key_MaStelle)  AS SalaerFeld5, " +
                        "(SELECT Wert from sal_mitarbeitersalaer ms where ms.SortKey = 5006 and FK_MaStelle = sal_xxmitarbeiterstelle.Key_MaStelle)  AS SalaerFeld6, " +
                        "(SELECT Wert from sal_mitarbeitersalaer ms where ms.SortKey = 5007 and FK_MaStelle = sal_xxmitarbeiterstelle.Key_MaStelle)  AS SalaerFeld7, " +
                        "(SELECT Wert from sal_mitarbeitersalaer ms where ms.SortKey = 5008 and FK_MaStelle = sal_xxmitarbeiterstelle.Key_MaStelle)  AS SalaerFeld8, " +
                        "(SELECT Wert from sal_mitarbeitersalaer ms where ms.SortKey = 5009 and FK_MaStelle = sal_xxmitarbeiterstelle.Key_MaStelle)  AS SalaerFeld9, " +
                        "(SELECT Wert from sal_mitarbeitersalaer ms where ms.SortKey = 5010 and FK_MaStelle = sal_xxmitarbeiterstelle.Key_MaStelle)  AS SalaerFeld10, " +
                        "(SELECT Wert from sal_mitarbeitersalaer ms where ms.SortKey = 5011 and FK_MaStelle = sal_xxmitarbeiterstelle.Key_MaStelle)  AS SalaerFeld11, " +
                        "(SELECT Wert from sal_mitarbeitersalaer ms where ms.SortKey = 5012 and FK_MaStelle = sal_xxmitarbeiterstelle.Key_MaStelle)  AS SalaerFeld12, " +
                        "(SELECT Wert from sal_mitarbeitersalaer ms where ms.SortKey = 5013 and FK_MaStelle = sal_xxmitarbeiterstelle.Key_MaStelle)  AS SalaerFeld13, " +
                        "(SELECT Wert from sal_mitarbeitersalaer ms where ms.SortKey = 5014 and FK_MaStelle = sal_xxmitarbeiterstelle.Key_MaStelle)  AS SalaerFeld14, " +
                        "(SELECT Wert from sal_mitarbeitersalaer ms where ms.SortKey = 5015 and FK_MaStelle = sal_xxmitarbeiterstelle.Key_MaStelle)  AS SalaerFeld15, " +
                        "(SELECT Wert from sal_mitarbeitersalaer ms where ms.SortKey = 5016 and FK_MaStelle = sal_xxmitarbeiterstelle.Key_MaStelle)  AS SalaerFeld16, " +
                        "(SELECT Wert from sal_mitarbeitersalaer ms where ms.SortKey = 5017 and FK_MaStelle = sal_xxmitarbeiterstelle.Key_MaStelle)  AS SalaerFeld17, " +
                        "(SELECT Wert from sal_mitarbeitersalaer ms where ms.SortKey = 5018 and FK_MaStelle = sal_xxmitarbeiterstelle.Key_MaStelle)  AS SalaerFeld18, " +
                        "(SELECT Wert from sal_mitarbeitersalaer ms where ms.SortKey = 5019 and FK_MaStelle = sal_xxmitarbeiterstelle.Key_MaStelle)  AS SalaerFeld19, " +
                        "(SELECT Wert from sal_mitarbeitersalaer ms where ms.SortKey = 5020 and FK_MaStelle = sal_xxmitarbeiterstelle.Key_MaStelle)  AS SalaerFeld20, " +
                        "(SELECT Wert from sal_mitarbeitersalaer ms where ms.SortKey = 5021 and FK_MaStelle = sal_xxmitarbeiterstelle.Key_MaStelle)  AS SalaerFeld21, " +
                        "(SELECT Wert from sal_mitarbeitersalaer ms where ms.SortKey = 5022 and FK_MaStelle = sal_xxmitarbeiterstelle.Key_MaStelle)  AS SalaerFeld22, " +
                        "(SELECT Wert from sal_mitarbeitersalaer ms where ms.SortKey = 5023 and FK_MaStelle = sal_xxmitarbeiterstelle.Key_MaStelle)  AS SalaerFeld23, " +
                        "(SELECT Wert from sal_mitarbeitersalaer ms where ms.SortKey = 5024 and FK_MaStelle = sal_xxmitarbeiterstelle.Key_MaStelle)  AS SalaerFeld24, " +
                        "(SELECT Wert from sal_mitarbeitersalaer ms where ms.SortKey = 5025 and FK_MaStelle = sal_xxmitarbeiterstelle.Key_MaStelle)  AS SalaerFeld25, " +
                        "(SELECT Wert from sal_mitarbeitersalaer ms where ms.SortKey = 5026 and FK_MaStelle = sal_xxmitarbeiterstelle.Key_MaStelle)  AS SalaerFeld26, " +
                        "(SELECT Wert from sal_mitarbeitersalaer ms where ms.SortKey = 5027 and FK_MaStelle = sal_xxmitarbeiterstelle.Key_MaStelle)  AS SalaerFeld27, " +
                        "(SELECT Wert from sal_mitarbeitersalaer ms where ms.SortKey = 5028 and FK_MaStelle = sal_xxmitarbeiterstelle.Key_MaStelle)  AS SalaerFeld28, " +
                        "(SELECT Wert from sal_mitarbeitersalaer ms where ms.SortKey = 5029 and FK_MaStelle = sal_xxmitarbeiterstelle.Key_MaStelle)  AS SalaerFeld29, " +
                        "(SELECT Wert from sal_mitarbeitersalaer ms where ms.SortKey = 5030 and FK_MaStelle = sal_xxmitarbeiterstelle.Key_MaStelle)  AS SalaerFeld30, " +
                        "(SELECT Wert from sal_mitarbeitersalaer ms where ms.SortKey = 5031 and FK_MaStelle = sal_xxmitarbeiterstelle.Key_MaStelle)  AS SalaerFeld31, " +
                        "(SELECT Wert from sal_mitarbeitersalaer ms where ms.SortKey = 5032 and FK_MaStelle = sal_xxmitarbeiterstelle.Key_MaStelle)  AS SalaerFeld32, " +
                        "(SELECT Wert from sal_mitarbeitersalaer ms where ms.SortKey = 5033 and FK_MaStelle = sal_xxmitarbeiterstelle.Key_MaStelle)  AS SalaerFeld33, " +
                        "(SELECT Wert from sal_mitarbeitersalaer ms where ms.SortKey = 5034 and FK_MaStelle = sal_xxmitarbeiterstelle.Key_MaStelle)  AS SalaerFeld34, " +
                        "(SELECT Wert from sal_mitarbeitersalaer ms where ms.SortKey = 5035 and FK_MaStelle = sal_xxmitarbeiterstelle.Key_MaStelle)  AS SalaerFeld35, " +
                        "(SELECT Wert from sal_mitarbeitersalaer ms where ms.SortKey = 5036 and FK_MaStelle = sal_xxmitarbeiterstelle.Key_MaStelle)  AS SalaerFeld36, " +
                        "(SELECT Wert from sal_mitarbeitersalaer ms where ms.SortKey = 5037 and FK_MaStelle = sal_xxmitarbeiterstelle.Key_MaStelle)  AS SalaerFeld37, " +
                        "(SELECT Wert from sal_mitarbeitersalaer ms where ms.SortKey = 5038 and FK_MaStelle = sal_xxmitarbeiterstelle.Key_MaStelle)  AS SalaerFeld38, " +
                        "(SELECT Wert from sal_mitarbeitersalaer ms where ms.SortKey = 5039 and FK_MaStelle = sal_xxmitarbeiterstelle.Key_MaStelle)  AS SalaerFeld39, " +
                        "(SELECT Wert from sal_mitarbeitersalaer ms where ms.SortKey = 5040 and FK_MaStelle = sal_xxmitarbeiterstelle.Key_MaStelle)  AS SalaerFeld40, " +
                        "(SELECT Wert from sal_mitarbeitersalaer ms where ms.SortKey = 5041 and FK_MaStelle = sal_xxmitarbeiterstelle.Key_MaStelle)  AS SalaerFeld41, " +
                        "(SELECT Wert from sal_mitarbeitersalaer ms where ms.SortKey = 5042 and FK_MaStelle = sal_xxmitarbeiterstelle.Key_MaStelle)  AS SalaerFeld42, " +
                        "(SELECT Wert from sal_mitarbeitersalaer ms where ms.SortKey = 5043 and FK_MaStelle = sal_xxmitarbeiterstelle.Key_MaStelle)  AS SalaerFeld43, " +
                        "(SELECT Wert from sal_mitarbeitersalaer ms where ms.SortKey = 5044 and FK_MaStelle = sal_xxmitarbeiterstelle.Key_MaStelle)  AS SalaerFeld44, " +
                        "(SELECT Wert from sal_mitarbeitersalaer ms where ms.SortKey = 5045 and FK_MaStelle = sal_xxmitarbeiterstelle.Key_MaStelle)  AS SalaerFeld45, " +
                        "(SELECT Wert from sal_mitarbeitersalaer ms where ms.SortKey = 5046 and FK_MaStelle = sal_xxmitarbeiterstelle.Key_MaStelle)  AS SalaerFeld46, " +
                        "(SELECT Wert from sal_mitarbeitersalaer ms where ms.SortKey = 5047 and FK_MaStelle = sal_xxmitarbeiterstelle.Key_MaStelle)  AS SalaerFeld47, " +
                        "(SELECT Wert from sal_mitarbeitersalaer ms where ms.SortKey = 5048 and FK_MaStelle = sal_xxmitarbeiterstelle.Key_MaStelle)  AS SalaerFeld48, " +
                        "(SELECT Wert from sal_mitarbeitersalaer ms where ms.SortKey = 5049 and FK_MaStelle = sal_xxmitarbeiterstelle.Key_MaStelle)  AS SalaerFeld49, " +
                        "(SELECT Wert from sal_mitarbeitersalaer ms where ms.SortKey = 5050 and FK_MaStelle = sal_xxmitarbeiterstelle.Key_MaStelle)  AS SalaerFeld50, " +
                        "(SELECT Wert from sal_mitarbeitersalaer ms where ms.SortKey = 5051 and FK_MaStelle = sal_xxmitarbeiterstelle.Key_MaStelle)  AS SalaerFeld51, " +
                        "(SELECT Wert from sal_mitarbeitersalaer ms where ms.SortKey = 5052 and FK_MaStelle = sal_xxmitarbeiterstelle.Key_MaStelle)  AS SalaerFeld52, " +
                        "(SELECT Wert from sal_mitarbeitersalaer ms where ms.SortKey = 5053 and FK_MaStelle = sal_xxmitarbeiterstelle.Key_MaStelle)  AS SalaerFeld53, " +
                        "(SELECT Wert from sal_mitarbeitersalaer ms where ms.SortKey = 5054 and FK_MaStelle = sal_xxmitarbeiterstelle.Key_MaStelle)  AS SalaerFeld54, " +
                        "sal_nationalitaeten.isocode as CountryIso, sal_nationalitaeten.bezeichnung0 as Country0, sal_nationalitaeten.bezeichnung1 as Country1, sal_nationalitaeten.bezeichnung2 as Country2, sal_nationalitaeten.bezeichnung3 as Country3, " +
                        "sal_mitarbeiter.TechEintritt, " +
                        "CASE " +
                        "   WHEN sal_mitarbeiter.FK_Sprache = 1 THEN 'DE' " +
                        "   WHEN sal_mitarbeiter.FK_Sprache = 2 THEN 'FR' " +
                        "   WHEN sal_mitarbeiter.FK_Sprache = 3 THEN 'IT' " +
                        "   WHEN sal_mitarbeiter.FK_Sprache = 4 THEN 'EN' " +
                        "   ELSE '' END AS Korrespondenzsprache, " +
                        "sal_stellestat.Bezeichnung0 AS StelleStatBezDE, " +
                        "sal_stellestat.Bezeichnung1 AS StelleStatBezFR, " +
                        "sal_stellestat.Bezeichnung2 AS StelleStatBezIT, " +
                        "sal_stellestat.Bezeichnung3 AS StelleStatBezEN, " +
                        "sal_stellestat.Ausbildung, " +
                        "sal_stellestat.BeruflicheStellung, " +
                        "sal_stellestat.Vertragsart, " +
                        "sal_stellestat.Lohnvereinbarung, " +
                        "sal_stellestat.Lohnart, " +
                        "sal_Stellen.bezeichnung0 AS StellenBezeichnungDE, " +
                        "sal_Stellen.bezeichnung1 AS StellenBezeichnungFR, " +
                        "sal_Stellen.bezeichnung2 AS StellenBezeichnungIT, " +
                        "sal_Stellen.bezeichnung3 AS StellenBezeichnungEN, " +
                        "sal_organisationscodes.bezeichnung0 AS OrgCodeDE, " +
                        "sal_organisationscodes.bezeichnung1 AS OrgCodeFR, " +
                        "sal_organisationscodes.bezeichnung2 AS OrgCodeIT, " +
                        "sal_organisationscodes.bezeichnung3 AS OrgCodeEN " +

                        "FROM sal_mitarbeiter " +
                        "INNER JOIN sal_anreden " +
                        "   ON sal_anreden.key_anrede = sal_mitarbeiter.FK_Anrede " +
                        $"LEFT JOIN sal_lohncodes qstlc " +
                        $"  ON qstlc.lohncodenr = sal_mitarbeiter.fk_qst " +
                        "  AND  qstlc.fk_lohncode = 5010 " +
                        "LEFT JOIN sal_xxmitarbeiterstelle " +
                        "   ON sal_mitarbeiter.key_mitarbeiter = sal_xxmitarbeiterstelle.fk_mitarbeiter " +
                        "   INNER JOIN ( " +
                        "       SELECT MAX(Stelle_Eintritt) as Stelle_Eintritt, " +
                        "       fk_mitarbeiter FROM sal_xxmitarbeiterstelle t2 " +
                        "       GROUP BY fk_mitarbeiter) t2 " +
                        "   ON sal_xxmitarbeiterstelle.Stelle_Eintritt = t2.Stelle_Eintritt " +
                        "   AND sal_xxmitarbeiterstelle.fk_mitarbeiter = t2.fk_mitarbeiter " +
                        "LEFT JOIN sal_funktionen " +
                        "   ON sal_funktionen.Key_Funktion = sal_xxmitarbeiterstelle.FK_Funktion " +
                        "LEFT JOIN sal_kstverteilung " +
                        "   ON sal_kstverteilung.fk_stelle = sal_xxmitarbeiterstelle.Key_MaStelle " +
                        "   AND sal_kstverteilung.stammkst = 1  " +
                        $"  AND sal_kstverteilung.fk_lohnlauf = {lohnlauf}  " +
                        "LEFT JOIN sal_kostenstellen " +
                        "   ON sal_kostenstellen.key_kst = sal_kstverteilung.fk_kst " +
                        $"  AND sal_kostenstellen.fk_lohnlauf = {lohnlauf}  " +
                        "LEFT JOIN sal_abteilungen " +
                        "   ON sal_abteilungen.key_abteilung = sal_xxmitarbeiterstelle.FK_Abteilung " +
                        "LEFT JOIN sal_burstelle " +
                        "   ON sal_burstelle.fk_Stelle_Key = sal_xxmitarbeiterstelle.Key_MaStelle " +
                        "LEFT JOIN sal_bur " +
                        "   ON sal_bur.BUR_ID = sal_burstelle.fk_bur " +
                        "LEFT JOIN sal_ortschaften " +
                        "   ON sal_ortschaften.key_plzortnr = sal_bur.PLZOrt_ID " +
                        "LEFT JOIN sal_lohncodes " +
                        $"   ON sal_xxmitarbeiterstelle.FK_Lohnstatus = sal_lohncodes.lohncodenr " +
                        "\tAND sal_lohncodes.fk_lohncode = 7001 " +
                        "LEFT JOIN sal_mitarbeiteradressen " +
                        "   ON sal_mitarbeiteradressen.fk_mitarbeiter = sal_mitarbeiter.key_mitarbeiter " +
                        "   AND sal_mitarbeiteradressen.fk_adresstyp = 1 " +
                        "   AND sal_mitarbeiteradressen.lohnblattadresse = 1 " +
                        "LEFT JOIN sal_ortschaften as WohnortAdresse " +
                        "   ON WohnortAdresse.key_plzortnr = sal_mitarbeiteradressen.fk_plzort " +
                        "LEFT JOIN sal_fuehrungsfunktionen " +
                        "   ON sal_fuehrungsfunktionen.Key_FFunktion = sal_xxmitarbeiterstelle.FK_FFunktion " +
                        "LEFT JOIN sal_nationalitaeten " +
                        "   ON sal_nationalitaeten.key_nationalitaet = sal_mitarbeiter.FK_Nationalitaet " +
                        "LEFT JOIN sal_stellestat ON sal_stellestat.fk_Stelle_Key = sal_xxmitarbeiterstelle.Key_MaStelle " +
                        "LEFT JOIN sal_Stellen ON sal_Stellen.Key_Stelle = sal_xxmitarbeiterstelle.FK_Stelle " +
                        "LEFT JOIN sal_mitarbeiterorgcodes ON sal_mitarbeiterorgcodes.fk_mastelle = sal_xxmitarbeiterstelle.Key_MaStelle " +
                        $" AND sal_mitarbeiterorgcodes.fk_lohnlauf = {lohnlauf} " +
                        "LEFT JOIN sal_organisationscodes ON sal_organisationscodes.key_orgcode = sal_mitarbeiterorgcodes.fk_orgcode " +
                        $" AND sal_organisationscodes.fk_lohnlauf = {lohnlauf} " +
                        "WHERE sal_mitarbeiter.FK_Firma =  1" +
                        " AND ( sal_burstelle.BURStell_ID is null OR " +
                        "       sal_burstelle.BURStell_ID =  ( " +
                        "\tselect top 1 BURStell_ID from sal_burstelle " +
                        "\tWHERE fk_Stelle_Key = sal_xxmitarbeiterstelle.Key_MaStelle " +
                        "\tORDER BY sal_burstelle.Von DESC  ))";

            // The base WHERE keeps, per assignment, either no BUR link or only the link whose
            // BURStell_ID is the top 1 by Von descending. That leaves at most one BUR location,
            // and so one ort and plz, per assignment, barring ties on Von. The text ends at that
            // condition's closing parenthesis, which is why the appended part starts with a space.
            if (onlyActive)
            {
                // The filter names sal_xxmitarbeiterstelle and sal_mitarbeiter directly, so it
                // only works while this query keeps those tables unaliased. Appending it after the
                // whole WHERE ANDs it with both the FK_Firma and the BUR conditions.
                query += " AND " + _activeStellenFilter;
            }

            // The returned text carries no parameters, so the same lohnlauf and onlyActive produce
            // identical text. Callers read columns by these aliases. WohnortPlz and WohnortOrt
            // come from the second sal_ortschaften join through the address, while plain ort and
            // plz come from the BUR location. The address join matches on both fk_adresstyp and
            // lohnblattadresse, and more than one matching address would repeat the employee's
            // row. Renaming any alias here makes a GetColumIndex lookup under the old name throw.
            return query;

        }



        /// <summary>
        /// Keeps an assignment when stelle_aktiv is 1 and it overlaps the month of abrechnungsdatum
        /// of the firm's run flagged aktiv = 1. Entry must fall in an earlier year, or in the same
        /// year with a month no later than that date's month. Exit must be null, lifted by
        /// austrittaufheben = 1, in a later year, or in the same year with a month not earlier.
        /// Example with a run month of 3 in year Y: entry in month 4 of Y fails, exit in month 3 of
        /// Y passes. With no active run, the entry comparisons are unknown, so nothing passes; with
        /// several active runs, the subquery errors.
        /// </summary>
        internal static readonly string _activeStellenFilter =
            @"(year(sal_xxmitarbeiterstelle.stelle_eintritt) < year(
                                                        (
                                                        SELECT    sal_firmalohnlaeufe.abrechnungsdatum
                                                       FROM      sal_firmalohnlaeufe 
                                                        LEFT JOIN sal_firmalohnlaufjahr 
                                                        ON        sal_firmalohnlaeufe.fk_jahr = sal_firmalohnlaufjahr.key_jahr 
                                                       WHERE     sal_firmalohnlaeufe.aktiv = 1 
                                                        AND       sal_firmalohnlaufjahr.fk_firma = sal_mitarbeiter.fk_firma))
OR (   month(sal_xxmitarbeiterstelle.stelle_eintritt) <= month(
                                                            (
                                                            SELECT    sal_firmalohnlaeufe.abrechnungsdatum
                                                           FROM      sal_firmalohnlaeufe 
                                                            LEFT JOIN sal_firmalohnlaufjahr 
                                                            ON        sal_firmalohnlaeufe.fk_jahr = sal_firmalohnlaufjahr.key_jahr 
                                                           WHERE     sal_firmalohnlaeufe.aktiv = 1 
                                                           AND       sal_firmalohnlaufjahr.fk_firma = sal_mitarbeiter.fk_firma)) 
 AND   year(sal_xxmitarbeiterstelle.stelle_eintritt) = year(
                                                         (
                                                         SELECT    sal_firmalohnlaeufe.abrechnungsdatum
                                                        FROM      sal_firmalohnlaeufe 
                                                         LEFT JOIN sal_firmalohnlaufjahr 
                                                         ON        sal_firmalohnlaeufe.fk_jahr = sal_firmalohnlaufjahr.key_jahr 
                                                        WHERE     sal_firmalohnlaeufe.aktiv = 1 
                                                        AND       sal_firmalohnlaufjahr.fk_firma = sal_mitarbeiter.fk_firma)))
) 
AND (   (
    sal_xxmitarbeiterstelle.stelle_austritt IS NULL
    OR
    sal_xxmitarbeiterstelle.austrittaufheben = 1
  ) 
  OR
  year(sal_xxmitarbeiterstelle.stelle_austritt) > year(
                                                        (
                                                        SELECT    sal_firmalohnlaeufe.abrechnungsdatum
                                                       FROM      sal_firmalohnlaeufe 
                                                        LEFT JOIN sal_firmalohnlaufjahr 
                                                        ON        sal_firmalohnlaeufe.fk_jahr = sal_firmalohnlaufjahr.key_jahr 
                                                       WHERE     sal_firmalohnlaeufe.aktiv = 1 
                                                        AND       sal_firmalohnlaufjahr.fk_firma = sal_mitarbeiter.fk_firma)) 
  OR 
  (
    month(sal_xxmitarbeiterstelle.stelle_austritt) >= month(
                                                             (
                                                             SELECT    sal_firmalohnlaeufe.abrechnungsdatum
                                                            FROM      sal_firmalohnlaeufe 
                                                             LEFT JOIN sal_firmalohnlaufjahr 
                                                             ON        sal_firmalohnlaeufe.fk_jahr = sal_firmalohnlaufjahr.key_jahr 
                                                            WHERE     sal_firmalohnlaeufe.aktiv = 1 
                                                            AND       sal_firmalohnlaufjahr.fk_firma = sal_mitarbeiter.fk_firma))
   AND  
    year(sal_xxmitarbeiterstelle.stelle_austritt) = year(
                                                          (
                                                          SELECT    sal_firmalohnlaeufe.abrechnungsdatum
                                                         FROM      sal_firmalohnlaeufe 
                                                          LEFT JOIN sal_firmalohnlaufjahr 
                                                          ON        sal_firmalohnlaeufe.fk_jahr = sal_firmalohnlaufjahr.key_jahr 
                                                         WHERE     sal_firmalohnlaeufe.aktiv = 1 
                                                         AND       sal_firmalohnlaufjahr.fk_firma = sal_mitarbeiter.fk_firma))
 )
) 
AND (  
sal_xxmitarbeiterstelle.stelle_aktiv = 1
)
";

        /// <summary>
        /// Chooses and trims one of four label variants, in the same DE, FR, IT, EN order as the
        /// query's alias suffixes. There is no per-value fallback: Get(Language.FR, "a", null, "c",
        /// "d") returns null rather than "a". A null argument short-circuits at ?. so SecureTrim is
        /// never called on it.
        /// </summary>
        private string Get(Language language, string de, string fr, string it, string en)
        {
            // Any Language value outside the four named arms, such as an undefined integer cast to
            // the enum, takes the discard arm and receives the de text.
            return language switch
            {
                Language.DE => de?.SecureTrim(),
                Language.FR => fr?.SecureTrim(),
                Language.IT => it?.SecureTrim(),
                Language.EN => en?.SecureTrim(),
                _ => de?.SecureTrim(),
            };
        }
    }
}
