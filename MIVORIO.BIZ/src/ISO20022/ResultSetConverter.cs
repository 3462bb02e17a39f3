/*
 * Builds payment records (sal_jahrauszahlung) from the rows of a query result, one per payment
 * position, and drops positions that leave nothing to pay. ConvertData walks the rows in order and
 * carries two values from row to row: the current employee key and the amount already paid to that
 * employee. Each row's share therefore comes from what earlier rows of the same employee left
 * over. For each row, the columns are read by fixed index and nulls are replaced by defaults. The
 * amount is then split by payout method, checked by ZahlungConverter.Validate and converted with
 * an exchange rate and unit. Firm, run key and user come from SessionManager and Lohnlauf, not
 * from the row.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Globalization;
using System.Linq;
using Commons;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using NLog;
using MIVORIO.BIZ.Service;

namespace MIVORIO.BIZ.ISO20022
{
    /// <summary>
    /// Turns the rows of the first result set into sal_jahrauszahlung records. Columns are read by
    /// fixed index, so the query's column order is part of this contract.
    /// </summary>
    internal class ResultSetConverter : ZahlungConverterBase<SelectedData>
    {
        /// <summary>
        /// Writes debug traces for start, empty input, each skipped or added position and the final
        /// count.
        /// </summary>
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// The DAO goes to the base class, and each record takes its key_zahlung from
        /// _jahrAuszahlungDao.GetUniqueKey.
        /// </summary>
        public ResultSetConverter(Jahrauszahlung jahrAuszahlungDao)
            : base(jahrAuszahlungDao)
        {
        }
        /// <summary>
        /// Rows for one employee must come next to each other, ordered by payout priority.
        /// lastAmount carries what earlier positions of the same employee already took from the
        /// total, and it resets only when the employee key changes.
        /// </summary>
        public override List<sal_jahrauszahlung> ConvertData(SelectedData vtResult, DateTime valuta, DateTime unterschrift, int lohnlaufKey)
        {
            // Only the first result set is read; any further tables in vtResult.ResultSet are
            // ignored.
            Logger.Debug("Start converting Data from resultset...");
            // Running total already paid to the current employee. It is set after each row and
            // restarts at 0 whenever the employee key changes.
            double lastAmount = 0;
            // The loop index is declared here and used both for the bound check and for every row
            // access inside the body.
            int i;
            // Starts at 0, so a first row whose key is 0 or null does not count as a new employee.
            // lastAmount is already 0 then, so the result is the same.
            int lastKeyZahlungsempfänger = 0;
            // k[0] holds the index of the column being read next; each read below sets it and then
            // indexes the row's Values with it.
            int[] k = new int[2];

            // A null result, a null ResultSet or an empty first table all give an empty list.
            // Throws if ResultSet is present but has no tables.
            if (vtResult?.ResultSet == null || !vtResult.ResultSet[0].Rows.Any())
            {
                Logger.Debug("No data found to convert");
                return new List<sal_jahrauszahlung>();
            }

            // The row count is taken once, and the loop and the list capacity both use it.
            int rows = vtResult.ResultSet[0].Rows.Count();

            // The capacity is the row count, but the returned list can be shorter, because
            // positions with nothing to pay are skipped.
            var convertedData = new List<sal_jahrauszahlung>(rows);
            // Each row yields at most one record: either a continue skips it or exactly one record
            // is added at the end of the body.
            for (i = 0; i < rows; i++)
            {
                // A null employee key becomes 0, so all rows without a key are grouped as if they
                // were one employee.
                object objValue = ((object[])vtResult.ResultSet[0].Rows[i].Values)[2];

                // Column 2 holds the employee key that drives grouping and is stored as
                // fk_mitarbeiter.
                var keyMitarbeiter = 0;
                if (objValue != null)
                {
                    // This is an unboxing cast, so the column must hold a boxed int. A long or
                    // decimal value would throw InvalidCastException here, unlike the Convert
                    // calls used for the other columns.
                    keyMitarbeiter = (int)objValue;
                }

                // A new employee starts again with the full payout amount.
                if (lastKeyZahlungsempfänger != keyMitarbeiter)
                {
                    // For example, rows with keys 7, 7, 9: the second row of 7 continues from what
                    // the first one paid, and the row for 9 starts again at 0.
                    lastKeyZahlungsempfänger = keyMitarbeiter;
                    lastAmount = 0;
                }

                k[0] = 2;
                objValue = ((object[])vtResult.ResultSet[0].Rows[i].Values)[k[0]];

                // Column 3 is the payout priority. It is kept as a string here and only turned
                // into an int when the record is built.
                k[0] = 3;
                objValue = ((object[])vtResult.ResultSet[0].Rows[i].Values)[k[0]];
                var auszahlungsprioritaet = string.Empty;
                if (objValue != null)
                {
                    auszahlungsprioritaet = Helper.SecureTrim(Convert.ToString(objValue));
                }
                k[0] = 4;
                objValue = ((object[])vtResult.ResultSet[0].Rows[i].Values)[k[0]];
                // Column 4 is the payout type. It is stored as auszahlungstyp, cast to KontoArt to
                // detect cost-charge payments, and passed to Validate.
                var auszahlungsTyp = 0;
                if (objValue != null)
                {
                    // Convert.ToInt32 accepts any numeric column type and numeric strings.
                    auszahlungsTyp = Convert.ToInt32(objValue);
                }
                else
                {
                    // A null payout type becomes -1, which matches no account type used below.
                    auszahlungsTyp = -1;
                }
                k[0] = 5;
                objValue = ((object[])vtResult.ResultSet[0].Rows[i].Values)[k[0]];
                // Column 5 defaults to "1" when null. The string is converted to an int twice
                // below, once as ZahlungsTyp for Validate and once for dtaart, so a non-numeric
                // value throws.
                var dtaArt = "1";
                if (objValue != null)
                {
                    dtaArt = Helper.SecureTrim(Convert.ToString(objValue));
                }
                k[0] = 6;
                objValue = ((object[])vtResult.ResultSet[0].Rows[i].Values)[k[0]];
                // Column 6 defaults to "0" when null and is stored as an int in
                // gutschriftsanzeige.
                var gutschriftsanzeige = "0";
                if (objValue != null)
                {
                    gutschriftsanzeige = Helper.SecureTrim(Convert.ToString(objValue));
                }
                k[0] = 7;
                objValue = ((object[])vtResult.ResultSet[0].Rows[i].Values)[k[0]];
                // Columns 7 to 11 are the account number, clearing number, bank name, bank city
                // and bank postcode. Like most text columns, they become an empty string when null
                // and otherwise pass through Helper.SecureTrim.
                var kontoNr = string.Empty;
                if (objValue != null)
                {
                    kontoNr = Helper.SecureTrim(Convert.ToString(objValue));
                }
                k[0] = 8;
                objValue = ((object[])vtResult.ResultSet[0].Rows[i].Values)[k[0]];
                var clearingNr = string.Empty;
                if (objValue != null)
                {
                    clearingNr = Helper.SecureTrim(Convert.ToString(objValue));
                }
                k[0] = 9;
                objValue = ((object[])vtResult.ResultSet[0].Rows[i].Values)[k[0]];
                var bankName = string.Empty;
                if (objValue != null)
                {
                    bankName = Helper.SecureTrim(Convert.ToString(objValue));
                }
                k[0] = 10;
                objValue = ((object[])vtResult.ResultSet[0].Rows[i].Values)[k[0]];
                var bankOrt = string.Empty;
                if (objValue != null)
                {
                    bankOrt = Helper.SecureTrim(Convert.ToString(objValue));
                }
                k[0] = 11;
                objValue = ((object[])vtResult.ResultSet[0].Rows[i].Values)[k[0]];
                var bankPlz = string.Empty;
                if (objValue != null)
                {
                    bankPlz = Helper.SecureTrim(Convert.ToString(objValue));
                }
                k[0] = 12;
                objValue = ((object[])vtResult.ResultSet[0].Rows[i].Values)[k[0]];
                // Column 12 is the employee's full payout total. Each row of the same employee
                // repeats it, and the code subtracts lastAmount from it to find what is still
                // open. InvariantCulture makes string values parse with a dot as decimal
                // separator.
                double auszahlungsBetrag = 0.0;
                auszahlungsBetrag = objValue != null
                    ? Convert.ToDouble(objValue, CultureInfo.InvariantCulture)
                    : 0;
                k[0] = 13;
                objValue = ((object[])vtResult.ResultSet[0].Rows[i].Values)[k[0]];
                // Column 13 is the payout method, and it picks the case of the split switch below.
                var auszahlungsart = 0;
                if (objValue != null)
                {
                    auszahlungsart = Convert.ToInt32(objValue);
                }
                else
                {
                    // A null payout method becomes -1, which the switch treats the same as a fixed
                    // amount.
                    auszahlungsart = -1;
                }
                k[0] = 14;
                objValue = ((object[])vtResult.ResultSet[0].Rows[i].Values)[k[0]];
                // Column 14 means different things per payout method: a fixed amount, a
                // percentage, or a wage type key.
                double fixbetrag = 0.0;
                fixbetrag = objValue != null
                    ? Convert.ToDouble(objValue, CultureInfo.InvariantCulture)
                    : 0;
                // Missing dates become the SQL Server date limits, so an open range can still be
                // stored.
                var vondatum = (DateTime)SqlDateTime.MinValue;
                var bisdatum = (DateTime)SqlDateTime.MaxValue;
                k[0] = 15;
                objValue = ((object[])vtResult.ResultSet[0].Rows[i].Values)[k[0]];
                if (objValue != null)
                {
                    // Column 15 is the start date and column 16 the end date; each replaces its
                    // SQL limit default only when present.
                    vondatum = Convert.ToDateTime(objValue);
                }
                k[0] = 16;
                objValue = ((object[])vtResult.ResultSet[0].Rows[i].Values)[k[0]];
                if (objValue != null)
                {
                    bisdatum = Convert.ToDateTime(objValue);
                }
                k[0] = 17;
                objValue = ((object[])vtResult.ResultSet[0].Rows[i].Values)[k[0]];
                // Column 17 defaults to "2" when null and is converted to an int for
                // firma_auszahlungstyp, so it must be numeric.
                var firmaAuszahlungstyp = "2";
                if (objValue != null)
                {
                    firmaAuszahlungstyp = Helper.SecureTrim(Convert.ToString(objValue));
                }
                k[0] = 18;
                objValue = ((object[])vtResult.ResultSet[0].Rows[i].Values)[k[0]];
                // Columns 18 to 29 carry the company's account, clearing number, bank name, four
                // currency fields, short currency, name, street, postcode and city. Each is empty
                // when null and is copied into the matching firma_ field.
                var firmaKontonr = string.Empty;
                if (objValue != null)
                {
                    firmaKontonr = Helper.SecureTrim(Convert.ToString(objValue));
                }
                k[0] = 19;
                objValue = ((object[])vtResult.ResultSet[0].Rows[i].Values)[k[0]];
                var firmaClearingnr = string.Empty;
                if (objValue != null)
                {
                    firmaClearingnr = Helper.SecureTrim(Convert.ToString(objValue));
                }
                k[0] = 20;
                objValue = ((object[])vtResult.ResultSet[0].Rows[i].Values)[k[0]];
                var firmaBankname = string.Empty;
                if (objValue != null)
                {
                    firmaBankname = Helper.SecureTrim(Convert.ToString(objValue));
                }
                k[0] = 21;
                objValue = ((object[])vtResult.ResultSet[0].Rows[i].Values)[k[0]];
                var firmaWaehrung1 = string.Empty;
                if (objValue != null)
                {
                    firmaWaehrung1 = Helper.SecureTrim(Convert.ToString(objValue));
                }
                k[0] = 22;
                objValue = ((object[])vtResult.ResultSet[0].Rows[i].Values)[k[0]];
                var firmaWaehrung2 = string.Empty;
                if (objValue != null)
                {
                    firmaWaehrung2 = Helper.SecureTrim(Convert.ToString(objValue));
                }
                k[0] = 23;
                objValue = ((object[])vtResult.ResultSet[0].Rows[i].Values)[k[0]];
                var firmaWaehrung3 = string.Empty;
                if (objValue != null)
                {
                    firmaWaehrung3 = Helper.SecureTrim(Convert.ToString(objValue));
                }
                k[0] = 24;
                objValue = ((object[])vtResult.ResultSet[0].Rows[i].Values)[k[0]];
                var firmaWaehrung4 = string.Empty;
                if (objValue != null)
                {
                    firmaWaehrung4 = Helper.SecureTrim(Convert.ToString(objValue));
                }
                k[0] = 25;
                objValue = ((object[])vtResult.ResultSet[0].Rows[i].Values)[k[0]];
                var firmaKurzwaehrung = string.Empty;
                if (objValue != null)
                {
                    firmaKurzwaehrung = Helper.SecureTrim(Convert.ToString(objValue));
                }
                k[0] = 26;
                objValue = ((object[])vtResult.ResultSet[0].Rows[i].Values)[k[0]];
                var firmaBezeichnung = string.Empty;
                if (objValue != null)
                {
                    firmaBezeichnung = Helper.SecureTrim(Convert.ToString(objValue));
                }
                k[0] = 27;
                objValue = ((object[])vtResult.ResultSet[0].Rows[i].Values)[k[0]];
                var firmaStrasse = string.Empty;
                if (objValue != null)
                {
                    firmaStrasse = Helper.SecureTrim(Convert.ToString(objValue));
                }
                k[0] = 28;
                objValue = ((object[])vtResult.ResultSet[0].Rows[i].Values)[k[0]];
                var firmaPlz = string.Empty;
                if (objValue != null)
                {
                    firmaPlz = Helper.SecureTrim(Convert.ToString(objValue));
                }
                k[0] = 29;
                objValue = ((object[])vtResult.ResultSet[0].Rows[i].Values)[k[0]];
                var firmaOrt = string.Empty;
                if (objValue != null)
                {
                    firmaOrt = Helper.SecureTrim(Convert.ToString(objValue));
                }
                k[0] = 30;
                objValue = ((object[])vtResult.ResultSet[0].Rows[i].Values)[k[0]];
                var beguenstigter = 0;
                // Column 30 is read as an int, 0 when null, and passed to Validate as well as
                // stored as beguenstigter.
                beguenstigter = objValue != null ? Convert.ToInt32(objValue) : 0;
                k[0] = 31;
                objValue = ((object[])vtResult.ResultSet[0].Rows[i].Values)[k[0]];
                // Columns 31 to 37 are the beneficiary's four salutation lines, name, addition and
                // street, all empty when null.
                var beguenstigterAnrede1 = string.Empty;
                if (objValue != null)
                {
                    beguenstigterAnrede1 = Helper.SecureTrim(Convert.ToString(objValue));
                }
                k[0] = 32;
                objValue = ((object[])vtResult.ResultSet[0].Rows[i].Values)[k[0]];
                var beguenstigterAnrede2 = string.Empty;
                if (objValue != null)
                {
                    beguenstigterAnrede2 = Helper.SecureTrim(Convert.ToString(objValue));
                }
                k[0] = 33;
                objValue = ((object[])vtResult.ResultSet[0].Rows[i].Values)[k[0]];
                var beguenstigterAnrede3 = string.Empty;
                if (objValue != null)
                {
                    beguenstigterAnrede3 = Helper.SecureTrim(Convert.ToString(objValue));
                }
                k[0] = 34;
                objValue = ((object[])vtResult.ResultSet[0].Rows[i].Values)[k[0]];
                var beguenstigterAnrede4 = string.Empty;
                if (objValue != null)
                {
                    beguenstigterAnrede4 = Helper.SecureTrim(Convert.ToString(objValue));
                }
                k[0] = 35;
                objValue = ((object[])vtResult.ResultSet[0].Rows[i].Values)[k[0]];
                var beguenstigterName = string.Empty;
                if (objValue != null)
                {
                    beguenstigterName = Helper.SecureTrim(Convert.ToString(objValue));
                }
                k[0] = 36;
                objValue = ((object[])vtResult.ResultSet[0].Rows[i].Values)[k[0]];
                var beguenstigterZusatz = string.Empty;
                if (objValue != null)
                {
                    beguenstigterZusatz = Helper.SecureTrim(Convert.ToString(objValue));
                }
                k[0] = 37;
                objValue = ((object[])vtResult.ResultSet[0].Rows[i].Values)[k[0]];
                var beguenstigterStrasse = string.Empty;
                if (objValue != null)
                {
                    beguenstigterStrasse = Helper.SecureTrim(Convert.ToString(objValue));
                }
                k[0] = 38;
                objValue = ((object[])vtResult.ResultSet[0].Rows[i].Values)[k[0]];
                var beguenstigterDta = string.Empty;
                if (objValue != null)
                {
                    // Line breaks in the DTA text are replaced by spaces so it stays one line.
                    beguenstigterDta = Helper.SecureTrim(Convert.ToString(objValue)).Replace(Environment.NewLine, " ");
                }
                k[0] = 39;
                objValue = ((object[])vtResult.ResultSet[0].Rows[i].Values)[k[0]];
                // Columns 39 and 40 are the beneficiary's postcode and city; both go to Validate
                // as well as into the record.
                var beguenstigterPLZ = string.Empty;
                if (objValue != null)
                {
                    beguenstigterPLZ = Helper.SecureTrim(Convert.ToString(objValue));
                }
                k[0] = 40;
                objValue = ((object[])vtResult.ResultSet[0].Rows[i].Values)[k[0]];
                var beguenstigterOrt = string.Empty;
                if (objValue != null)
                {
                    beguenstigterOrt = Helper.SecureTrim(Convert.ToString(objValue));
                }
                k[0] = 41;
                objValue = ((object[])vtResult.ResultSet[0].Rows[i].Values)[k[0]];
                // Columns 41 to 47 are the employee's name, first name, street, postcode, city,
                // country and personnel number. Street and country also go to Validate.
                var mitarbeiterName = string.Empty;
                if (objValue != null)
                {
                    mitarbeiterName = Helper.SecureTrim(Convert.ToString(objValue));
                }
                k[0] = 42;
                objValue = ((object[])vtResult.ResultSet[0].Rows[i].Values)[k[0]];
                var mitarbeiterVorname = string.Empty;
                if (objValue != null)
                {
                    mitarbeiterVorname = Helper.SecureTrim(Convert.ToString(objValue));
                }
                k[0] = 43;
                objValue = ((object[])vtResult.ResultSet[0].Rows[i].Values)[k[0]];
                var mitarbeiterStrasse = string.Empty;
                if (objValue != null)
                {
                    mitarbeiterStrasse = Helper.SecureTrim(Convert.ToString(objValue));
                }
                k[0] = 44;
                objValue = ((object[])vtResult.ResultSet[0].Rows[i].Values)[k[0]];
                var mitarbeiterPlz = string.Empty;
                if (objValue != null)
                {
                    mitarbeiterPlz = Helper.SecureTrim(Convert.ToString(objValue));
                }
                k[0] = 45;
                objValue = ((object[])vtResult.ResultSet[0].Rows[i].Values)[k[0]];
                var mitarbeiterOrt = string.Empty;
                if (objValue != null)
                {
                    mitarbeiterOrt = Helper.SecureTrim(Convert.ToString(objValue));
                }
                k[0] = 46;
                objValue = ((object[])vtResult.ResultSet[0].Rows[i].Values)[k[0]];
                var mitarbeiterLand = string.Empty;
                if (objValue != null)
                {
                    mitarbeiterLand = Helper.SecureTrim(Convert.ToString(objValue));
                }
                k[0] = 47;
                objValue = ((object[])vtResult.ResultSet[0].Rows[i].Values)[k[0]];
                var mitarbeiterPersnr = string.Empty;
                if (objValue != null)
                {
                    mitarbeiterPersnr = Helper.SecureTrim(Convert.ToString(objValue));
                }
                k[0] = 48;
                objValue = ((object[])vtResult.ResultSet[0].Rows[i].Values)[k[0]];
                var firmaKontoArt = 0;
                // Column 48 is read as an int, 0 when null. It is cast to KontoArt for Validate
                // and stored unchanged as firma_prioritaetfirma.
                firmaKontoArt = objValue != null ? Convert.ToInt32(objValue) : 0;
                k[0] = 49;
                objValue = ((object[])vtResult.ResultSet[0].Rows[i].Values)[k[0]];
                // A missing priority becomes -1. Further down, a record with that priority is left
                // unmarked.
                var firmaPrioritaet = "-1";
                if (objValue != null)
                {
                    firmaPrioritaet = Helper.SecureTrim(Convert.ToString(objValue));
                }
                k[0] = 50;
                objValue = ((object[])vtResult.ResultSet[0].Rows[i].Values)[k[0]];
                // Column 50 defaults to "0" and is converted to an int for firma_fibukonto, so a
                // non-numeric value throws.
                var firmaFibukonto = "0";
                if (objValue != null)
                {
                    firmaFibukonto = Helper.SecureTrim(Convert.ToString(objValue));
                }
                k[0] = 51;
                objValue = ((object[])vtResult.ResultSet[0].Rows[i].Values)[k[0]];
                var iban = 0;
                // Column 51 is read as an int, 0 when null, and stored as Iban as well as passed
                // to Validate.
                iban = objValue != null ? Convert.ToInt32(objValue) : 0;
                k[0] = 52;
                objValue = ((object[])vtResult.ResultSet[0].Rows[i].Values)[k[0]];
                var firmaBankPlz = string.Empty;
                if (objValue != null)
                {
                    // Columns 52 and 53 are the company bank's postcode and city.
                    firmaBankPlz = Helper.SecureTrim(Convert.ToString(objValue));
                }
                k[0] = 53;
                objValue = ((object[])vtResult.ResultSet[0].Rows[i].Values)[k[0]];
                var firmaBankOrt = string.Empty;
                if (objValue != null)
                {
                    firmaBankOrt = Helper.SecureTrim(Convert.ToString(objValue));
                }
                k[0] = 54;
                objValue = ((object[])vtResult.ResultSet[0].Rows[i].Values)[k[0]];
                // Column 55 is the company bank street.
                k[0] = 55;
                objValue = ((object[])vtResult.ResultSet[0].Rows[i].Values)[k[0]];
                var firmaBankStrasse = string.Empty;
                if (objValue != null)
                {
                    firmaBankStrasse = Helper.SecureTrim(Convert.ToString(objValue));
                }
                k[0] = 56;
                objValue = ((object[])vtResult.ResultSet[0].Rows[i].Values)[k[0]];
                var alv = 0;
                alv = objValue != null ? Convert.ToInt32(objValue) : 0;
                k[0] = 57;
                objValue = ((object[])vtResult.ResultSet[0].Rows[i].Values)[k[0]];
                var mabankSwift = string.Empty;
                if (objValue != null)
                {
                    // Columns 57 and 58 are the SWIFT codes for the employee's bank and the
                    // company's bank; both are checked by Validate.
                    mabankSwift = Helper.SecureTrim(Convert.ToString(objValue));
                }
                k[0] = 58;
                objValue = ((object[])vtResult.ResultSet[0].Rows[i].Values)[k[0]];
                var firmabankSwift = string.Empty;
                if (objValue != null)
                {
                    firmabankSwift = Helper.SecureTrim(Convert.ToString(objValue));
                }

                k[0] = 60;
                objValue = ((object[])vtResult.ResultSet[0].Rows[i].Values)[k[0]];
                // Columns 60 and 61 are the exchange rate and unit, each 1.0 when null. So with
                // both null, the converted amounts equal the CHF amounts.
                var kurs = 1.0;
                if (objValue != null)
                {
                    kurs = Convert.ToDouble(objValue, CultureInfo.InvariantCulture);
                }
                k[0] = 61;
                objValue = ((object[])vtResult.ResultSet[0].Rows[i].Values)[k[0]];
                var einheit = 1.0;
                if (objValue != null)
                {
                    einheit = Convert.ToDouble(objValue, CultureInfo.InvariantCulture);
                }
                // A zero unit or rate is set to 1 so the currency conversion below never divides
                // by zero or zeroes the amount.
                if (einheit == 0)
                {
                    einheit = 1.0;
                }

                if (kurs == 0)
                {
                    kurs = 1.0;
                }

                // aktbetrag is what is left of the employee's total for this position. For
                // example, a total of 5000 with 3000 taken earlier leaves 2000.
                double aktbetrag = auszahlungsBetrag - lastAmount;
                // betrag stays 0 for a payout method outside the three cases, so such a row is
                // always skipped by the check below.
                double betrag = 0;

                switch (auszahlungsart)
                {
                    // Fixed amount: take up to fixbetrag from what is left, or take all of it when
                    // fixbetrag is 0. For example, with 2000 left and a fixbetrag of 1500, this
                    // position pays 1500 and 500 remains.
                    case -1:
                    case (int)Auszahlungsart.Feld:
                        if (fixbetrag != 0)
                        {
                            // Math.Min caps the payment at what is left. With 2000 left, a
                            // fixbetrag of 3000 pays only 2000 and leaves 0.
                            betrag = Math.Min(fixbetrag, aktbetrag);
                            aktbetrag -= betrag;
                        }
                        else
                        {
                            // With no fixed amount, the position takes the whole rest. For
                            // example, 2000 left pays 2000, so later positions of this employee
                            // get 0 and are dropped.
                            betrag = aktbetrag;
                            aktbetrag -= betrag;
                        }

                        break;
                    // Percentage of the full total, not of what is left, then capped by what is
                    // left. For example, 30% of 5000 is 1500, but only 1000 is paid if 1000
                    // remains.
                    case (int)Auszahlungsart.Prozent:
                        // The percentage is computed from the full total and passed through
                        // RoundingService.Round with 2 and 0.01 before the cap is applied.
                        betrag = auszahlungsBetrag / 100 * fixbetrag;
                        betrag = Convert.ToDouble(RoundingService.Round(betrag, 2, 0.01));
                        betrag = Math.Min(betrag, aktbetrag);
                        aktbetrag -= betrag;
                        break;

                    // Here fixbetrag holds a wage type key, and the amount is the stored amount
                    // for that wage type, capped by what is left.
                    case (int)Auszahlungsart.Lohnart:
                        // Convert.ToInt32 on the double key rounds to the nearest integer. A
                        // fixbetrag of 0 means no wage type and gives 0 without a lookup.
                        betrag = fixbetrag != 0 ? Loer.GetGespeicherterLoaBetrag(keyMitarbeiter, Convert.ToInt32(fixbetrag)) : 0;
                        betrag = Math.Min(betrag, aktbetrag);
                        aktbetrag -= betrag;
                        break;
                }

                // lastAmount is stored as the running total already paid, so the next position of
                // the same employee continues from it. Other payout methods leave aktbetrag
                // untouched, so lastAmount becomes the full total.
                lastAmount = auszahlungsBetrag - aktbetrag;

                // The final amount goes through the same rounding call again, so every case ends
                // with the same rounding before the zero check.
                betrag = Convert.ToDouble(RoundingService.Round(betrag, 2, 0.01));

                // A position with nothing left to pay is dropped and produces no record.
                if (betrag <= 0)
                {
                    Logger.Debug("No amount available for this position, skipping");
                    continue;
                }

                // Cost-charge payments are stored as Paid right away; all others start as Pending.
                bool zahlungIsKostenbelastung = KontoArt.Kostenbelastung.Equals((KontoArt)auszahlungsTyp);
                // Validation does not stop the record. Each returned ErrorMessage is joined with
                // commas into the record's Errors field, and a record with errors is still stored
                // and can still be marked.
                var validations = ZahlungConverter.Validate(
                    auszahlungsBetrag,
                    auszahlungsTyp,
                    firmaKontonr,
                    kontoNr,
                    clearingNr,
                    beguenstigter,
                    beguenstigterAnrede1,
                    beguenstigterName,
                    beguenstigterStrasse,
                    beguenstigterPLZ,
                    betrag,
                    auszahlungsart,
                    fixbetrag,
                    iban,
                    firmabankSwift,
                    mabankSwift,
                    firmaClearingnr,
                    zahlungIsKostenbelastung,
                    mitarbeiterLand,
                    (ZahlungsTyp)Convert.ToInt32(dtaArt),
                    firmaPlz,
                    firmaOrt,
                    beguenstigterOrt,
                    mitarbeiterStrasse,
                    (KontoArt)firmaKontoArt
                );

                // The amounts in CHF are kept, and betrag and fixbetrag are converted as CHF ÷
                // Kurs × Einheit. For example, 1000 CHF at a rate of 0.95 per unit 1 gives
                // 1052.63. Convert.ToInt32 on the string columns throws if they are empty or not
                // numeric.
                var dbRow = new sal_jahrauszahlung
                {
                    key_zahlung = _jahrAuszahlungDao.GetUniqueKey(null),
                    fk_firma = SessionManager.Current.Firma,
                    fk_lohnlauf = Lohnlauf.AktuellerKey,
                    fk_mitarbeiter = keyMitarbeiter,
                    auszahlungsprioritaet = Convert.ToInt32(auszahlungsprioritaet),
                    auszahlungstyp = auszahlungsTyp,
                    dtaart = Convert.ToInt32(dtaArt),
                    gutschriftsanzeige = Convert.ToInt32(gutschriftsanzeige),
                    kontonr = kontoNr,
                    clearingnr = clearingNr,
                    bankname = bankName,
                    bankplz = bankPlz,
                    bankort = bankOrt,
                    betrag = RoundingService.Round(betrag / kurs * einheit, 2, 0.01),
                    CHFBetrag = betrag,
                    auszahlungsart = auszahlungsart,
                    fixbetrag = RoundingService.Round(fixbetrag / kurs * einheit, 2, 0.01),
                    CHFFixBetrag = fixbetrag,
                    vondatum = vondatum,
                    bisdatum = bisdatum,
                    firma_auszahlungstyp = Convert.ToInt32(firmaAuszahlungstyp),
                    firma_kontonr = firmaKontonr,
                    firma_clearingnr = firmaClearingnr,
                    firma_bankname = firmaBankname,
                    firma_waehrung1 = firmaWaehrung1,
                    firma_waehrung2 = firmaWaehrung2,
                    firma_waehrung3 = firmaWaehrung3,
                    firma_waehrung4 = firmaWaehrung4,
                    firma_kurzwaehrung = firmaKurzwaehrung,
                    firma_bezeichnung = firmaBezeichnung,
                    firma_strasse = firmaStrasse,
                    firma_plz = firmaPlz,
                    firma_ort = firmaOrt,
                    firma_fibukonto = Convert.ToInt32(firmaFibukonto),
                    beguenstigter = beguenstigter,
                    beguenstigter_anrede1 = beguenstigterAnrede1,
                    beguenstigter_anrede2 = beguenstigterAnrede2,
                    beguenstigter_anrede3 = beguenstigterAnrede3,
                    beguenstigter_anrede4 = beguenstigterAnrede4,
                    beguenstigter_name = beguenstigterName,
                    beguenstigter_zusatz = beguenstigterZusatz,
                    beguenstigter_strasse = beguenstigterStrasse,
                    beguenstigter_dtatext = beguenstigterDta,
                    beguenstigter_plz = beguenstigterPLZ,
                    beguenstigter_ort = beguenstigterOrt,
                    mitarbeiter_name = mitarbeiterName,
                    mitarbeiter_vorname = mitarbeiterVorname,
                    mitarbeiter_strasse = mitarbeiterStrasse,
                    mitarbeiter_plz = mitarbeiterPlz,
                    mitarbeiter_ort = mitarbeiterOrt,
                    mitarbeiter_land = mitarbeiterLand,
                    mitarbeiter_persnr = mitarbeiterPersnr,
                    firma_prioritaet = Convert.ToInt32(firmaPrioritaet),
                    firma_prioritaetfirma = firmaKontoArt,
                    zahlungs_status = zahlungIsKostenbelastung ? (int)ZahlungStatus.Paid : (int)ZahlungStatus.Pending,
                    aufbereitet_von = SessionManager.Current.LoggedInUser.Loginname,
                    aufbereitet_am = DateTime.Now,
                    firma_bankort = firmaBankOrt,
                    firma_bankplz = firmaBankPlz,
                    firma_bankstrasse = firmaBankStrasse,
                    Iban = iban,
                    mabank_swift = mabankSwift,
                    firmabank_swift = firmabankSwift,
                    markiert = 1,
                    fixier_status = 1,
                    bezahlt = 1,
                    valutadatum = valuta,
                    unterschriftsdatum = unterschrift,
                    auszahlungs_nr = -1,
                    Einheit = einheit,
                    Kurs = kurs,
                    Errors = String.Join(",", validations.ConvertAll(a => a.ErrorMessage).ToArray())
                };
                // Records with no priority, or with a converted amount that rounds to 0, are
                // stored but left unmarked.
                if (dbRow.firma_prioritaet == -1 || dbRow.betrag <= 0)
                {
                    dbRow.markiert = 0;
                }
                // Every position that reached this point is added, whether or not it is marked and
                // whether or not it has validation errors.
                convertedData.Add(dbRow);
                Logger.Debug($"Added new item {dbRow.key_zahlung}");
            }

            // The count can be lower than the number of rows read, because positions with nothing
            // to pay were skipped.
            Logger.Debug($"Successfully converted {convertedData.Count} items from resultset");
            // An input that passed the emptiness check can still return an empty list when every
            // position was skipped.
            return convertedData;
        }
    }
}
