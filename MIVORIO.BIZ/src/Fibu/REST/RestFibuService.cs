/*
 * Connects to a remote accounting system over REST through a RestConnectionProvider and moves
 * payroll data into it and master data out of it. Outgoing, a payroll run's finance records become
 * postings in one transaction, and that transaction can later be deleted again by its stored
 * document number. Incoming, VAT codes, accounts, cost centers and cost-center views are imported
 * into local tables and stale local entries are removed. Most public operations run through
 * ExecuteFibuAction, which checks the option flag, connects or reconnects, resolves the client
 * from the stored GUID and hands a fresh FibuDataCache for the payroll run to a callback. State
 * kept between calls is FibuConnection, whose non-null Handle marks a successful connect, and
 * _lohnarten, which the booking code fills before GetBezeichnung reads it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Commons;
using Commons.API.i18n;
using DevExpress.Xpo;
using Commons.Exceptions;
using DevExpress.Xpo.DB;
using NLog;
using Payroll.EmailService.API;
using Payroll.EmailService.Enums;
using Payroll.EmailService.TemplateEngine;
using MIVORIO.BIZ.Dao;
using static MIVORIO.BIZ.Extensions;
using MIVORIO.BIZ.Fibu.API;
using static MIVORIO.BIZ.Fibu.FibuExceptions;
using MIVORIO.BIZ.Model;
using MIVORIO.BIZ.Properties;
using TopalRest.Models;
using StructureMap;
using Account = TopalRest.Models.Account;
using CostCenter = TopalRest.Models.CostCenter;
using Currency = TopalRest.Models.Currency;
using Posting = TopalRest.Models.Posting;

namespace MIVORIO.BIZ.Fibu.REST
{
    using IClient = MIVORIO.BIZ.Fibu.API.IClient;

    /// <summary>
    /// FibuConnection and the _lohnarten dictionary live on the instance, so they persist from one
    /// call to the next on the same object; every REST call shares the single connection provider
    /// created in the constructor.
    /// </summary>
    [Singleton]
    public class RestFibuService : IFibuService
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
        private readonly IConfigDao _configDao;
        private readonly Lohnart _lohnartDao;
        private readonly Optionen _optionenDao;
        private readonly Mwst _mwstDao;
        private readonly FibuKonto _fibuKontoDao;
        private readonly Kostenstelle _kostenstelleDao;
        private readonly ITemplateServiceProvider _templateServiceProvider;
        /// <summary>
        /// Created once per service instance; Connect reconfigures it in place, and every Get, Save
        /// and Delete in this class goes through it.
        /// </summary>
        private readonly RestConnectionProvider _connectionProvider;
        /// <summary>
        /// Keyed by Key_Lohnart. It is filled at the start of VerbucheInTopal and read by
        /// GetBezeichnung, so it stays null until the first booking and is replaced on each
        /// booking.
        /// </summary>
        private Dictionary<int, LoaStruct> _lohnarten;

        /// <summary>
        /// The connection and template providers are constructed here with new rather than passed
        /// in; only the DAOs come from the caller.
        /// </summary>
        public RestFibuService(Optionen optionenDao, Mwst mwstDao, FibuKonto fibuKontoDao, Kostenstelle kostenstelleDao, IConfigDao configDao, Lohnart lohnartDao)
        {
            _optionenDao = optionenDao;
            _mwstDao = mwstDao;
            _fibuKontoDao = fibuKontoDao;
            _kostenstelleDao = kostenstelleDao;
            _configDao = configDao;
            _lohnartDao = lohnartDao;
            _connectionProvider = new RestConnectionProvider();
            _templateServiceProvider = new TemplateServiceProvider();
        }
        #region Connection

        /// <summary>
        /// A non-null Handle means the last Connect succeeded; ExecuteFibuAction uses that to
        /// decide between connecting fresh and probing the existing connection.
        /// </summary>
        public FibuConnection FibuConnection { get; private set; }

        /// <summary>
        /// Applies the settings to the provider, attempts the connection and replaces
        /// FibuConnection with the outcome. On success Handle gets a new object and Error and
        /// ErrorMessage stay null; on failure Error is CONNECTION_ERROR, ErrorMessage carries the
        /// provider's text and Handle is null. A failed call therefore also clears the handle of an
        /// earlier successful connection.
        /// </summary>
        public FibuConnection Connect(string url, string user,string pw, bool useSsl)
        {
            _connectionProvider.UseConfiguration(new RestConfiguration
            {
                Host = url,
                Username = user,
                Password = pw,
                UseSSL = useSsl
            });
            // errorMessage is only copied into the result when result is false.
            bool result = _connectionProvider.Connect(out string errorMessage);
            FibuConnection = new FibuConnection
            {
                Error = result ? null : ConnectionError.CONNECTION_ERROR,
                ErrorMessage = result ? null : errorMessage,
                Handle = result ? new object() : null

            };

            return FibuConnection;
        }

        /// <summary>
        /// Only the provider is disconnected; FibuConnection keeps its Handle, so the next
        /// ExecuteFibuAction sees a handle and goes through the IsConnectionOk probe rather than
        /// connecting directly.
        /// </summary>
        public void Disconnect()
        {
            _connectionProvider.Disconnect();
        }
        #endregion

        /// <summary>
        /// Calls the provider directly, without the active-flag check or the automatic connect done
        /// by ExecuteFibuAction. Each remote client becomes a Client with its fiscal years mapped
        /// to FiscalYear objects; a null or empty response gives an empty list.
        /// </summary>
        public List<IClient> GetClients(bool direct = false)
        {
            List<IClient> retVal = new List<IClient>();
            List<TopalRest.Models.Client> clients = _connectionProvider.Get<List<TopalRest.Models.Client>>("clients");
            if (clients.IsNotNullOrEmpty())
            {
                retVal.AddRange(clients.Select(c => new Client
                {
                    ID = c.id,
                    Name = c.name,
                    GUID =  c.guid,
                    FiscalYears = c.fiscalYears.ToList().ConvertAll<IFiscalYear>(fy => new FiscalYear
                    {
                        Name = fy.name,
                        Closed = fy.closed,
                        DateFrom = fy.dateFrom,
                        DateUntil = fy.dateUntil,
                        DocDateFrom = fy.docDateFrom,
                        DocDateUntil = fy.docDateUntil
                    }).ToList(),
                }));
            }
            return retVal;
        }

        /// <summary>
        /// A null client gives an empty list without any remote call. Otherwise the remote client
        /// list is searched by GUID, the fiscal year is chosen by the payroll settlement date, and
        /// that year's number ranges are mapped to NumRange objects.
        /// </summary>
        public List<INumRange> GetNumRanges(IClient client = null, bool direct = false)
        {
            List<INumRange> retVal = new List<INumRange>();
            if (client == null)
            {
                return retVal;
            }
            
            // The whole client list is fetched and matched on GUID. If nothing matches, the
            // ManagedException below stops the lookup before any fiscal-year work.
            TopalRest.Models.Client c = _connectionProvider.Get<List<TopalRest.Models.Client>>("clients").FirstOrDefault(x => x.guid == client?.GUID);
            if (c == null)
            {
                throw new ManagedException(string.Format(Resources.RestConnectionProvider_Connect_Fibu_Client__0__nicht_gefunden, client?.GUID));
            }
            Logger.Debug($"Found client {client}");

            // GetFiscalYear throws FiscalYearNotFoundException when no fiscal year of the client
            // covers the settlement date, so the number-range request is never made.
            TopalRest.Models.FiscalYear fiscalYear = GetFiscalYear(c, Lohnlauf.GetAbrechnungsDatum());
            Logger.Debug($"Found Fiscal Year {fiscalYear}");
            // The URL uses the ID of the IClient passed in. The fiscal year id comes from the
            // matched remote client.
            List<TopalRest.Models.NumRange> numrangeList = _connectionProvider.Get<List<TopalRest.Models.NumRange>>($"clients/{client?.ID}/fiscalYears/{fiscalYear.id}/numranges");

            if (numrangeList.IsNotNullOrEmpty())
            {
                retVal.AddRange(numrangeList.Select(c => new NumRange
                {
                    Name = c.name,
                    Code = c.code,
                    CurrNum = c.currNum,
                    FiscalYearFID = c.fiscalYearFID,
                    ID = c.id,
                    IsDefault = c.isDefault,
                    StartNum = c.startNum
                }));
            }

            Logger.Debug($"Found {retVal.Count}  numranges");
            return retVal;
        }        
        #region Delete

        /// <summary>
        /// Undoes a booking for the payroll run. It reads the document number that VerbucheInTopal
        /// stored, finds the remote transaction by that number, deletes it by its id and then
        /// stores -1 as the document number. A stored number of zero or less means there is nothing
        /// to delete, and the callback returns without any remote call.
        /// </summary>
        public int DeleteBelegTopal(LohnLaufStruct ll)
        {
            Logger.Debug($"Deleting Beleg in LL {ll}");
            ExecuteFibuAction(ll, data =>
            {
                int bNr = FibuConfigBasis.GetBelegNr(ll.key_Lohnlauf);
                if (bNr <= 0)
                    return;
                Logger.Debug($"Getting transaction with docNum:{bNr}");
                // Lookup goes by document number because only that number is kept locally; the
                // delete call below needs the transaction id returned here.
                Transaction transaction = _connectionProvider.Get<Transaction>($"clients/{data.Client.id}/fiscalYears/{data.FiscalYearId}/transactions/bydocnum/{bNr}");
                if (transaction == null)
                {
                    throw new ManagedException($"Keine Transaktion gefunden mit Belegnummer:{bNr} gefunden ");
                }
                Logger.Debug($"Deleting transaction with docNum:{bNr} and id:{transaction.id}");
                string url = $"clients/{data.Client.id}/fiscalYears/{data.FiscalYearId}/transactions/{transaction.id}";
                _connectionProvider.Delete(url);
                // Storing -1 makes a second call a no-op, because the bNr <= 0 check above then
                // returns early.
                FibuConfigBasis.Save(ll.key_Lohnlauf, -1);
                Logger.Debug($"Transaction with docNum:{bNr} and id:{transaction.id} deleted");
            },false);

            return -1;
        }

        #endregion

        #region Verbuchung

        /// <summary>
        /// Builds one remote transaction holding the postings for every finance record of the
        /// payroll run and saves it with a single call. The number range's current number, read
        /// from the cache, is stored as the run's document number and returned. progressAction
        /// receives (current, total, message); the first call is (0, 0, start text), then one call
        /// per record numbered 1 to Count. If the callback is not reached, -1 is returned.
        /// </summary>
        public int VerbucheInTopal(LohnLaufStruct ll, int numKreisId, string beleggruppe,
            Action<int, int, string> progressAction)
        {
            Logger.Debug($"Start Verbuchung in LL {ll}, numKreisID:{numKreisId}, beleggruppe:{beleggruppe}");

            int retVal = -1;
            // The optional booking-text template from configuration; when it is null or empty,
            // GetBezeichnung falls back to the wage-type label in the user's language.
            string bookingTextToRender = _configDao.GetModel(ConfigKeys.FaBookingTextKey)?.Value;
            // Wage types are indexed by Key_Lohnart for GetBezeichnung; duplicate keys would make
            // ToDictionary throw before anything is booked.
            _lohnarten = _lohnartDao.GetDataStruct().ToDictionary(x => x.Key_Lohnart);

            ExecuteFibuAction(ll, data =>
            {
                // The logged-in user's language picks both the label column and the culture used
                // to render booking texts.
                Language language = SessionManager.Current.LoggedInUser.Language;
                progressAction?.Invoke(0, 0, Resources.FibuSandbox_VerbucheInTopal_Verbuchung_in_Topal_gestartet__);
                Logger.Debug("Creating transaction");
                // numRangeFID holds the number range id chosen by the caller; after the loop the
                // same value selects the number range whose currNum becomes the document number.
                Transaction transaction = new Transaction
                {
                    transactionTypeFID = 2,
                    numRangeFID = numKreisId,
                    docType = beleggruppe
                };
                // The finance records of the payroll run. An empty result throws before any remote
                // write, so no empty transaction is saved.
                List<Topal.RecordTopalFibu> dataFibuse = Topal.FibuDetail(ll.key_Lohnlauf);

                if (dataFibuse.IsNullOrEmpty())
                {
                    throw new ManagedException(string.Format(Resources.FibuSandbox_VerbucheInTopal_, Resources.KeineDaten));
                }

                Logger.Debug("Creating Total Posting");

                // Debit account code of the run's Durchlauf account. Records whose TopalSoll
                // equals it (and it is not blank) take the first branch below.
                string d = FibuConfigBasis.GetDurchlaufsKonto(ll.key_Lohnlauf);

                // Progress counter: the first record reports 1, the last reports dataFibuse.Count.
                int a = 1;
                Logger.Debug("Creating Postings");
                foreach (Topal.RecordTopalFibu record in dataFibuse)
                {
                    progressAction?.Invoke(a++, dataFibuse.Count, Resources.FibuAPI_Verbuchungluft);
                    // Without a wage-type configuration, mwstcode stays empty and neither side
                    // gets a VAT posting.
                    sal_fibuconfigloa loaConfig = FibuConfigLoa.GetMWSTLoaConfig(ll.key_Lohnlauf, record.Loa);

                    string mwstcode = string.Empty;
                    if (loaConfig != null)
                    {
                        mwstcode = Mwst.GetMWST(loaConfig.MWSTCodeKey)?.Code;
                    }
                    Logger.Debug($"mwstcode:{mwstcode}");

                    // Both branches build the same postings and differ only in order. Here the
                    // credit posting and its cost-center postings are added before the debit
                    // posting and its cost-center postings; the else branch adds the debit side
                    // first.
                    if (record.TopalSoll == d 
                        && !string.IsNullOrWhiteSpace(d))
                    {
                        Logger.Debug($"Ist Durchlauf:{d}");
                        // docDate is overwritten for every record, so the transaction ends up with
                        // the date of the last record processed.
                        transaction.docDate = record.Datum;
                        // Debit posting on TopalSoll with TopalHaben as contra account. Only this
                        // side carries the free code from GetFreeText.
                        Posting posting1 = new Posting
                        {
                            accountFID = data.FindAccountByCode(record.TopalSoll).id,
                            contraAccountFID = data.FindAccountByCode(record.TopalHaben).id,
                            amount = Convert.ToDecimal(record.Betrag),
                            isDebit = true,
                            text = GetBezeichnung(record, ll, bookingTextToRender, language),
                            freeCode = GetFreeText(record)

                        };
                        // MWSTSoll selects the VAT side: 1 puts VAT on the debit posting, 0 on the
                        // credit posting, and any other value or a null configuration puts it on
                        // neither.
                        if (!string.IsNullOrWhiteSpace(mwstcode) && loaConfig?.MWSTSoll == 1)
                        {
                            // FillVatPosting replaces the posting with the one returned by the
                            // service, so amount now comes from the service while accounts, side,
                            // text and free code are copied back from posting1.
                            posting1 = FillVatPosting(posting1, data, mwstcode, posting1.amount, posting1.amount, false);
                        }
                        // Credit posting with the accounts swapped and the same amount and text as
                        // the debit side, but without a free code.
                        Posting posting2 = new Posting
                        {
                            accountFID = data.FindAccountByCode(record.TopalHaben).id,
                            contraAccountFID = data.FindAccountByCode(record.TopalSoll).id,                            
                            amount = Convert.ToDecimal(record.Betrag),
                            isDebit = false,
                            text = posting1.text
                        };
                        if (!string.IsNullOrWhiteSpace(mwstcode) && loaConfig?.MWSTSoll == 0)
                        {
                            posting2 = FillVatPosting(posting2, data, mwstcode, posting2.amount, posting2.amount, false);
                        }

                        transaction.postings.Add(posting2);

                        // Each non-blank cost-center or view code adds one more posting with
                        // postingTypeFID 8 on the same account, side and amount. The amount is
                        // read after any VAT replacement. For example, a record with both
                        // TopalKstHaben and TopalSichtHaben set adds two extra credit postings.
                        if (!string.IsNullOrWhiteSpace(record.TopalKstHaben))
                        {
                            transaction.postings.Add(new Posting()
                            {
                                accountFID = posting2.accountFID,
                                text = posting2.text,
                                isDebit = false,
                                amount = posting2.amount,
                                postingTypeFID = 8,
                                costCenterFID = data.FindCostCenterByCode(record.TopalKstHaben).id
                            });
                        }
                        if (!string.IsNullOrWhiteSpace(record.TopalSichtHaben))
                        {
                            transaction.postings.Add(new Posting()
                            {
                                accountFID = posting2.accountFID,
                                text = posting2.text,
                                isDebit = false,
                                amount = posting2.amount,
                                postingTypeFID = 8,
                                costCenterFID = data.FindCostCenterByCode(record.TopalSichtHaben).id
                            });
                        }

                        // The debit side follows only after all credit-side postings in this
                        // branch.
                        transaction.postings.Add(posting1);

                        if (!string.IsNullOrWhiteSpace(record.TopalKstSoll))
                        {
                            transaction.postings.Add(new Posting()
                            {
                                accountFID = posting1.accountFID,
                                text = posting1.text,
                                isDebit = true,
                                amount = posting1.amount,
                                postingTypeFID = 8,
                                costCenterFID = data.FindCostCenterByCode(record.TopalKstSoll).id
                            });
                        }
                        if (!string.IsNullOrWhiteSpace(record.TopalSichtSoll))
                        {
                            transaction.postings.Add(new Posting()
                            {
                                accountFID = posting1.accountFID,
                                text = posting1.text,
                                isDebit = true,
                                amount = posting1.amount,
                                postingTypeFID = 8,
                                costCenterFID = data.FindCostCenterByCode(record.TopalSichtSoll).id
                            });
                        }
                    }
                    else
                    {
                        // Regular records: debit posting with its cost-center postings first, then
                        // credit posting with its own. For example, a record with TopalKstSoll and
                        // TopalSichtHaben set yields four postings: debit, debit cost center,
                        // credit, credit view.
                        Logger.Debug($"Ist kein DUrchlauf");
                        transaction.docDate = record.Datum;
                        // POSTING 01
                        Posting posting1 = new Posting
                        {
                            accountFID = data.FindAccountByCode(record.TopalSoll).id,
                            contraAccountFID = data.FindAccountByCode(record.TopalHaben).id,
                            amount = Convert.ToDecimal(record.Betrag),
                            isDebit = true,
                            text = GetBezeichnung(record, ll, bookingTextToRender, language),
                            freeCode = GetFreeText(record)

                        };
                        // Same VAT-side rule as in the Durchlauf branch: MWSTSoll 1 means debit, 0
                        // means credit.
                        if (!string.IsNullOrWhiteSpace(mwstcode) && loaConfig?.MWSTSoll == 1)
                        {
                            posting1 = FillVatPosting(posting1, data, mwstcode, posting1.amount, posting1.amount, false);
                        }

                        // POSTING 02
                        Posting posting2 = new Posting
                        {
                            accountFID = data.FindAccountByCode(record.TopalHaben).id,
                            contraAccountFID = data.FindAccountByCode(record.TopalSoll).id,
                            amount = Convert.ToDecimal(record.Betrag),
                            isDebit = false,
                            text = posting1.text
                        };
                        if (!string.IsNullOrWhiteSpace(mwstcode)  && loaConfig?.MWSTSoll == 0)
                        {
                            posting2 = FillVatPosting(posting2, data, mwstcode, posting2.amount, posting2.amount, false);
                        }
                        Logger.Debug($"Added posting {posting1.accountFID}");
                        transaction.postings.Add(posting1);

                        // Uses posting1.amount after any VAT replacement, so the cost-center
                        // posting matches the amount the service returned.
                        if (!string.IsNullOrWhiteSpace(record.TopalKstSoll))
                        {
                            Posting kstPosting = new Posting()
                            {
                                accountFID = posting1.accountFID,
                                text = posting1.text,
                                isDebit = true,
                                amount = posting1.amount,
                                postingTypeFID =8,
                                costCenterFID = data.FindCostCenterByCode(record.TopalKstSoll).id
                            };
                            Logger.Debug($"Added posting {kstPosting.accountFID}");
                            transaction.postings.Add(kstPosting);
                        }
                        if (!string.IsNullOrWhiteSpace(record.TopalSichtSoll))
                        {
                            Posting sichtPosting = new Posting()
                            {
                                accountFID = posting1.accountFID,
                                text = posting1.text,
                                isDebit = true,
                                amount = posting1.amount,
                                postingTypeFID =8,
                                costCenterFID = data.FindCostCenterByCode(record.TopalSichtSoll).id
                            };
                            Logger.Debug($"Added posting {sichtPosting.accountFID}");
                            transaction.postings.Add(sichtPosting);
                        }

                        Logger.Debug($"Added posting {posting2.accountFID}");
                        transaction.postings.Add(posting2);

                        // Credit-side cost-center posting, built like the debit one but from
                        // posting2.
                        if (!string.IsNullOrWhiteSpace(record.TopalKstHaben))
                        {
                            Posting kstPosting = new Posting()
                            {
                                accountFID = posting2.accountFID,
                                text = posting2.text,
                                isDebit = false,
                                amount = posting2.amount, 
                                postingTypeFID =8,
                                costCenterFID = data.FindCostCenterByCode(record.TopalKstHaben).id
                            };
                            Logger.Debug($"Added posting {kstPosting.accountFID}");
                            transaction.postings.Add(kstPosting);
                        }
                        if (!string.IsNullOrWhiteSpace(record.TopalSichtHaben))
                        {
                            Posting sichtPosting = new Posting()
                            {
                                accountFID = posting2.accountFID,
                                text = posting2.text,
                                isDebit = false,
                                amount = posting2.amount, 
                                postingTypeFID =8,
                                costCenterFID = data.FindCostCenterByCode(record.TopalSichtHaben).id
                            };
                            Logger.Debug($"Added posting {sichtPosting.accountFID}");
                            transaction.postings.Add(sichtPosting);
                        }
                    }
                }

                // The number range comes from the cache loaded when the action started, so currNum
                // is the value read before this transaction is saved.
                TopalRest.Models.NumRange numrange = data.FindNumRangeByCode(transaction.numRangeFID);
                Logger.Debug($"Finding DocNum by {transaction.numRangeFID}=>{numrange.currNum}");
                Logger.Debug($"Saving Transaction for client:{data.Client.id} and FiscalYear:{data.FiscalYearId}");
                // If the save throws, the next line is not reached and the stored document number
                // for the run stays unchanged.
                _connectionProvider.Save($"clients/{data.Client.id}/fiscalYears/{data.FiscalYearId}/transactions", transaction);
                // This stored number is what DeleteBelegTopal later uses to find the transaction.
                FibuConfigBasis.Save(ll.key_Lohnlauf, numrange.currNum);
                retVal = numrange.currNum;
            }, false);

            return retVal;
        }

        /// <summary>
        /// Returns the record's own FibuFreeText if it has one, otherwise StelleFibuFreeText,
        /// otherwise null.
        /// </summary>
        private string GetFreeText(Topal.RecordTopalFibu row)
        {
            if (row.FibuFreeText.IsNotNullOrEmpty())
            {
                return row.FibuFreeText;
            }

            if (row.StelleFibuFreeText.IsNotNullOrEmpty())
            {
                return row.StelleFibuFreeText;
            }

            return null;
        }

        #endregion
        /// <summary>
        /// Like GetNumRanges, but it always uses the current payroll run and reads the number
        /// ranges from the FibuDataCache through ExecuteFibuAction, so the active-flag check and
        /// the automatic connect apply. When the callback does not run, the empty list created here
        /// is returned.
        /// </summary>
        public List<INumRange> GetNumRangesInFiscalYear()
        {
            List<INumRange> retVal = new List<INumRange>();
            ExecuteFibuAction(Lohnlauf.GetAktuellerLohnlauf(), data =>
            {
                retVal = data.NumRanges.Cast<TopalRest.Models.NumRange>().Select(c => new NumRange
                {
                    Name = c.name,
                    Code = c.code,
                    CurrNum = c.currNum,
                    FiscalYearFID = c.fiscalYearFID,
                    ID = c.id,
                    IsDefault = c.isDefault,
                    StartNum = c.startNum
                }).Cast<INumRange>().ToList();
            },false);

            return retVal;
        }

        /// <summary>
        /// Syncs remote VAT codes into local sal_mwst rows in two separate transactions. The first
        /// inserts or updates rows by code, and the second deletes local rows whose code no longer
        /// exists remotely. Failures in either block are handed to Logger.Error through the
        /// exception callback.
        /// </summary>
        private void ImportVatCodes(FibuDataCache data)
        {
            BizHelper.ExecuteInOneSeparateTransaction(session =>
            {
                Logger.Debug("Start importing mwst");
                // Existing local VAT rows indexed by code; a code not found gets a new sal_mwst in
                // this session.
                Dictionary<string, sal_mwst> mwsts = _mwstDao.GetVatsByCode(session);
                List<sal_mwst> mwstList = new List<sal_mwst>();

                foreach (var c in data.VatCodes)
                {
                    if (!mwsts.TryGetValue(c.code, out sal_mwst v))
                    {
                        v = new sal_mwst(session);
                    }

                    v.Beschreibung = c.description;
                    v.Code = c.code;
                    v.Inklusive = c.isInclusive;
                    // The local Konto holds the remote account's code; when no account has that id
                    // the value becomes null.
                    v.Konto = data.FindAccountById(c.accountFID)?.code;
                    // Quote and rate are converted to double for the local columns.
                    v.Quote = Convert.ToDouble(c.quote);
                    v.Satz = Convert.ToDouble(c.rate);
                    v.Vorsteuer = c.isInputTax;
                    mwstList.Add(v);
                }
                session.Save(mwstList);
                Logger.Debug($"{mwstList.Count} mwst stored");
            }, exceptionAction => Logger.Error(exceptionAction));
            // The second transaction re-reads local rows, so rows saved in the first block are
            // compared as well and are kept when their code is still present remotely.
            BizHelper.ExecuteInOneSeparateTransaction(session =>
            {
                Logger.Debug("Cleanup mwst not available in FIBU");
                Dictionary<string, sal_mwst> mwsts = _mwstDao.GetVatsByCode(session);
                List<sal_mwst> wasteMwsts = new List<sal_mwst>();
                foreach (sal_mwst sal_mwst in mwsts.Values)
                {
                    if (data.VatCodes.All(x => x.code != sal_mwst.Code))
                    {
                        wasteMwsts.Add(sal_mwst);
                        Logger.Debug(
                            $"MWST {sal_mwst.Code} will be deleted");
                    }
                }
                session.Delete(wasteMwsts);
                Logger.Debug($"{wasteMwsts.Count} MWST deleted");
            }, exceptionAction => Logger.Error(exceptionAction));
        }

        /// <summary>
        /// The current payroll run is only needed to build the data cache; ImportVatCodes itself
        /// works on the cache's VatCodes.
        /// </summary>
        public void ImportMwst()
        {
            Logger.Debug("Importing MwSt from Fibu");
            ExecuteFibuAction(Lohnlauf.GetAktuellerLohnlauf(), this.ImportVatCodes, false);
        }

        /// <summary>
        /// Imports active project cost centers as views of the given kind. Existing views with the
        /// same code are updated and new ones are created. Afterwards, local views whose trimmed
        /// kstnr has no remote cost center, or only an inactive one, are deleted.
        /// </summary>
        public void ImportSichten(LohnLaufStruct ll, Sichten sicht)
        {
            Logger.Debug("Importing Sichten from Fibu");
            ExecuteFibuAction(ll, data =>
            {
                foreach (var c in data.CostCenters)
                {
                    // Only project cost centers become views; KostenStelleImport skips exactly
                    // these, so the two imports split the remote list between them.
                    if (c.isInactive || !c.isProject)
                        continue;
                    if (!KstSichten.CheckHatDuplicateKuerzel(ll.key_Lohnlauf, c.code, -1, sicht))
                    {
                        // The GUID argument is always Guid.Empty here; the remote id is passed as
                        // c.id.
                        KstSichten.Neu(ll.key_Lohnlauf, c.code, c.id, Guid.Empty, c.name, c.comment, c.startDate, c.endDate, sicht);
                        Logger.Debug($"Sicht {c.code} imported");
                    }
                    else
                    {
                        KstSichten.Update(ll.key_Lohnlauf, c.code, c.id, Guid.Empty, c.name, c.comment, c.startDate, c.endDate, sicht);
                        Logger.Debug($"Sicht {c.code} updated");
                    }
                }

                List<sal_kstsichtweisen> kstSichten = KstSichten.DataList(ll.key_Lohnlauf);
                foreach (sal_kstsichtweisen kstsichtweisen in kstSichten)
                {
                    // The delete pass checks only existence and the inactive flag, not isProject,
                    // so a view whose code matches an active non-project cost center is kept.
                    TopalRest.Models.CostCenter costCenter = data.FindCostCenterByCode(kstsichtweisen.kstnr.SecureTrim());
                    if (costCenter == null || costCenter.isInactive)
                    {
                        Logger.Debug("Sicht " + kstsichtweisen.bezeichnung0 + " has no CostCenter " + kstsichtweisen.kstnr + " associated or inactive ->delete");
                        kstsichtweisen.Delete();
                    }
                }
            }, false);
        }

        /// <summary>
        /// Syncs active remote accounts into local finance accounts by account number and then
        /// deletes local accounts that are missing remotely or inactive there. Each touched account
        /// gets a remark with the import timestamp, its name and its remote id. It also gets a
        /// currency key when currencyFID is positive and the currency has an ISO code.
        /// </summary>
        public void FibuKontoImport(LohnLaufStruct ll)
        {
            Logger.Debug("Importing Accounts from Fibu");
            ExecuteFibuAction(ll, data =>
            {
                // One timestamp text is computed per import, so every account saved in this run
                // gets the same remark.
                string buchhaltungsjahr = string.Format(
                    Resources.FibuSandbox_FibuKontoImport_Topal_Import___0__yyyy_MM_dd_, DateTime.Now);
                foreach (var cc in data.Accounts.Where(x=>!x.isInactiv))
                {
                    if (!FibuKonto.CheckHatDuplicateKontoNr(ll.key_Lohnlauf, cc.code, -1))
                    {
                        Logger.Debug("Importing account " + cc.code);
                        var fk = new FibuKontoStruct
                        {
                            key_konto = _fibuKontoDao.GetUniqueKey(),
                            fibukontonr = cc.code,
                            bemerkung = buchhaltungsjahr,
                            TopalID = cc.id
                        };
                        fk.SetBezeichnung(cc.name);
                        // A currencyFID of zero or less, an unknown currency or an empty ISO code
                        // leaves fk_waehrung unset for a new account, or unchanged for an existing
                        // one.
                        if (cc.currencyFID > 0)
                        {
                            Currency currency = data.Currencies.FirstOrDefault(x => x.id == cc.currencyFID);
                            if (!string.IsNullOrEmpty(currency?.isoCode))
                            {
                                fk.fk_waehrung = Waehrung.GetKeyFromKuerzel(currency?.isoCode);
                            }
                        }

                        _fibuKontoDao.Save(ll.key_Lohnlauf, fk);
                    }
                    else
                    {
                        Logger.Debug("Updating account " + cc.code);
                        // If no data is found despite the duplicate check, the account is skipped
                        // without being saved.
                        MIVORIO.BIZ.Model.FibuKontoStruct fk = FibuKonto.Data(ll.key_Lohnlauf, cc.code);
                        if (fk != null)
                        {
                            fk.bemerkung = buchhaltungsjahr;
                            fk.TopalID = cc.id;
                            fk.SetBezeichnung(cc.name);
                            if (cc.currencyFID > 0)
                            {
                                Currency currency = data.Currencies.FirstOrDefault(x => x.id == cc.currencyFID);
                                if (!string.IsNullOrEmpty(currency?.isoCode))
                                {
                                    fk.fk_waehrung = Waehrung.GetKeyFromKuerzel(currency?.isoCode);
                                }

                            }
                            _fibuKontoDao.Save(ll.key_Lohnlauf, fk);
                        }
                    }
                }

                Logger.Debug("Deleting unused accounts");
                // Only accounts with key_konto > 0 are considered, so entries with zero or
                // negative keys are never deleted here.
                List<FibuKontoStruct> accounts = _fibuKontoDao.DataList(ll.key_Lohnlauf).Where(x => x.key_konto > 0).ToList();
                foreach (MIVORIO.BIZ.Model.FibuKontoStruct account in accounts)
                {
                    TopalRest.Models.Account a = data.Accounts.FirstOrDefault(x => x.code == account.fibukontonr);
                    if (a == null || a.isInactiv)
                    {
                        Logger.Debug("Deleting account " + account.fibukontonr);
                        _fibuKontoDao.Delete(ll.key_Lohnlauf, account.key_konto);
                    }
                }
            }, false);
        }

        /// <summary>
        /// Imports active non-project cost centers in two sessions. The first creates or updates
        /// each entry and saves it. The second links parents using the remote group ids and deletes
        /// local entries that are missing remotely or inactive there.
        /// </summary>
        public void KostenStelleImport(LohnLaufStruct ll)
        {
            Logger.Debug("Importing costcenters ");
            ExecuteFibuAction(ll, data =>
            {
                using (Session session = new Session())
                {
                    DateTime now = DateTime.Now;
                    foreach (CostCenter c in data.CostCenters)
                    {
                        if (c.isInactive || c.isProject)
                            continue;

                        sal_kostenstellen kostenstelle;
                        // A new entry gets a key made from a fresh unique key and the payroll run;
                        // an existing one is loaded by its code in this session.
                        if (!Kostenstelle.CheckHatDuplicateKuerzel(ll.key_Lohnlauf, c.code, -1))
                        {
                            kostenstelle = new sal_kostenstellen(session);
                            kostenstelle.key = new KstKey()
                            {
                                key_kst = _kostenstelleDao.GetUniqueKey(),
                                fk_lohnlauf = ll.key_Lohnlauf
                            };
                        }
                        else
                        {
                            Logger.Debug("Updating CostCenter " + c.code);
                            kostenstelle = _kostenstelleDao.GetByKuerzel(session, ll.key_Lohnlauf, c.code);
                        }

                        // endstufe is 9 when the cost center has any methods, otherwise 0 for a
                        // group and 1 for others. For example, a group with one method still gets
                        // 9, because methods are checked first.
                        kostenstelle.endstufe = (c.methods.Count > 0) ? 9 : (c.isGroup ? 0 : 1);
                        kostenstelle.FK_Firma = Firma.StandardFirmaData(session);
                        kostenstelle.TopalID = c.id;
                        kostenstelle.TopalGUID = Guid.Empty;
                        kostenstelle.kstnr = c.code;
                        // Remark, from, to and insert dates are all set to the same now, and they
                        // are overwritten on updates too.
                        kostenstelle.bemerkungen = "Topal Import, " + now;
                        kostenstelle.fromdate = now;

                        kostenstelle.insertdate = now;
                        kostenstelle.todate = now;
                        kostenstelle.insertuser = SessionManager.Current.LoggedInUser.Loginname;
                        kostenstelle.insertmachine = Environment.MachineName;

                        // Only the name column for the user's language is written; the other
                        // language columns keep their values, and a language outside these four
                        // writes none.
                        switch (SessionManager.Current.LoggedInUser.Language)
                        {
                            case Language.DE:
                                kostenstelle.bezeichnung0 = c.name;
                                break;
                            case Language.FR:
                                kostenstelle.bezeichnung1 = c.name;
                                break;
                            case Language.IT:
                                kostenstelle.bezeichnung2 = c.name;
                                break;
                            case Language.EN:
                                kostenstelle.bezeichnung3 = c.name;
                                break;
                        }

                        kostenstelle.Save();
                    }
                }
                Logger.Debug("Updating tree structure");
                // A new session re-reads the entries saved above, so parents created in this run
                // can be found.
                using (Session session = new Session())
                {
                    List<sal_kostenstellen> kostenstellenList = _kostenstelleDao.Data(session,ll.key_Lohnlauf);
                    // Maps remote id to code to resolve groupId; duplicate ids would make
                    // ToDictionary throw.
                    Dictionary<int, string> idToCodeDict = data.CostCenters?.ToDictionary(x => x.id, y => y.code);

                    foreach (TopalRest.Models.CostCenter c in data.CostCenters)
                    {
                        if (c.isInactive || c.isProject)
                            continue;
                        sal_kostenstellen entry =
                            kostenstellenList.FirstOrDefault(x => x.kstnr == c.code);
                        if (entry != null)
                        {
                            // When groupId has no match, fk_parent is left as it was. When it
                            // matches but no local entry has the parent's code, fk_parent becomes
                            // -1.
                            if (idToCodeDict.TryGetValue(c.groupId,
                                    out string parentCode))
                            {
                                Logger.Debug("Kostenstelle " + entry.kstnr + " has Parent " + parentCode);
                                var parentEntry =
                                    kostenstellenList.FirstOrDefault(x =>
                                        x.kstnr == parentCode);
                                entry.fk_parent = parentEntry?.Id ?? -1;
                                entry.Save();
                            }
                        }
                    }
                    
                    // Entries are compared by trimmed kstnr against all remote cost centers,
                    // including projects, so a local entry matching an active project cost center
                    // is kept.
                    foreach (sal_kostenstellen c in Kostenstelle.DataList(ll.key_Lohnlauf, session))
                    {
                        TopalRest.Models.CostCenter cc = data.CostCenters.FirstOrDefault(x => x.code == c.kstnr.SecureTrim());
                        if (cc == null || cc.isInactive)
                        {
                            c.Delete();
                        }
                    }
                }
            }, false);
            Logger.Debug("Kostenstellen imported");

        }
        /// <summary>
        /// Shared entry point for the remote operations. With direct false, the TopalAktiv option
        /// must be set or FibuInterfaceInactiveException is thrown; every caller in this class
        /// passes false. It connects when no handle exists, otherwise it probes the connection and
        /// reconnects on failure. A connection error becomes a ManagedException. The client is then
        /// resolved and a new FibuDataCache is built on every call and passed to the action;
        /// exceptions from the action reach the caller.
        /// </summary>
        private void ExecuteFibuAction(LohnLaufStruct ll, Action<FibuDataCache> action, bool direct)
        {
            Logger.Debug("Executing Fibu Action");
            MIVORIO.BIZ.Model.OptionenStru optionen = _optionenDao.DataStru();
            if (!direct && !optionen.TopalAktiv)
            {
                throw new FibuInterfaceInactiveException();
            }

            if (FibuConnection?.Handle == null)
            {
                Logger.Debug("No connection found, connecting..");
                FibuConnection = Connect(optionen.TopalIP, optionen.TopalLogin, optionen.TopalPW, optionen.TopalSSL);
            }
            else
            {
                Logger.Debug("Connection found");
                if (!IsConnectionOk())
                {
                    Logger.Debug("Connection nok, reconnecting..");
                    Disconnect();
                    FibuConnection = Connect(optionen.TopalIP, optionen.TopalLogin, optionen.TopalPW, optionen.TopalSSL);
                }
            }

            if (FibuConnection.HasError)
            {
                throw new ManagedException(string.Format(Resources.RestFibuService_ExecuteFibuAction_Fibu_Verbindungsfehler__0___1_, FibuConnection.Error, FibuConnection.ErrorMessage));
            }
            
            TopalRest.Models.Client c = GetCurrentClient(optionen);
            // The cache is built per call from the provider, the resolved client and the payroll
            // run key; actions read accounts, cost centers, VAT codes, number ranges and
            // FiscalYearId from it.
            FibuDataCache data = new FibuDataCache(_connectionProvider, c,ll.key_Lohnlauf);
            action.Invoke(data);
        }

        /// <summary>
        /// A missing or empty client GUID in the options throws ManagedException; a GUID with no
        /// remote match throws ClientNotFoundException.
        /// </summary>
        private TopalRest.Models.Client GetCurrentClient(OptionenStru optionen)
        {
            if (!optionen.TopalGUID.HasValue || optionen.TopalGUID.Equals(Guid.Empty))
            {
                throw new ManagedException(Resources.RestFibuService_ExecuteFibuAction_Kein_Client_gesetzt_in_Fibu_Optionen);
            }

            if (!TryGetCurrentClient(optionen.TopalGUID.Value, out TopalRest.Models.Client selectedClient))
            {
                throw new ClientNotFoundException(optionen.TopalGUID);
            }
            return selectedClient;
        }

        private bool TryGetCurrentClient(Guid clientGuid,  out TopalRest.Models.Client client)
        {
            Logger.Debug($"Finding Client  by Guid: {clientGuid}");
            return TryGetCurrentClient(x => x.guid.Equals(clientGuid), out client);
        }

        /// <summary>
        /// Fetches the full client list on every call and takes the first match; a null list or no
        /// match returns false with client null.
        /// </summary>
        private bool TryGetCurrentClient(Func<TopalRest.Models.Client, bool> predicate, out TopalRest.Models.Client client)
        {
            client = null;
            List<TopalRest.Models.Client> clients = _connectionProvider.Get<List<TopalRest.Models.Client>>("clients");
            client = clients?.FirstOrDefault(predicate);
            return client != null;
        }

        /// <summary>
        /// Compares dates without time and returns the first fiscal year whose from/until range
        /// covers the date. A null fiscal-year list or no covering year throws
        /// FiscalYearNotFoundException with the date formatted as dd.MM.yyyy.
        /// </summary>
        private TopalRest.Models.FiscalYear GetFiscalYear(TopalRest.Models.Client client, DateTime abrechnungsdatum)
        {
            TopalRest.Models.FiscalYear fiscalYear = client.fiscalYears?.FirstOrDefault(x =>
                abrechnungsdatum.NoTime().InRange(x.dateFrom.NoTime(), x.dateUntil.NoTime()));
            
            if (fiscalYear == null)
            {
                throw new FiscalYearNotFoundException($"{abrechnungsdatum:dd.MM.yyyy}");
            }

            Logger.Debug($"Fiscal year set to {fiscalYear.name}:{fiscalYear.dateFrom:MM.yyyy}-{fiscalYear.dateUntil:MM.yyyy}");
            return fiscalYear;
        }
        /// <summary>
        /// Without a template, or when the record's wage type is not in _lohnarten, it returns
        /// LoaBez1 to LoaBez4 for DE, FR, IT and EN. Otherwise it renders the template with
        /// replacements built from the wage type, the payroll run and the language, using that
        /// language's culture. Any other language throws ArgumentOutOfRangeException.
        /// </summary>
        private string GetBezeichnung(Topal.RecordTopalFibu record, LohnLaufStruct ll, string textToRender, Language language)
        {
            if (textToRender.IsNullOrEmpty() || !_lohnarten.TryGetValue(record.Loa, out LoaStruct loa))
            {
                return language switch
                {
                    Language.DE => record.LoaBez1,
                    Language.FR => record.LoaBez2,
                    Language.IT => record.LoaBez3,
                    Language.EN => record.LoaBez4,
                    _ => throw new ArgumentOutOfRangeException(nameof(language), language, null)
                };
            }

            return this._templateServiceProvider.Get(TemplateType.Simple)
                .Parse(textToRender, new FibuExportModelDataModel { Lohnart = loa, Lohnlauf = ll, CurrentLanguage = language }.Replacements(),
                    CultureInfoProvider.ByLanguage(language).CI);
        }

        
        /// <summary>
        /// Asks the service to compute the VAT posting for the code found in the cache. Amounts are
        /// formatted with the invariant culture so the query always uses a dot as decimal
        /// separator, for example 1234.5 and not 1234,5. Every caller in this class passes the
        /// posting amount as both gross values and false for inclusive.
        /// </summary>
        private Posting FillVatPosting(Posting p,FibuDataCache cache, string mwstcode, decimal grossAmount, decimal grossFcAmount, bool isInklusive)
        {

            VAT vat = cache.FindVATByCode( mwstcode);

            if (vat == null) return  new Posting();
            string endpointString =
                $"clients/{cache.Client.id}/fiscalYears/{cache.FiscalYearId}/vatPosting";
            // The service computes the VAT split. Account, contra account, side, text and free code
            // are then copied from the original posting, while the amounts come from the service.
            string urlString= $"?vatCode={vat.code}&grossFcAmount={grossFcAmount.ToString(System.Globalization.CultureInfo.InvariantCulture)}&grossAmount={grossAmount.ToString(System.Globalization.CultureInfo.InvariantCulture)}&isInclusive={isInklusive}";
            Posting vatPosting = _connectionProvider.Get<Posting>(endpointString + urlString);
            vatPosting.accountFID = p.accountFID;
            vatPosting.contraAccountFID = p.contraAccountFID;
            vatPosting.isDebit = p.isDebit;
            vatPosting.text = p.text;
            vatPosting.freeCode = p.freeCode;

            return vatPosting;
        }

        /// <summary>
        /// Probes the connection by fetching the client list; any exception counts as a broken
        /// connection, and the result itself is ignored.
        /// </summary>
        private bool IsConnectionOk()
        {
            try
            {
                _connectionProvider.Get<List<TopalRest.Models.Client>>("clients");
                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }


    }
}
