using DevExpress.Xpo;
using Payroll.Model;
using System.Collections.Generic;
using StructureMap;
using NLog;
using System.Linq;
using DevExpress.Data.Filtering;
using System;
using Payroll.DataAccess.Extensions;

namespace MIVORIO.BIZ.Dao
{
    public partial class GlobalMutationenDao
    {
        #region GetPKMitarbeiter
        /// <summary>
        /// Reads the pension-fund employee rows produced by GetMitarbeiter_PK_Query and maps each
        /// one to a MitarbeiterMitLc by column position, so the query's column order must stay in
        /// step with the indexes 0 to 35 below. Never returns null: an empty list stands for no
        /// match.
        /// </summary>
        public List<MitarbeiterMitLc> GetPKMitarbeiter()
        {
            Logger.Debug("Getting PK Mitarbeiter");

            // The unit of work is disposed on every path, including the early empty return.
            using (UnitOfWork uow = new UnitOfWork())
            {
                // Execute Query and get result
                var rawResult = uow.ExecuteQueryWithMetadata(GetMitarbeiter_PK_Query);

                // Read columns headers
                var columnNamesInDatabase = rawResult.ResultSet[0].ColumnNames();

                // Rows of query result
                var rows = rawResult.ResultSet[1].Rows;

                // Check if result is empty
                if (rows.All(row => row.Values[0] == null))
                {
                    // A result whose rows all have a null first column (PersonalNr) counts as
                    // empty, so this also covers a set with no rows at all. A set where only some
                    // rows lack that column is still mapped.
                    return new List<MitarbeiterMitLc>();
                }

                // Convert to MitarbeiterMitLc
                var result = rows.Select(row => new MitarbeiterMitLc
                {
                    PersonalNr = (string)row.Values[0],
                    Name = (string)row.Values[1],
                    Vorname = (string)row.Values[2],
                    SalutationLetterCodeId = (Letter)Convert.ToInt32(row.Values[3]),
                    Gender = (string)row.Values[4],
                    DateOfBirth = (DateTime?)row.Values[5],
                    Strasse = (string)row.Values[6],
                    Ort = (string)row.Values[7],
                    PLZ = (int?)row.Values[8],
                    Land = (string)row.Values[9],
                    Language = (string)row.Values[10],
                    QstTarif = (string)row.Values[11],
                    QSProzent = (string)row.Values[12],
                    Eu = (string)row.Values[13],
                    Tel = (string)row.Values[14],
                    Mobile = (string)row.Values[15],
                    Fax = (string)row.Values[16],
                    Email = (string)row.Values[17],
                    MitarbeiterType = (string)row.Values[18],
                    AHV = (string)row.Values[19],
                    Ausweisart = (string)row.Values[20],
                    Ausweistyp = (string)row.Values[21],
                    Bewilligung = (string)row.Values[22],
                    Heimatort = (string)row.Values[23],
                    BilanzPersonId = (string)row.Values[24],
                    BilanzLohnartId = (string)row.Values[25],
                    VollPensionLoss = (DateTime?)row.Values[26],
                    VollPensionMutation = (DateTime?)row.Values[27],
                    Erreichbarkeit = (string)row.Values[28],
                    BIC = (string)row.Values[29],
                    BankName = (string)row.Values[30],
                    BankIK = (string)row.Values[31],
                    IBAN = (string)row.Values[32],
                    zusatzLohnnummer = (string)row.Values[33],
                    Besonderheit = (string)row.Values[34],
                    ZusatzAusweis = (string)row.Values[35]
                }).ToList();

                // Counts the mapped rows, which equals the number of rows the query returned,
                // since none are filtered out after the empty check.
                Logger.Debug(string.Format("Found {0} PK Mitarbeiter", result.Count));

                return result;
            }
        }
        #endregion
    }
}
