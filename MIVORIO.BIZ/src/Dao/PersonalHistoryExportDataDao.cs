/*
 * Builds one SQL query over the payroll history tables, runs it through XPO and turns each
 * returned row into a PersonHistoryDataExportModel. GetPersonalHistoryExportData asks GetQuery for
 * the SQL text, runs it, then reads every field by column name through GetColumIndex, so the
 * query's column aliases and the names read in the projection must match exactly. Each call opens
 * and disposes its own UnitOfWork, and the class keeps no fields, so calls share no state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Commons;
using Commons.Exceptions;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using Payroll.DataAccess.Extensions;
using MIVORIO.BIZ.Model;
using StructureMap;

namespace MIVORIO.BIZ.Dao {

    /// <summary>
    /// With no instance fields, one shared instance is enough, because each call builds everything
    /// it needs locally.
    /// </summary>
    [Singleton]
    public class PersonalHistoryExportDataDao {

        /// <summary>
        /// Returns rows in the query's sort order; a null from or to leaves that side of the date
        /// range open.
        /// </summary>
        public List<PersonHistoryDataExportModel> GetPersonalHistoryExportData(List<int> employeeIds, DateTime? from, DateTime? to) {
            if (employeeIds.Count == 0) {
                return new List<PersonHistoryDataExportModel>();
            }
            // Constructed without arguments, the UnitOfWork uses XPO's default data layer, and the
            // using block closes it before the list is returned.
            using (var ouw = new UnitOfWork()) {
                // ExecuteQueryWithMetadata returns two result sets: the first describes the
                // columns and the second holds the data rows.
                var result = ouw.ExecuteQueryWithMetadata(GetQuery(employeeIds, from, to));
                // The name-to-index dictionary is built once per call and reused for every row, so
                // a change in column order within the SQL does not break the projection.
                var columnNames = result.ResultSet[0].ColumnNames();
                // All is true on an empty sequence, so a query with no rows also ends here, as
                // does one whose rows all count as null or empty for IsNullOrEmpty.
                if (result.ResultSet[1].Rows.All(x => x.Values.IsNullOrEmpty())) {
                    return new List<PersonHistoryDataExportModel>();
                }
                // Each let unboxes a column by its alias; nullable casts are used for the amount
                // and the employment dates, which can be null through the left joins. The where
                // clause on sal_mitarbeiter_h and sal_mitarbeitersalaer_h drops rows where those
                // joins found nothing, so EmployeeId, EmploymentId and SortKey always hold values.
                return (from row in result.ResultSet[1].Rows
                        let employeeid = (int)row.Values[GetColumIndex(columnNames, "EmployeeId")]
                        let employmentid = (int)row.Values[GetColumIndex(columnNames, "EmploymentId")]
                        let sortkey = (int)row.Values[GetColumIndex(columnNames, "SortKey")]
                        let salaryfieldamount = (double?)row.Values[GetColumIndex(columnNames, "SalaryFieldAmount")]
                        let salaryfielddescde = (string)row.Values[GetColumIndex(columnNames, "SalaryFieldDescDE")]
                        let salaryfielddescfr = (string)row.Values[GetColumIndex(columnNames, "SalaryFieldDescFR")]
                        let salaryfielddescit = (string)row.Values[GetColumIndex(columnNames, "SalaryFieldDescIT")]
                        let salaryfielddescen = (string)row.Values[GetColumIndex(columnNames, "SalaryFieldDescEN")]
                        let salarycycleid = (int)row.Values[GetColumIndex(columnNames, "SalaryCycleId")]
                        let salarycycledate = (DateTime)row.Values[GetColumIndex(columnNames, "SalaryCycleDate")]
                        let employeenr = (string)row.Values[GetColumIndex(columnNames, "EmployeeNr")]
                        let socialinsurancenr = (string)row.Values[GetColumIndex(columnNames, "SocialInsuranceNr")]
                        let lastname = (string)row.Values[GetColumIndex(columnNames, "Lastname")]
                        let firstname = (string)row.Values[GetColumIndex(columnNames, "Firstname")]
                        let birthdate = (DateTime)row.Values[GetColumIndex(columnNames, "Birthdate")]
                        let workload = (double)row.Values[GetColumIndex(columnNames, "Workload")]
                        let employmentdescde = (string)row.Values[GetColumIndex(columnNames, "EmploymentDescDE")]
                        let employmentdescfr = (string)row.Values[GetColumIndex(columnNames, "EmploymentDescFR")]
                        let employmentdescit = (string)row.Values[GetColumIndex(columnNames, "EmploymentDescIT")]
                        let employmentdescen = (string)row.Values[GetColumIndex(columnNames, "EmploymentDescEN")]
                        let employmentstart = (DateTime?)row.Values[GetColumIndex(columnNames, "EmploymentStart")]
                        let employmentleave = (DateTime?)row.Values[GetColumIndex(columnNames, "EmploymentLeave")]
                        let departmentde = (string)row.Values[GetColumIndex(columnNames, "DepartmentDE")]
                        let departmentfr = (string)row.Values[GetColumIndex(columnNames, "DepartmentFR")]
                        let departmentit = (string)row.Values[GetColumIndex(columnNames, "DepartmentIT")]
                        let departmenten = (string)row.Values[GetColumIndex(columnNames, "DepartmentEN")]
                        let functionde = (string)row.Values[GetColumIndex(columnNames, "FunctionDE")]
                        let functionfr = (string)row.Values[GetColumIndex(columnNames, "FunctionFR")]
                        let functionit = (string)row.Values[GetColumIndex(columnNames, "FunctionIT")]
                        let functionen = (string)row.Values[GetColumIndex(columnNames, "FunctionEN")]
                        let managementfuntionde = (string)row.Values[GetColumIndex(columnNames, "ManagementFuntionDE")]
                        let managementfuntionfr = (string)row.Values[GetColumIndex(columnNames, "ManagementFuntionFR")]
                        let managementfuntionit = (string)row.Values[GetColumIndex(columnNames, "ManagementFuntionIT")]
                        let managementfuntionen = (string)row.Values[GetColumIndex(columnNames, "ManagementFuntionEN")]
                        select new PersonHistoryDataExportModel {
                            // The employment, department, function and management columns land in
                            // the properties named StellenBezeichnung, Abteilung, Funktion and
                            // Einstufung, one per language.
                            EmployeeId = employeeid,
                            EmploymentId = employmentid,
                            SortKey = sortkey,
                            SalaryFieldAmount = salaryfieldamount,
                            SalaryFieldDescDE = salaryfielddescde,
                            SalaryFieldDescFR = salaryfielddescfr,
                            SalaryFieldDescIT = salaryfielddescit,
                            SalaryFieldDescEN = salaryfielddescen,
                            SalaryCycleId = salarycycleid,
                            SalaryCycleDate = salarycycledate,
                            EmployeeNr = employeenr,
                            SocialInsuranceNr = socialinsurancenr,
                            Lastname = lastname,
                            Firstname = firstname,
                            Birthdate = birthdate,
                            Workload = workload,
                            StellenBezeichnungDE = employmentdescde,
                            StellenBezeichnungFR = employmentdescfr,
                            StellenBezeichnungIT = employmentdescit,
                            StellenBezeichnungEN = employmentdescen,
                            EmploymentStart = employmentstart,
                            EmploymentLeave = employmentleave,
                            AbteilungDE = departmentde,
                            AbteilungFR = departmentfr,
                            AbteilungIT = departmentit,
                            AbteilungEN = departmenten,
                            FunktionDE = functionde,
                            FunktionFR = functionfr,
                            FunktionIT = functionit,
                            FunktionEN = functionen,
                            EinstufungDE = managementfuntionde,
                            EinstufungFR = managementfuntionfr,
                            EinstufungIT = managementfuntionit,
                            EinstufungEN = managementfuntionen
                        })
                    .ToList();
            }
        }

        /// <summary>
        /// Resolves a column alias to its position in a row's Values array.
        /// </summary>
        private int GetColumIndex(Dictionary<string, int> columnNames, string name) {
            if (columnNames.TryGetValue(name, out var index)) {
                return index;
            }
            // A missing alias raises ManagedException naming the column, so a renamed alias in the
            // SQL fails loudly here rather than reading a wrong value.
            throw new ManagedException($"Column['{name}'] not found");
        }

        /// <summary>
        /// The employee ids and the date bounds are written straight into the SQL text; nothing is
        /// passed as a parameter.
        /// </summary>
        private string GetQuery(List<int> employeeIds, DateTime? from, DateTime? to) {
            // Starting from the pay runs, the joins attach for each run the employee's history
            // row, the matching position row for that run, its job, its salary rows for the same
            // run and the label tables. Descriptions are RTRIMmed so padded text values come back
            // without trailing blanks. The field label is found at SortKey minus 2400, so with the
            // fixed SortKey 5001 the label row read is key_feld 2601. The filter on SortKey 5001
            // leaves one salary figure per employee, position and pay run.
            var sql = @"select
                    sal_mitarbeiter_h.FK_mitarbeiter         as EmployeeId,
                    sal_xxmitarbeiterstelle_h.FK_MaStelle    as EmploymentId,
                    sal_mitarbeitersalaer_h.SortKey,
                    sal_mitarbeitersalaer_h.Wert             as SalaryFieldAmount,
                    RTRIM(sal_feldbez.bezeichnung0)          as SalaryFieldDescDE,
                    RTRIM(sal_feldbez.bezeichnung1)          as SalaryFieldDescFR,
                    RTRIM(sal_feldbez.bezeichnung2)          as SalaryFieldDescIT,
                    RTRIM(sal_feldbez.bezeichnung3)          as SalaryFieldDescEN,
                    sal_firmaLohnlaeufe.key_Lohnlauf         as SalaryCycleId,
                    sal_firmaLohnlaeufe.abrechnungsdatum     as SalaryCycleDate,
                    RTRIM(sal_mitarbeiter_h.PersNr)          as EmployeeNr,
                    sal_mitarbeiter_h.Militaereinteilung     as SocialInsuranceNr,
                    RTRIM(sal_mitarbeiter_h.[Name])          as Lastname,
                    RTRIM(sal_mitarbeiter_h.Vorname)    as Firstname,
                    sal_mitarbeiter_h.GebDatum               as Birthdate,
                    sal_xxmitarbeiterstelle_h.Stelle_Pensum as [Workload],
                    RTRIM(sal_Stellen.Bezeichnung0)          as EmploymentDescDE,
                    RTRIM(sal_Stellen.Bezeichnung1)          as EmploymentDescFR,
                    RTRIM(sal_Stellen.Bezeichnung2)          as EmploymentDescIT,
                    RTRIM(sal_Stellen.Bezeichnung3)          as EmploymentDescEN,
                    sal_xxmitarbeiterstelle_h.Stelle_Eintritt     as EmploymentStart,
                    sal_xxmitarbeiterstelle_h.Stelle_Austritt     as EmploymentLeave,
                    RTRIM(sal_abteilungen.Bezeichnung0)           as DepartmentDE,
                    RTRIM(sal_abteilungen.Bezeichnung1)           as DepartmentFR,
                    RTRIM(sal_abteilungen.Bezeichnung2)           as DepartmentIT,
                    RTRIM(sal_abteilungen.Bezeichnung3)           as DepartmentEN,
                    RTRIM(sal_funktionen.Bezeichnung0)            as FunctionDE,
                    RTRIM(sal_funktionen.Bezeichnung1)            as FunctionFR,
                    RTRIM(sal_funktionen.Bezeichnung2)            as FunctionIT,
                    RTRIM(sal_funktionen.Bezeichnung3)            as FunctionEN,
                    RTRIM(sal_fuehrungsfunktionen.Bezeichnung0)   as ManagementFuntionDE,
                    RTRIM(sal_fuehrungsfunktionen.Bezeichnung1)   as ManagementFuntionFR,
                    RTRIM(sal_fuehrungsfunktionen.Bezeichnung2)   as ManagementFuntionIT,
                    RTRIM(sal_fuehrungsfunktionen.Bezeichnung3)   as ManagementFuntionEN
                    from sal_firmaLohnlaeufe
                    left join sal_mitarbeiter_h  on
                    sal_firmaLohnlaeufe.key_Lohnlauf = sal_mitarbeiter_h.fk_lohnlauf
                    left join sal_xxmitarbeiterstelle_h  on
                    sal_xxmitarbeiterstelle_h.fk_mitarbeiter = sal_mitarbeiter_h.FK_mitarbeiter
                    AND
                    sal_xxmitarbeiterstelle_h.fk_lohnlauf = sal_firmalohnlaeufe.key_lohnlauf
                    LEFT join sal_Stellen  on
                    sal_Stellen.Key_Stelle = sal_xxmitarbeiterstelle_h.FK_Stelle
                    LEFT join sal_mitarbeitersalaer_h  on
                    sal_mitarbeitersalaer_h.FK_MaStelle = sal_xxmitarbeiterstelle_h.FK_MaStelle
                    AND
                    sal_mitarbeitersalaer_h.fk_lohnlauf = sal_firmalohnlaeufe.key_lohnlauf
                    LEFT join sal_feldbez  on
                    sal_feldbez.key_feld = sal_mitarbeitersalaer_h.SortKey - 2400
                    left join sal_abteilungen  on
                    sal_abteilungen.key_abteilung = sal_xxmitarbeiterstelle_h.FK_Abteilung
                    left join sal_funktionen  on
                    sal_funktionen.Key_Funktion = sal_xxmitarbeiterstelle_h.FK_Funktion
                    left join sal_fuehrungsfunktionen  on
                    sal_fuehrungsfunktionen.Key_FFunktion = sal_xxmitarbeiterstelle_h.FK_FFunktion
                    where
                    sal_mitarbeiter_h.FK_mitarbeiter IN (" + string.Join(",", employeeIds) + @")
                    and
                    sal_mitarbeitersalaer_h.SortKey = 5001";
            // The upper bound goes through JustBeforeMidnightTime before it is formatted, so the
            // comparison uses that adjusted time rather than the raw value.
            if (to != null) {
                // The "s" format writes the sortable yyyy-MM-ddTHH:mm:ss pattern independent of
                // culture, so the literal does not depend on the thread's regional settings; any
                // fractional seconds are dropped.
                sql += string.Format(" and sal_firmaLohnlaeufe.abrechnungsdatum <= '{0:s}'",
                    to.Value.JustBeforeMidnightTime());
            }
            // The lower bound is used as given, so any time of day it carries takes part in the
            // comparison.
            if (from != null) {
                // The >= bound makes a pay run dated exactly at from part of the result.
                sql += string.Format(" and sal_firmaLohnlaeufe.abrechnungsdatum >= '{0:s}'", from.Value);
            }
            // The order clause is appended after the optional filters, so that both conditions
            // stay inside the where clause. The projection and ToList keep this order: employee,
            // then position, then salary key, then pay-run date.
            sql += @" order by 
                    sal_mitarbeiter_h.FK_mitarbeiter, 
                    sal_xxmitarbeiterstelle_h.FK_MaStelle, 
                    sal_mitarbeitersalaer_h.SortKey, 
                    sal_firmaLohnlaeufe.abrechnungsdatum";
            // The returned text is complete SQL, ready for ExecuteQueryWithMetadata.
            return sql;
        }
    }
}
