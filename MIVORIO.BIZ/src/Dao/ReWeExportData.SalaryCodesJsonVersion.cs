/*
 * Returns, as a JSON string, every salary posting that belongs to one ReWe, joined with its ledger
 * record, employee salary code and salary code. The work is one raw SQL query run through the XPO
 * session with the ReWe key bound as a parameter. The first result row yields a name-to-index map,
 * and each row is then read by alias into a flat named tuple. The list of tuples is serialized
 * with Json.NET. Nothing is kept in fields between calls; the query, map and result are all local.
 */
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using Newtonsoft.Json;
using Payroll.DataAccess;
using Payroll.DataAccess.Reports;
using Payroll.Model;
using Payroll.Model.Enums;
using Payroll.Model.Exceptions;
using Payroll.Model.Util;
using PayrollAdminBIZ.Dao;
using PayrollAdminBIZ.Utils;
using MIVORIO.BIZ.Documents;
using MIVORIO.BIZ.Dtos;
using MIVORIO.BIZ.Dtos.Dto.Report;
using MIVORIO.BIZ.Dtos.DtoTopal;
using MIVORIO.BIZ.Reports;
using MIVORIO.BIZ.Util;
using StructureMap;
using System;
using System.Collections.Generic;
using System.Linq;
using TOPAL.REST.Models;

namespace MIVORIO.BIZ.Dao;

[Singleton]
public partial class ReWeExportData
{

