/*
 * Reads salary export data for one client, salary period and mandant with a single raw SQL query
 * run through the XPO UnitOfWork, then turns each returned row into an ExportPersonalDTO. The
 * query yields a block of constant label columns, address fields from SalarySetup, and child,
 * exemption and handicap values taken from MonthlyIncomeFirstPage. Rows are read back by their
 * column aliases, which are mapped to positions through GetResultColumns.
 */
using System.Collections.Generic;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using Payroll.DataAccess;
using Payroll.Model;
using Payroll.DataAccess.Dao;
using MIVORIO.BIZ.DTO;
using StructureMap;

namespace MIVORIO.BIZ.Dao
{
	public partial class PersonalExportData
	{
		#region SelectExportPersonal

		/// <summary>
		/// Returns one DTO per matching salary profile row. The list is empty when the query
		/// produces no result set or no rows.
		/// </summary>
		public virtual List<ExportPersonalDTO> SelectExportPersonal(UnitOfWork uow,
			int ClientID, int SalaryPeriod, int MandantID)
		{
			List<ExportPersonalDTO> list = new List<ExportPersonalDTO>();
			// Placeholders {0} to {4} are filled by position, so ClientID and MandantID are each
			// passed twice. BETWEEN includes both ends, so a profile whose ValidFrom or ValidUntil
			// equals SalaryPeriod is selected. SalaerFeld35 and SalaerFeld36 become 88 and 1 when
			// FeldCodeSGV is set and FirstName or LastName is set; otherwise they come from
			// MonthlyIncomeFirstPage. SalaerFeld37 is 1 for a handicap and NULL otherwise. The
			// final MandantID condition drops rows that have no joined first page.
			SelectedData selectResult = uow.ExecuteQuery(
				@"
                        SELECT 'SalaryProfile-0' AS `COUNT0`, 'SalaryProfile-1' AS `COUNT1`, 'SalaryProfile-2' AS `COUNT2`, 'SalaryProfile-3' AS `COUNT3`, 'SalaryProfile-4' AS `COUNT4`, 'SalaryProfile-5' AS `COUNT5`, 'SalaryProfile-6' AS `COUNT6`, 'SalaryProfile-7' AS `COUNT7`, 'SalaryProfile-8' AS `COUNT8`, 'SalaryProfile-9' AS `COUNT9`, 'SalaryProfile-10' AS `COUNT10`, 'SalaryProfile-11' AS `COUNT11`, 'SalaryProfile-12' AS `COUNT12`, 'SalaryProfile-13' AS `COUNT13`, 'SalaryProfile-14' AS `COUNT14`, 'SalaryProfile-15' AS `COUNT15`, 'SalaryProfile-16' AS `COUNT16`, 'SalaryProfile-17' AS `COUNT17`, 'SalaryProfile-18' AS `COUNT18`, 'SalaryProfile-19' AS `COUNT19`, 'SalaryProfile-20' AS `COUNT20`, 'SalaryProfile-21' AS `COUNT21`, 'SalaryProfile-22' AS `COUNT22`, 'SalaryProfile-23' AS `COUNT23`, 'SalaryProfile-24' AS `COUNT24`, 'SalaryProfile-25' AS `COUNT25`, 'SalaryProfile-26' AS `COUNT26`, 'SalaryProfile-27' AS `COUNT27`, 'SalaryProfile-28' AS `COUNT28`, 'SalaryProfile-29' AS `COUNT29`
                        ,SalarySetup.Postfach AS SalaerFeld30
                        ,SalarySetup.Postleitzahl AS SalaerFeld31
                        ,SalarySetup.Ort AS SalaerFeld32
                        ,IF(SalarySetup.FeldCodeSGV AND (SalarySetup.FirstName OR SalarySetup.LastName), 88, MonthlyIncomeFirstPage.NumberOfChildren) AS SalaerFeld35
                        ,IF(SalarySetup.FeldCodeSGV AND (SalarySetup.FirstName OR SalarySetup.LastName), 1, MonthlyIncomeFirstPage.ExemptedType) AS SalaerFeld36
                        ,IF(MonthlyIncomeFirstPage.IsHandicap, 1E0, NULL) AS SalaerFeld37
,
                        SalaryProfile.SalarySetupID
                       
                        FROM
                            SalaryProfile LEFT OUTER JOIN
                            SalarySetup ON SalaryProfile.SalarySetupID = SalarySetup.ID LEFT OUTER JOIN
                            monthlyincomefirstpage AS MonthlyIncomeFirstPage ON MonthlyIncomeFirstPage.SalaryProfileID = SalaryProfile.SalarySetupID
                        WHERE {0}=SalaryProfile.ClientID AND {1} BETWEEN  SalaryProfile.ValidFrom and SalaryProfile.ValidUntil
                        AND SalaryProfile.SalarySetupID IN (SELECT SalaryProfileID FROM monthlyincomefirstpage WHERE {2}=SalaryProfile.ClientID AND monthlyincomefirstpage.MandantID = {3})
                        AND HoldSalaryTransactionLine = 0
                        AND UNFPCApplying = 1
                        AND MonthlyIncomeFirstPage.MandantID = {4}",
				uow.CreateParameter(ClientID),
				uow.CreateParameter(SalaryPeriod),
				uow.CreateParameter(ClientID),
				uow.CreateParameter(MandantID),
				uow.CreateParameter(MandantID));
			// Only the first result set is read.
			if (selectResult.ResultSet.Length > 0) {

				// Maps each column alias to its index in a row, so fields can be fetched by name.
				Dictionary<string, int> columnNames = new Dictionary<string, int>();
				columnNames = uow.GetResultColumns(selectResult);

				// Rows are added in the order the database returns them.
				foreach (SelectStatementResultRow row in selectResult.ResultSet[0].Rows) {
					ExportPersonalDTO dataRow = new ExportPersonalDTO{

					SalaerFeld30 = GetColumIndex(columnNames, "SalaerFeld30", row.Values),
					SalaerFeld31 = GetColumIndex(columnNames, "SalaerFeld31", row.Values),
					SalaerFeld32 = GetColumIndex(columnNames, "SalaerFeld32", row.Values),
					SalaerFeld34 = (double?)row.Values[GetColumIndex(columnNames, "SalaerFeld34")],
					SalaerFeld35 = (double?)row.Values[GetColumIndex(columnNames, "SalaerFeld35")],
					SalaerFeld36 = (double?)row.Values[GetColumIndex(columnNames, "SalaerFeld36")],
					SalaerFeld37 = (double?)row.Values[GetColumIndex(columnNames, "SalaerFeld37")],
				
					};

					list.Add(dataRow);
				}
			}

			return list;
		}

		#endregion
	}
}