    /// <summary>
    /// Each output row is one LLRecord2SalaryRecord row, because the query starts FROM that table.
    /// Every join matches on the joined table's key column, so when those keys are unique a link
    /// row never multiplies into several rows. The session passed in runs the query, and its
    /// connection determines which database is read. The result is "[]" when nothing matches,
    /// otherwise a JSON array with one object per posting.
    /// </summary>
    public string GetAllSalaryCodesInfoOfOneReWe(Session session, Guid reWeOid)
    {
        // The WHERE on ReWe.ReWeKey drops every row whose LLRecord is missing or has no ReWe. In
        // practice the first three LEFT JOINs therefore act like inner joins. ESC and SalCode stay
        // optional at the SQL level, and the projection below accepts NULL for
        // SalCodeKey. The commented-out columns are not selected, so they must not be looked up in
        // columnNames.
        string strQry = @"
SELECT 
      LL.Short_IT AS LLShortIT,
      LL.Short_EN AS LLShortEN,
      LL.BezeichungDE AS LLBezeichnungDE,
      LL.BezeichungFR AS LLBezeichnungFR,
      LL.BezeichungEN AS LLBezeichnungEN,
      LL.BezeichungIT AS LLBezeichnungIT,
      LL.Date_ AS LLDate,
      LL.AccountingDate_ AS LLAccountingDate,
      SalCode.SalCodeKey,
      SalCode.No AS SalCodeNo,
      SalCode.CaptionDE AS SalCodeCaptionDE,
      SalCode.CaptionFR AS SalCodeCaptionFR,
      SalCode.CaptionEN AS SalCodeCaptionEN,
      SalCode.CaptionIT AS SalCodeCaptionIT,
      --SalCode.DefaultWage AS SalCodeDefaultWage,
      SalCode.ExtRefId AS SalCodeExtRefId,
      SalCode.AccountNo AS SalCodeAccountNo,
      --SalCode.BonusOrFix AS SalCodeBonusOrFix,
      SalCode.TaxSalaryPart AS SalCodeTaxSalaryPart,
      SalCode.PensionablePart AS SalCodePensionablePart,
      SalCode.UnemploymentInsurancePart AS SalCodeUnemploymentInsurancePart,
      --SalCode.UnemploymentGauranteedPart AS SalCodeUnemploymentGauranteedPart,
      SalCode.NonOccupationalAccInsPart AS SalCodeNonOccupationalAccInsPart,
      SalCode.OccupationalAccInsPart AS SalCodeOccupationalAccInsPart,
      SalCode.AHVBasePart AS SalCodeAHVBasePart,
      SalCode.MutterschaftBasePart AS SalCodeMutterschaftBasePart,
      SalCode.QstBasePart AS SalCodeQstBasePart,
      --SalCode.AccrualDays AS SalCodeAccrualDays,
      --SalCode.AccountId AS SalCodeAccountId,
      --SalCode.AccountIdByCanton AS SalCodeAccountIdByCanton,
      --SalCode.AccountIdItZh AS SalCodeAccountIdItZh,
      SalCode.AccountNameDe AS SalCodeAccountNameDe,
      SalCode.AccountNameFr AS SalCodeAccountNameFr,
      SalCode.AccountNameIt AS SalCodeAccountNameIt,
      SalCode.SupplementSalary AS SalCodeSupplementSalary,
      --SalCode.SupplementalSalary AS SalCodeSupplementalSalary,
      --SalCode.SupplementSalaryAmount AS SalCodeSupplementSalaryAmount,
      --SalCode.SupplementSalaryBase AS SalCodeSupplementSalaryAmount
      
      LL2RS.LLRecord2SalaryRecordKey AS LLRecord2SalaryRecordKey,
      LL2RS.UnitAmount AS LlRecord2SalaryRecordUnitAmount,
      LL2RS.EffectiveHours AS LlRecord2SalaryRecordEffectiveHours,
      LL2RS.BaseRate AS LlRecord2SalaryRecordBaseRate,
      --LL2RS.NetPayment AS LlRecord2SalaryRecordNetPayment,
      --LL2RS.NetPayment / LL2RS.UnitAmount AS LlRecord2SalaryRecordNormalizedPayment
      LL2RS.GrossSalary AS LlRecord2SalaryRecordGrossSalary,
      LL2RS.GrossSalaryRaw AS LlRecord2SalaryRecordGrossSalaryRaw,
      LL2RS.Index_ AS LlRecord2SalaryRecordIndex,
      
      ESC.EmplSalaryCodeKey AS EmplSalaryCodeKey,
      ESC.CreationTime AS EmplSalaryCodeCreationTime,
      ESC.CreationUser AS EmplSalaryCodeCreationUser,
      ESC.LastUpdateTime AS EmplSalaryCodeLastUpdateTime,
      ESC.LastUpdateUser AS EmplSalaryCodeLastUpdateUser,
      ESC.Active AS EmplSalaryCodeActive,
      ESC.From_ AS EmplSalaryCodeFrom,
      ESC.Until AS EmplSalaryCodeUntil,
      ESC.No AS EmplSalaryCodeNo,
      ESC.Group_ AS EmplSalaryCodeGroup,
      ESC.Comment AS EmplSalaryCodeComment,
      ESC.CostCenter AS EmplSalaryCodeCostCenter,
      ESC.LastPaid AS EmplSalaryCodeLastPaid,
      ESC.MonthlyAmount AS EmplSalaryCodeMonthlyAmount,
      ESC.Generated AS EmplSalaryCodeGenerated,
      ESC.ExportStatus AS EmplSalaryCodeExportStatus,
      ESC.ExtRefId AS EmplSalaryCodeExtRefId,
      ESC.WageRate AS EmplSalaryCodeWageRate
FROM LLRecord2SalaryRecord LL2RS
    LEFT JOIN LLRecord LL ON LL2RS.LLRecord2SalaryRecordLLRecord = LL.LLRecordKey
    LEFT JOIN SalaryRecord SaR ON LL2RS.LLRecord2SalaryRecordSalaryRecord = SaR.SalaryRecordKey
    LEFT JOIN ReWe ON LL.LLRecordReWe = ReWe.ReWeKey
    LEFT JOIN EmplSalaryCode ESC ON ESC.EmplSalaryCodeKey = SaR.SalaryRecordEmplSalaryCode
    LEFT JOIN SalCode ON ESC.EmplSalaryCodeSalCode = SalCode.SalCodeKey
WHERE ReWe.ReWeKey = :reWeKey";

        // reWeOid is sent as the value of the named operand "reWeKey", which fills the :reWeKey
        // placeholder in the WHERE clause. The key string here and the placeholder name must stay
        // identical. The query text itself does not change between calls.
        List<SelectStatementResultRow> rows = session.GetDataForSQL(strQry, new OperandValue(reWeOid, key: "reWeKey"));

        // The column map is built from the first row only. Every row of one result set shares the
        // same layout, so one map serves them all. If the ReWe has no postings, the result is
        // empty and the method returns an empty JSON array.
        if (rows.Count == 0)
            return "[]";
        // The strings used later as keys in this dictionary are the SQL aliases, not the tuple
        // labels. For example, the lookup uses "LLRecord2SalaryRecordKey" with capital LL, while
        // the tuple label is LlRecord2SalaryRecordKey. A column added to the SELECT must also be
        // read below under the same alias. Any alias looked up but not selected makes the
        // dictionary indexer throw KeyNotFoundException for the whole call.
        Dictionary<string, int> columnNames = StatementResultRowUtil.ExtractColumnNames(rows.First(), "ReWe");
        // Each value is unboxed with a direct cast, so the declared tuple type must match the
        // provider's column type exactly. For example, a REAL read back as float would fail a
        // (double?) cast. LlRecord2SalaryRecordKey and LlRecord2SalaryRecordIndex are
        // cast to non-nullable types, so a NULL in either of them throws. A posting with no employee
        // salary code, or no salary code, gives NULL for SalCodeKey.
        var result = rows.Select(row =>
        {
            // Values is read once per row into a local, so the many lookups below all index the
            // same array. Because lookups go by name through columnNames rather than by position,
            // reordering columns in the SELECT does not break the mapping.
            var values = row.Values;
            // The tuple keeps the four groups of the SELECT in order: ledger record, salary code,
            // posting link and employee salary code. Tuple element names exist only at compile
            // time. Json.NET therefore writes the ValueTuple fields Item1 to Item7 and a nested
            // Rest, which repeats the same pattern every seven elements, instead of these labels.
            // Inserting, removing or moving an element thus shifts the position of every later
            // value in the JSON that consumers read. A new column should be added at the end
            // unless every consumer is updated with it.
            return (
                LLShortIT: (string)values[columnNames["LLShortIT"]],
                LLShortEN: (string)values[columnNames["LLShortEN"]],
                LLBezeichnungDE: (string)values[columnNames["LLBezeichnungDE"]],
                LLBezeichnungFR: (string)values[columnNames["LLBezeichnungFR"]],
                LLBezeichnungIT: (string)values[columnNames["LLBezeichnungIT"]],
                LLBezeichnungEN: (string)values[columnNames["LLBezeichnungEN"]],
                LLDate: (DateTime?)values[columnNames["LLDate"]],
                LLAccountingDate: (DateTime?)values[columnNames["LLAccountingDate"]],
                SalCodeKey: (int?)values[columnNames["SalCodeKey"]],
                SalCodeNo: (string)values[columnNames["SalCodeNo"]],
                SalCodeCaptionDE: (string)values[columnNames["SalCodeCaptionDE"]],
                SalCodeCaptionFR: (string)values[columnNames["SalCodeCaptionFR"]],
                SalCodeCaptionIT: (string)values[columnNames["SalCodeCaptionIT"]],
                SalCodeCaptionEN: (string)values[columnNames["SalCodeCaptionEN"]],
                SalCodeExtRefId: (string)values[columnNames["SalCodeExtRefId"]],
                SalCodeAccountNo: (string)values[columnNames["SalCodeAccountNo"]],
                SalCodeTaxSalaryPart: (int?)values[columnNames["SalCodeTaxSalaryPart"]],
                SalCodePensionablePart: (int?)values[columnNames["SalCodePensionablePart"]],
                SalCodeUnemploymentInsurancePart: (int?)values[columnNames["SalCodeUnemploymentInsurancePart"]],
                SalCodeNonOccupationalAccInsPart: (int?)values[columnNames["SalCodeNonOccupationalAccInsPart"]],
                SalCodeOccupationalAccInsPart: (int?)values[columnNames["SalCodeOccupationalAccInsPart"]],
                SalCodeAHVBasePart: (int?)values[columnNames["SalCodeAHVBasePart"]],
                SalCodeMutterschaftBasePart: (int?)values[columnNames["SalCodeMutterschaftBasePart"]],
                SalCodeQstBasePart: (int?)values[columnNames["SalCodeQstBasePart"]],
                SalCodeAccountNameDe: (string)values[columnNames["SalCodeAccountNameDe"]],
                SalCodeAccountNameFr: (string)values[columnNames["SalCodeAccountNameFr"]],
                SalCodeAccountNameIt: (string)values[columnNames["SalCodeAccountNameIt"]],
                SalCodeSupplementSalary: (int?)values[columnNames["SalCodeSupplementSalary"]],
                LlRecord2SalaryRecordKey: (Guid)values[columnNames["LLRecord2SalaryRecordKey"]],
                LlRecord2SalaryRecordUnitAmount: (double?)values[columnNames["LlRecord2SalaryRecordUnitAmount"]],
                LlRecord2SalaryRecordEffectiveHours: (double?)values[columnNames["LlRecord2SalaryRecordEffectiveHours"]],
                LlRecord2SalaryRecordBaseRate: (double?)values[columnNames["LlRecord2SalaryRecordBaseRate"]],
                LlRecord2SalaryRecordGrossSalary: (double?)values[columnNames["LlRecord2SalaryRecordGrossSalary"]],
                LlRecord2SalaryRecordGrossSalaryRaw: (double?)values[columnNames["LlRecord2SalaryRecordGrossSalaryRaw"]],
                LlRecord2SalaryRecordIndex: (int)values[columnNames["LlRecord2SalaryRecordIndex"]],
                EmplSalaryCodeKey: (int?)values[columnNames["EmplSalaryCodeKey"]],
                EmplSalaryCodeCreationTime: (DateTime?)values[columnNames["EmplSalaryCodeCreationTime"]],
                EmplSalaryCodeCreationUser: (string)values[columnNames["EmplSalaryCodeCreationUser"]],
                EmplSalaryCodeLastUpdateTime: (DateTime?)values[columnNames["EmplSalaryCodeLastUpdateTime"]],
                EmplSalaryCodeLastUpdateUser: (string)values[columnNames["EmplSalaryCodeLastUpdateUser"]],
                EmplSalaryCodeActive: (bool?)values[columnNames["EmplSalaryCodeActive"]],
                EmplSalaryCodeFrom: (DateTime?)values[columnNames["EmplSalaryCodeFrom"]],
                EmplSalaryCodeUntil: (DateTime?)values[columnNames["EmplSalaryCodeUntil"]],
                EmplSalaryCodeNo: (string)values[columnNames["EmplSalaryCodeNo"]],
                EmplSalaryCodeGroup: (string)values[columnNames["EmplSalaryCodeGroup"]],
                EmplSalaryCodeComment: (string)values[columnNames["EmplSalaryCodeComment"]],
                EmplSalaryCodeCostCenter: (int?)values[columnNames["EmplSalaryCodeCostCenter"]],
                EmplSalaryCodeLastPaid: (DateTime?)values[columnNames["EmplSalaryCodeLastPaid"]],
                EmplSalaryCodeMonthlyAmount: (double?)values[columnNames["EmplSalaryCodeMonthlyAmount"]],
                EmplSalaryCodeGenerated: (bool?)values[columnNames["EmplSalaryCodeGenerated"]],
                EmplSalaryCodeExportStatus: (int?)values[columnNames["EmplSalaryCodeExportStatus"]],
                EmplSalaryCodeExtRefId: (string)values[columnNames["EmplSalaryCodeExtRefId"]],
                EmplSalaryCodeWageRate: (int?)values[columnNames["EmplSalaryCodeWageRate"]]
            );
        }).ToList();

        // Json.NET's default settings are used, so null tuple values, such as a missing salary
        // code, are written as JSON null rather than omitted, and DateTime values appear as ISO
        // 8601 strings. The list is materialized by ToList above, so all rows are cast and any
        // cast failure surfaces before serialization starts. The returned string carries no schema
        // or version marker; the element order of the tuple is the only contract with the reader.
        return JsonConvert.SerializeObject(result);
    }

}
