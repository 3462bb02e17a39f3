/*
 * Connects to the accounting server through the TopalServerAPI Manager and uses that connection
 * for two kinds of work: booking a payroll run as one transaction, and copying accounts, cost
 * centers, views, VAT codes and number ranges into the local database. Every public method except
 * Connect and Disconnect passes its work as a delegate to ExecuteFibuAction. That method reads the
 * Fibu options, connects when no handle is stored, selects the configured client and the fiscal
 * year that holds the payroll run's settlement date, and only then calls the delegate with the
 * Manager. The connection is kept in FibuConnection and reused across calls until Disconnect
 * clears it. The imports insert or update local rows by code from the server's records, then
 * delete local rows whose code the server no longer finds (or, for accounts, views and cost
 * centers, marks inactive).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Commons;
using Commons.API.i18n;
using Commons.Exceptions;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Payroll.EmailService.API;
using Payroll.EmailService.Enums;
using Payroll.EmailService.TemplateEngine;
using MIVORIO.BIZ.Dao;
using MIVORIO.BIZ.Fibu.API;
using MIVORIO.BIZ.Model;
using MIVORIO.BIZ.Properties;
using StructureMap;
using TopalClient;
using TopalServerAPI;
using TopalTypes;
using Extensions = Commons.Extensions;

namespace MIVORIO.BIZ.Fibu.Com
{
    using Version = System.Version;
    using IClient = MIVORIO.BIZ.Fibu.API.IClient;
    using INumRange = MIVORIO.BIZ.Fibu.API.INumRange;
    using IFiscalYear = TopalTypes.IFiscalYear;
    using Manager = TopalServerAPI.Manager;
    /// <summary>
    /// Keeps one FibuConnection as instance state, so all methods on an instance share the login,
    /// and each call goes through ExecuteFibuAction to set the client and fiscal year on that
    /// shared Manager again.
    /// </summary>
    [Singleton]
    public class DllFibuService : IFibuService
    {
        private static readonly NLog.ILogger Logger = NLog.LogManager.GetCurrentClassLogger();
        private static readonly Version MinFibuVersion = new(9, 1, 0, 0);
        /// <summary>
        /// Folder under the Windows directory where the .NET Framework 4 global assembly cache
        /// keeps its assemblies; Connect searches it for FIBU_SAPI_DLL to read the installed client
        /// version.
        /// </summary>
        private static readonly string FIBU_GAC_LOCATION = Environment.GetFolderPath(Environment.SpecialFolder.Windows) + "\\Microsoft.NET\\assembly\\";
        /// <summary>
        /// Assembly name handed to AssemblyUtils.FindAssemblyVersion together with
        /// FIBU_GAC_LOCATION.
        /// </summary>
        private const string FIBU_SAPI_DLL = "TOPAL SAPI";
        private readonly Optionen _optionenDao;
        private readonly IConfigDao _configDao;
        private readonly Lohnart _lohnartDao;
        private readonly ITemplateServiceProvider _templateServiceProvider;
        /// <summary>
        /// Wage types keyed by Key_Lohnart. They are rebuilt at the start of each VerbucheInTopal
        /// action and read by GetBezeichnung, so GetBezeichnung only gives template texts after
        /// that rebuild. Two wage types with the same key would make ToDictionary throw and stop
        /// the booking.
        /// </summary>
        private Dictionary<int, LoaStruct> _lohnarten;

        public DllFibuService(Optionen optionenDao, IConfigDao configDao, Lohnart lohnartDao)
        {
            _configDao = configDao;
            _lohnartDao = lohnartDao;
            _optionenDao = optionenDao;
            // Created here rather than received through the constructor; GetBezeichnung takes its
            // Simple template engine to render the booking text.
            _templateServiceProvider = new TemplateServiceProvider();
        }

        /// <summary>
        /// Last result of Connect, whether success or failure. ExecuteFibuAction reuses it while
        /// Handle is non-null and calls Connect again when it is null, and Disconnect sets it to
        /// null.
        /// </summary>
        public FibuConnection FibuConnection { get; private set; }

        /// <summary>
        /// Returns a FibuConnection for one of four outcomes and stores the same object in
        /// FibuConnection. An exception while creating the Manager or reading the assembly version
        /// gives CLIENT_UNAVAILABLE. An installed version not above MinFibuVersion gives
        /// VERSION_MISMATCH. A failed Login gives CONNECTION_ERROR with the server's text.
        /// Otherwise the Handle is the logged-in Manager. Only the first two steps are inside the
        /// try block, so an exception thrown by SetParam or Login reaches the caller instead of
        /// becoming a FibuConnection.
        /// </summary>
        public FibuConnection Connect(string url, string user, string pw, bool useSsl)
        {
            Manager manager;
            string error;
            try
            {
                // Any exception from this constructor or from the version lookup below ends in the
                // catch block and is reported as CLIENT_UNAVAILABLE, with message, stack trace and
                // inner exception written to the debug log.
                manager = new Manager();
                DllFibuService.Logger.Debug("Fibu Client found");
                var version = Commons.AssemblyUtils.FindAssemblyVersion(FIBU_SAPI_DLL, FIBU_GAC_LOCATION);
                if (version <= DllFibuService.MinFibuVersion)
                {
                    DllFibuService.Logger.Debug(string.Format("Fibu - Client Versionsfehler, erwartet > {0} gefunden: {1}", MinFibuVersion, version));
                    // A refused version leaves Handle null, so the next ExecuteFibuAction calls
                    // Connect again and repeats the check.
                    FibuConnection = new FibuConnection
                    {
                        Error = ConnectionError.VERSION_MISMATCH,
                        ErrorMessage = string.Format(Resources.DllFibuService_Connect_Fibu___Client_Versionsfehler__erwartet____0__gefunden___1_, MinFibuVersion, version),
                        Handle = null
                    };

                    return FibuConnection;
                }
            }
            catch (Exception e)
            {
                DllFibuService.Logger.Debug("Fibu Client not found:" + e.Message + Environment.NewLine + e.StackTrace + Environment.NewLine + e.InnerException?.Message + e.InnerException?.StackTrace);
                FibuConnection = new FibuConnection
                {
                    Error = ConnectionError.CLIENT_UNAVAILABLE,
                    ErrorMessage = Resources.DllFibuService_Connect_Fibu_Client_wurde_nicht_gefunden,
                    Handle = null
                };

                return FibuConnection;
            }

            manager.SetParam("isAPILogin", "<API_LOGIN_KEY>"); //isApi
            manager.UseSSL = useSsl;
            // Login reports failure through its return value and the out error text. That text is
            // logged and becomes ErrorMessage, which ExecuteFibuAction puts into the exception the
            // caller sees.
            if (manager.Login(url, user, pw, out error))
            {
                FibuConnection = new FibuConnection
                {
                    Error = null,
                    ErrorMessage = null,
                    Handle = manager
                };

                return FibuConnection;
            }

            DllFibuService.Logger.Debug("Cannot get connection to Fibu:" + error);
            FibuConnection = new FibuConnection
            {
                Error = ConnectionError.CONNECTION_ERROR,
                ErrorMessage = error,
                Handle = null
            };

            return FibuConnection;
        }

        /// <summary>
        /// Does nothing when there is no connection or the handle is not a Manager. After a
        /// disconnect FibuConnection is cleared, so the next action connects again.
        /// </summary>
        public void Disconnect()
        {
            Manager manager = FibuConnection?.Handle as Manager;
            if (manager == null)
            {
                return;
            }

            DllFibuService.Logger.Debug("Disconnecting Fibu");
            manager.Disconnect(false);
            FibuConnection = null;
        }

        /// <summary>
        /// Lists the server's clients as Client objects holding only GUID and Name. With direct set
        /// to true, ExecuteFibuAction skips the interface-active, client-GUID, client and
        /// fiscal-year checks, so the list can be read while the options name no client. The run
        /// from Lohnlauf.GetAktuellerLohnlauf(-1) still supplies the settlement date used for
        /// fiscal-year selection when a GUID is set.
        /// </summary>
        public List<IClient> GetClients(bool direct = false)
        {
            DllFibuService.Logger.Debug("Getting Clients");
            List<IClient> retVal = new();
            // Manager.Clients is read after ExecuteFibuAction has already called LoadClients on
            // the same Manager, so no separate load is made here.
            ExecuteFibuAction(Lohnlauf.GetAktuellerLohnlauf(-1), manager => { retVal.AddRange(manager.Clients.Cast<TopalServerAPI.IClient>().Select(c => new Client { GUID = c.GUID, Name = c.Name })); }, direct);

            return retVal;
        }

        /// <summary>
        /// Returns the number ranges of the given client, which need not be the client in the
        /// options. ExecuteFibuAction first selects the configured client and fiscal year. This
        /// action then switches the Manager's global client to the one whose GUID equals
        /// client.GUID and loads the ranges for it.
        /// </summary>
        public List<INumRange> GetNumRanges(IClient client, bool direct = false)
        {
            DllFibuService.Logger.Debug("Getting NumRanges");
            List<INumRange> retVal = new();
            ExecuteFibuAction(Lohnlauf.GetAktuellerLohnlauf(-1), manager =>
            {
                TopalServerAPI.IClient selectedClient = null;
                // The loop does not stop at a match, so if several clients carried the same GUID
                // the last one would be used.
                foreach (TopalServerAPI.IClient mClient in manager.Clients)
                {
                    if (mClient.GUID.Equals(client.GUID))
                    {
                        selectedClient = mClient;
                    }
                }

                // A GUID the server does not list ends the action with ClientNotFoundException,
                // and the caller gets no list.
                if (selectedClient == null)
                {
                    throw new FibuExceptions.ClientNotFoundException(client.GUID);
                }

                manager.SetGlobalClient(selectedClient);
                manager.LoadNumRanges();
                foreach (TopalServerAPI.INumRange n in manager.NumRanges)
                {
                    // Each server range is copied field by field into a local NumRange, and
                    // callers receive these copies rather than the server's objects.
                    retVal.Add(new NumRange
                    {
                        Name = n.Name,
                        CurrNum = n.CurrNum,
                        Code = n.Code,
                        FiscalYearFID = n.FiscalYearFID,
                        ID = n.ID,
                        IsDefault = n.IsDefault,
                        StartNum = n.StartNum
                    });
                }
            }, direct);

            return retVal;
        }

        /// <summary>
        /// Deletes the transaction whose document number FibuConfigBasis holds for the run, then
        /// stores -1 there. A stored number of 0 or less means nothing is booked, and the action
        /// does nothing. A non-zero error code from lookup or delete throws a ManagedException with
        /// the server's message and leaves the stored number as it was. Every call that does not
        /// throw returns -1. Unlike GetClients it always passes direct as false, so all option
        /// checks apply.
        /// </summary>
        public int DeleteBelegTopal(LohnLaufStruct ll)
        {
            DllFibuService.Logger.Debug("Deleting Beleg");
            ExecuteFibuAction(ll, manager =>
              {
                  var belegnummer = FibuConfigBasis.GetBelegNr(ll.key_Lohnlauf);
                  if (belegnummer > 0)
                  {
                      // FindTransaction returns 0 on success. The transaction it yields can still
                      // be null; then result stays 0, nothing is deleted on the server and only
                      // the stored number is reset below.
                      var findErr = manager.FindTransaction(belegnummer, out ITransaction findTransaction);
                      if (findErr != 0)
                      {
                          throw new ManagedException(string.Format(Resources.FibuSandbox_DeleteBelegTopal_, manager.GetErrorMessage(findErr)));
                      }

                      int result = findErr;
                      if (findTransaction != null)
                      {
                          result = manager.DeleteTransaction(findTransaction);
                      }

                      if (result != 0)
                      {
                          throw new ManagedException(string.Format(Resources.FibuSandbox_DeleteBelegTopal_, manager.GetErrorMessage(result)));
                      }

                      // Storing -1 marks the run as no longer booked; VerbucheInTopal writes a new
                      // DocNum to the same place, and this method's > 0 check reads it.
                      FibuConfigBasis.Save(ll.key_Lohnlauf, -1);
                  }
              }, false);
            return -1;
        }

        /// <summary>
        /// Books all detail rows of the payroll run as one transaction in number range NumKreisID
        /// with document type beleggruppe, stores its DocNum for the run and returns it.
        /// ExecuteFibuAction either runs the action or throws, so a normal return always carries
        /// the saved DocNum. Errors arrive as exceptions. progressAction may be null; it receives
        /// (current row, row count, message).
        /// </summary>
        public int VerbucheInTopal(LohnLaufStruct ll, int NumKreisID, string beleggruppe, Action<int, int, string> progressAction)
        {
            var retVal = -1;
            ExecuteFibuAction(ll, manager =>
                                  {
                                      var language = SessionManager.Current.LoggedInUser.Language;
                                      // A missing config entry gives a null bookingText, and
                                      // GetBezeichnung then returns the wage type label in the
                                      // user's language instead of a rendered template.
                                      var bookingText = _configDao.GetModel(ConfigKeys.FaBookingTextKey)?.Value;
                                      // GetBezeichnung looks rows up in this dictionary, so it is
                                      // filled before the row loop starts and again on every
                                      // booking.
                                      _lohnarten = _lohnartDao.GetDataStruct().ToDictionary(x => x.Key_Lohnart);
                                      progressAction?.Invoke(0, 0, Resources.FibuSandbox_VerbucheInTopal_Verbuchung_in_Topal_gestartet__);
                                      // Accounts are loaded once, before the FindAccountID calls
                                      // made for every row below.
                                      manager.LoadAccounts();
                                      // One transaction gathers the postings of every row and is
                                      // sent to the server only after the loop. TransactionTypeFID
                                      // is fixed at 2; the number range and document type come
                                      // from the arguments.
                                      ITransaction record = new Transaction
                                      {
                                          TransactionTypeFID = 2,
                                          NumRangeFID = NumKreisID,
                                          DocType = beleggruppe
                                      };
                                      // Rows come from Topal.FibuDetail for the run. An empty
                                      // result throws a ManagedException before any posting is
                                      // built, so nothing reaches the server.
                                      var backendRecord = Topal.FibuDetail(ll.key_Lohnlauf);
                                      if (backendRecord.Count == 0) throw new ManagedException(string.Format(Resources.FibuSandbox_VerbucheInTopal_, Resources.KeineDaten));
                                      // Counting starts at 1. With three rows, the calls after the
                                      // initial (0, 0, ...) are (1, 3), (2, 3) and (3, 3), each
                                      // made before its row is processed.
                                      var count = 1;
                                      foreach (var row in backendRecord)
                                      {
                                          progressAction?.Invoke(count++, backendRecord.Count, Resources.FibuAPI_Verbuchungluft);
                                          // vatCode stays empty when the run has no VAT config for
                                          // the row's wage type, or when the Mwst lookup returns
                                          // null. Then no posting of the row gets VAT. vatCode is
                                          // only set when mwstConfig is non-null, so the MWSTSoll
                                          // reads below cannot meet a null config.
                                          var mwstConfig = FibuConfigLoa.GetMWSTLoaConfig(ll.key_Lohnlauf, row.Loa);
                                          var vatCode = string.Empty;
                                          if (mwstConfig != null)
                                          {
                                              vatCode = Mwst.GetMWST(mwstConfig.MWSTCodeKey)?.Code;
                                          }

                                          // The transit account comes from the run's base
                                          // configuration and is read again for every row; a blank
                                          // value sends every row to the else branch.
                                          var durchlaufKonto = FibuConfigBasis.GetDurchlaufsKonto(ll.key_Lohnlauf);
                                          // Both branches build the same postings and differ only
                                          // in the order they are added. When the debit account
                                          // equals the non-blank transit account, the credit
                                          // posting and its cost-center and view postings come
                                          // first, then the debit side. Otherwise the debit side
                                          // comes first. Each row adds two to six postings.
                                          if (row.TopalSoll == durchlaufKonto
                                              && !string.IsNullOrWhiteSpace(durchlaufKonto))
                                          {
                                              // DocDate is overwritten for each row in both
                                              // branches, so the saved transaction carries the
                                              // date of the last row.
                                              record.DocDate = row.Datum;
                                              // Debit posting: account TopalSoll, contra account
                                              // TopalHaben, row amount as decimal, text from
                                              // GetBezeichnung and free code from GetFreeText.
                                              var posting = new Posting
                                              {
                                                  AccountFID = manager.FindAccountID(row.TopalSoll),
                                                  ContraAccountFID = manager.FindAccountID(row.TopalHaben),
                                                  Amount = Convert.ToDecimal(row.Betrag),
                                                  IsDebit = true,
                                                  Text = GetBezeichnung(row, ll, bookingText, language),
                                                  FreeCode=GetFreeText(row)
                                              };
                                              // MWSTSoll 1 puts the VAT on the debit posting and 0
                                              // on the credit posting; any other value adds none.
                                              // When FindVAT does not know the code, the posting
                                              // is kept without VAT and no error is raised.
                                              if (!string.IsNullOrWhiteSpace(vatCode) && mwstConfig.MWSTSoll == 1)
                                              {
                                                  var vat = manager.FindVAT(vatCode);
                                                  if (vat != null)
                                                  {
                                                      manager.FillVATPostingAmount(posting, vat, posting.Amount, posting.Amount);
                                                  }
                                              }

                                              // Credit mirror of the debit posting: accounts
                                              // swapped, same amount and text, no free code.
                                              var posting2 = new Posting
                                              {
                                                  AccountFID = manager.FindAccountID(row.TopalHaben),
                                                  ContraAccountFID = manager.FindAccountID(row.TopalSoll),
                                                  Amount = Convert.ToDecimal(row.Betrag),
                                                  IsDebit = false,
                                                  Text = posting.Text
                                              };
                                              if (!string.IsNullOrWhiteSpace(vatCode) && mwstConfig.MWSTSoll == 0)
                                              {
                                                  var vat = manager.FindVAT(vatCode);
                                                  if (vat != null)
                                                  {
                                                      manager.FillVATPostingAmount(posting2, vat, posting2.Amount, posting2.Amount);
                                                  }
                                              }

                                              // Transit branch: the credit posting and its extra
                                              // postings are added before the debit side.
                                              record.Postings.Add(posting2);
                                              if (!string.IsNullOrWhiteSpace(row.TopalKstHaben))
                                              {
                                                  // Extra posting with PostingTypeFID 8 that repeats
                                                  // the credit posting's account, text, side and
                                                  // amount and carries the cost center
                                                  // FindCostCenterID returns for TopalKstHaben.
                                                  IPosting kstPosting = new Posting
                                                  {
                                                      AccountFID = posting2.AccountFID,
                                                      Text = posting2.Text,
                                                      IsDebit = posting2.IsDebit,
                                                      Amount = posting2.Amount,
                                                      PostingTypeFID = 8,
                                                      CostCenterFID = manager.FindCostCenterID(row.TopalKstHaben)
                                                  };
                                                  record.Postings.Add(kstPosting);
                                              }
                                              if (!string.IsNullOrWhiteSpace(row.TopalSichtHaben))
                                              {
                                                  // Same as the cost-center posting above, but for the
                                                  // view code TopalSichtHaben, which is also resolved
                                                  // with FindCostCenterID.
                                                  IPosting sichtPosting = new Posting
                                                  {
                                                      AccountFID = posting2.AccountFID,
                                                      Text = posting2.Text,
                                                      IsDebit = posting2.IsDebit,
                                                      Amount = posting2.Amount,
                                                      PostingTypeFID = 8,
                                                      CostCenterFID = manager.FindCostCenterID(row.TopalSichtHaben)
                                                  };
                                                  record.Postings.Add(sichtPosting);
                                              }

                                              // The debit posting and its cost-center and view
                                              // postings follow the credit side in this branch.
                                              record.Postings.Add(posting);
                                              if (!string.IsNullOrWhiteSpace(row.TopalKstSoll))
                                              {
                                                  IPosting kstPosting = new Posting
                                                  {
                                                      AccountFID = posting.AccountFID,
                                                      Text = posting.Text,
                                                      IsDebit = posting.IsDebit,
                                                      Amount = posting.Amount,
                                                      PostingTypeFID = 8,
                                                      CostCenterFID = manager.FindCostCenterID(row.TopalKstSoll)
                                                  };
                                                  record.Postings.Add(kstPosting);
                                              }
                                              if (!string.IsNullOrWhiteSpace(row.TopalSichtSoll))
                                              {
                                                  IPosting sichtPosting = new Posting
                                                  {
                                                      AccountFID = posting.AccountFID,
                                                      Text = posting.Text,
                                                      IsDebit = posting.IsDebit,
                                                      Amount = posting.Amount,
                                                      PostingTypeFID = 8,
                                                      CostCenterFID = manager.FindCostCenterID(row.TopalSichtSoll)
                                                  };
                                                  record.Postings.Add(sichtPosting);
                                              }
                                          }
                                          else
                                          {
                                              // Example: amount 1200 with TopalSoll 5000,
                                              // TopalHaben 2000, TopalKstSoll set and no other
                                              // codes gives three postings in this order: debit on
                                              // 5000 for 1200, its cost-center posting for 1200,
                                              // then credit on 2000 for 1200.
                                              record.DocDate = row.Datum;

                                              var posting = new Posting
                                              {
                                                  AccountFID = manager.FindAccountID(row.TopalSoll),
                                                  ContraAccountFID = manager.FindAccountID(row.TopalHaben),
                                                  Amount = Convert.ToDecimal(row.Betrag),
                                                  IsDebit = true,
                                                  Text = GetBezeichnung(row, ll, bookingText, language),
                                                  FreeCode = GetFreeText(row)
                                              };
                                              if (!string.IsNullOrWhiteSpace(vatCode) && mwstConfig.MWSTSoll == 1)
                                              {
                                                  var vat = manager.FindVAT(vatCode);
                                                  if (vat != null)
                                                  {
                                                      manager.FillVATPostingAmount(posting, vat, posting.Amount, posting.Amount);
                                                  }
                                              }

                                              var posting2 = new Posting
                                              {
                                                  AccountFID = manager.FindAccountID(row.TopalHaben),
                                                  ContraAccountFID = manager.FindAccountID(row.TopalSoll),
                                                  Amount = Convert.ToDecimal(row.Betrag),
                                                  IsDebit = false,
                                                  Text = posting.Text
                                              };
                                              if (!string.IsNullOrWhiteSpace(vatCode) && mwstConfig.MWSTSoll == 0)
                                              {
                                                  var vat = manager.FindVAT(vatCode);
                                                  if (vat != null)
                                                  {
                                                      manager.FillVATPostingAmount(posting2, vat, posting2.Amount, posting2.Amount);
                                                  }
                                              }

                                              // Normal branch: the debit posting and its extra
                                              // postings are added before the credit side.
                                              record.Postings.Add(posting);
                                              if (!string.IsNullOrWhiteSpace(row.TopalKstSoll))
                                              {
                                                  IPosting kstPosting = new Posting
                                                  {
                                                      AccountFID = posting.AccountFID,
                                                      Text = posting.Text,
                                                      IsDebit = posting.IsDebit,
                                                      Amount = posting.Amount,
                                                      PostingTypeFID = 8,
                                                      CostCenterFID = manager.FindCostCenterID(row.TopalKstSoll)
                                                  };
                                                  record.Postings.Add(kstPosting);
                                              }
                                              if (!string.IsNullOrWhiteSpace(row.TopalSichtSoll))
                                              {
                                                  IPosting sichtPosting = new Posting
                                                  {
                                                      AccountFID = posting.AccountFID,
                                                      Text = posting.Text,
                                                      IsDebit = posting.IsDebit,
                                                      Amount = posting.Amount,
                                                      PostingTypeFID = 8,
                                                      CostCenterFID = manager.FindCostCenterID(row.TopalSichtSoll)
                                                  };
                                                  record.Postings.Add(sichtPosting);
                                              }

                                              // The credit side and its cost-center and view
                                              // postings close the row in this branch.
                                              record.Postings.Add(posting2);
                                              if (!string.IsNullOrWhiteSpace(row.TopalKstHaben))
                                              {
                                                  IPosting kstPosting = new Posting
                                                  {
                                                      AccountFID = posting2.AccountFID,
                                                      Text = posting2.Text,
                                                      IsDebit = posting2.IsDebit,
                                                      Amount = posting2.Amount,
                                                      PostingTypeFID = 8,
                                                      CostCenterFID = manager.FindCostCenterID(row.TopalKstHaben)
                                                  };
                                                  record.Postings.Add(kstPosting);
                                              }
                                              if (!string.IsNullOrWhiteSpace(row.TopalSichtHaben))
                                              {
                                                  IPosting sichtPosting = new Posting
                                                  {
                                                      AccountFID = posting2.AccountFID,
                                                      Text = posting2.Text,
                                                      IsDebit = posting2.IsDebit,
                                                      Amount = posting2.Amount,
                                                      PostingTypeFID = 8,
                                                      CostCenterFID = manager.FindCostCenterID(row.TopalSichtHaben)
                                                  };
                                                  record.Postings.Add(sichtPosting);
                                              }
                                          }
                                      }

                                      // The whole transaction is saved in one call. A non-zero
                                      // error code throws, and nothing is stored for the run, so
                                      // DeleteBelegTopal still sees the previous number.
                                      var saveErr = manager.SaveTransaction(record);
                                      if (saveErr != 0)
                                      {
                                          throw new ManagedException(string.Format(Resources.FibuSandbox_VerbucheInTopal_, manager.GetErrorMessage(saveErr)));
                                      }

                                      // DocNum is read from the record after SaveTransaction.
                                      // Storing it for the run lets DeleteBelegTopal find and
                                      // remove this booking later.
                                      FibuConfigBasis.Save(ll.key_Lohnlauf, record.DocNum);
                                      retVal = record.DocNum;
                                  }, false);
            return retVal;
        }

        /// <summary>
        /// Loads the number ranges of the client named in the options, after ExecuteFibuAction has
        /// selected that client and the fiscal year of the current payroll run, and returns them as
        /// local NumRange copies. direct is false, so an inactive interface or missing client GUID
        /// throws before anything is loaded.
        /// </summary>
        public List<INumRange> GetNumRangesInFiscalYear()
        {
            List<INumRange> retVal = new();
            ExecuteFibuAction(Lohnlauf.GetAktuellerLohnlauf(-1), manager =>
            {
                manager.LoadNumRanges();
                // retVal is replaced rather than filled, so the list built inside the delegate is
                // what the method returns.
                retVal = manager.NumRanges.Cast<TopalServerAPI.NumRange>().Select(n => new NumRange
                {
                    ID = n.ID,
                    Code = n.Code,
                    Name = n.Name,
                    CurrNum = n.CurrNum,
                    FiscalYearFID = n.FiscalYearFID,
                    IsDefault = n.IsDefault,
                    StartNum = n.StartNum
                }).Cast<INumRange>().ToList();
            }, false);
            return retVal;
        }

        /// <summary>
        /// Copies every VAT code from the server into sal_mwst records, then deletes the local
        /// records whose code FindVAT no longer finds. This import has no inactive filter: every
        /// code the server lists is written.
        /// </summary>
        public void ImportMwst()
        {
            ExecuteFibuAction(Lohnlauf.GetAktuellerLohnlauf(-1), manager =>
                                                                 {
                                                                     manager.LoadVATCodes();
                                                                     foreach (VAT vat in manager.VATCodes)
                                                                     {
                                                                         // Mwst.GetByVatCode supplies the local records with
                                                                         // the same code; AddFromTopal updates the first of
                                                                         // them or creates a new record.
                                                                         AddFromTopal(Mwst.GetByVatCode(vat.Code), vat);
                                                                     }

                                                                     // This pass runs after the copy loop, so records
                                                                     // just written are also checked. They stay, because
                                                                     // their codes came from the server.
                                                                     foreach (sal_mwst mwst in Mwst.DataList())
                                                                     {
                                                                         if (manager.FindVAT(mwst.Code) == null)
                                                                         {
                                                                             mwst.Delete();
                                                                         }
                                                                     }
                                                                 }, false);
        }

        /// <summary>
        /// Imports the server's active project cost centers as view entries of type sicht for the
        /// run. Entries whose code already exists are updated, others are created, each with the
        /// server ID, GUID, name, comment and date range. Entries the server no longer finds or
        /// marks inactive are then deleted.
        /// </summary>
        public void ImportSichten(LohnLaufStruct ll, Sichten sicht)
        {
            ExecuteFibuAction(ll, manager =>
                                  {
                                      manager.LoadCostCenters();
                                      foreach (CostCenter kr in manager.CostCenters)
                                      {
                                          // Inactive centers and centers that are not projects are
                                          // skipped; KostenStelleImport takes the non-project
                                          // centers instead.
                                          if (kr.IsInactive || !kr.IsProject)
                                          {
                                              continue;
                                          }

                                          if (!KstSichten.CheckHatDuplicateKuerzel(ll.key_Lohnlauf, kr.Code, -1, sicht))
                                          {
                                              KstSichten.Neu(ll.key_Lohnlauf, kr.Code, kr.ID, kr.Guid, kr.Name, kr.Comment, kr.StartDate, kr.EndDate, sicht);
                                          }
                                          else
                                          {
                                              KstSichten.Update(ll.key_Lohnlauf, kr.Code, kr.ID, kr.Guid, kr.Name, kr.Comment, kr.StartDate, kr.EndDate, sicht);
                                          }
                                      }

                                      var kstSichten = new KstSichten();
                                      // Cleanup covers every entry KstSichten.DataList returns for
                                      // the run. The stored kstnr is trimmed with SecureTrim
                                      // before the server lookup.
                                      foreach (var item in KstSichten.DataList(ll.key_Lohnlauf))
                                      {
                                          ICostCenter mkr = manager.FindCostCenter(item.kstnr.SecureTrim());
                                          if (mkr == null || mkr.IsInactive)
                                          {
                                              item.Delete();
                                          }
                                      }
                                  }, false);
        }

        /// <summary>
        /// Imports the server's active accounts as FibuKonto rows of the run. New codes are
        /// inserted with a fresh key, existing ones get the name, remark, server GUID and ID and,
        /// when set, the currency. Local accounts the server no longer finds or marks inactive are
        /// then deleted.
        /// </summary>
        public void FibuKontoImport(LohnLaufStruct ll)
        {
            ExecuteFibuAction(ll, manager =>
                                  {
                                      manager.LoadAccounts();
                                      IData accounts = manager.Accounts;
                                      FibuKonto fk = new();
                                      // The remark with the current time is built once, so every
                                      // account inserted or updated in one import carries the same
                                      // text.
                                      var bemerkung = string.Format(Resources.FibuSandbox_FibuKontoImport_Topal_Import___0__yyyy_MM_dd_, DateTime.Now);
                                      foreach (Account item in accounts)
                                      {
                                          if (item.IsInactiv)
                                          {
                                              continue;
                                          }

                                          if (!FibuKonto.CheckHatDuplicateKontoNr(ll.key_Lohnlauf, item.Code, -1))
                                          {
                                              FibuKontoStruct model = new()
                                              {
                                                  key_konto = fk.GetUniqueKey(null),
                                                  fibukontonr = item.Code,
                                                  bemerkung = bemerkung,
                                                  TopalGUID = item.Guid,
                                                  TopalID = item.ID
                                              };
                                              model.SetBezeichnung(item.Name);
                                              // The currency is set only when the server gives a
                                              // code; otherwise fk_waehrung keeps its value (unset
                                              // for new rows).
                                              if (!string.IsNullOrWhiteSpace(item.CurrencyCode))
                                              {
                                                  model.fk_waehrung = Waehrung.GetKeyFromKuerzel(item.CurrencyCode);
                                              }

                                              fk.Save(ll.key_Lohnlauf, model);
                                          }
                                          else
                                          {
                                              // An account reported as existing but not returned
                                              // by FibuKonto.Data is skipped rather than created
                                              // again.
                                              FibuKontoStruct model = FibuKonto.Data(ll.key_Lohnlauf, item.Code);
                                              if (model == null)
                                              {
                                                  continue;
                                              }

                                              model.bemerkung = bemerkung;
                                              model.TopalGUID = item.Guid;
                                              model.TopalID = item.ID;
                                              model.SetBezeichnung(item.Name);
                                              if (!string.IsNullOrWhiteSpace(item.CurrencyCode))
                                              {
                                                  model.fk_waehrung = Waehrung.GetKeyFromKuerzel(item.CurrencyCode);
                                              }

                                              fk.Save(ll.key_Lohnlauf, model);
                                          }
                                      }

                                      // Local rows with key_konto 0 or less are never deleted. The
                                      // others are removed when FindAccount does not find their
                                      // code or reports it inactive.
                                      var fibuKonto = new FibuKonto();
                                      foreach (var item in fibuKonto.DataList(ll.key_Lohnlauf))
                                      {
                                          if (item.key_konto <= 0)
                                          {
                                              continue;
                                          }

                                          IAccount ikt = manager.FindAccount(item.fibukontonr);
                                          if (ikt == null || ikt.IsInactiv)
                                          {
                                              fibuKonto.Delete(ll.key_Lohnlauf, item.key_konto);
                                          }
                                      }
                                  }, false);
        }

        /// <summary>
        /// Imports the server's active non-project cost centers into sal_kostenstellen for the run
        /// in two XPO sessions. The first session inserts or updates one record per center. The
        /// second loads the run's records for the current firm, links each child to its parent
        /// record through the server's GroupID, and deletes records whose code the server no longer
        /// finds or marks inactive.
        /// </summary>
        public void KostenStelleImport(LohnLaufStruct lohnlauf)
        {
            ExecuteFibuAction(lohnlauf, manager =>
                                        {
                                            manager.LoadCostCenters();
                                            // The double cast goes through object, so it is
                                            // checked only at run time against the actual type of
                                            // CostCenters. The resulting list is enumerated in
                                            // both passes and turned into a dictionary.
                                            List<CostCenter> kostCenters = (List<CostCenter>)(object)manager.CostCenters;
                                            using (Session ss = new())
                                            {
                                                Kostenstelle kst = new();
                                                // One timestamp serves the remark and all three date
                                                // fields of every record in this import.
                                                var now = DateTime.Now;
                                                foreach (CostCenter c in kostCenters)
                                                {
                                                    // Projects are left to ImportSichten; only active
                                                    // non-project centers are written here.
                                                    if (c.IsInactive || c.IsProject)
                                                    {
                                                        continue;
                                                    }

                                                    sal_kostenstellen record;
                                                    if (!Kostenstelle.CheckHatDuplicateKuerzel(lohnlauf.key_Lohnlauf, c.Code, -1))
                                                    {
                                                        DllFibuService.Logger.Debug("Adding CostCenter " + c.Code);
                                                        // New records get a key from GetUniqueKey combined
                                                        // with the run; existing ones are loaded by code in
                                                        // the same session ss, so the changes below go to
                                                        // the loaded record.
                                                        record = new sal_kostenstellen(ss)
                                                        {
                                                            key = new KstKey
                                                            {
                                                                key_kst = kst.GetUniqueKey(null),
                                                                fk_lohnlauf = lohnlauf.key_Lohnlauf
                                                            }
                                                        };
                                                    }
                                                    else
                                                    {
                                                        DllFibuService.Logger.Debug("Updating CostCenter " + c.Code);
                                                        record = kst.GetByKuerzel(ss, lohnlauf.key_Lohnlauf, c.Code);
                                                    }

                                                    // A center with at least one method becomes
                                                    // Kosttraeger; without methods, a group gets 0 and
                                                    // any other center 1. Methods are tested first, so a
                                                    // group that has methods is also Kosttraeger.
                                                    record.endstufe = c.Methods.Count > 0 ? (int)KostenstelleEnd.Kosttraeger : c.IsGroup ? 0 : 1;
                                                    record.FK_Firma = Firma.StandardFirmaData(ss);
                                                    record.TopalID = c.ID;
                                                    record.TopalGUID = c.Guid;
                                                    record.kstnr = c.Code;
                                                    record.bemerkungen = "Topal Import, " + now;
                                                    record.fromdate = now;
                                                    record.insertdate = now;
                                                    record.todate = now;
                                                    record.insertuser = SessionManager.Current.LoggedInUser.Loginname;
                                                    record.insertmachine = System.Environment.MachineName;
                                                    // Only the name slot for the user's language is
                                                    // written: De to bezeichnung0, Fr to 1, It to 2, En
                                                    // to 3. Names in the other slots keep their values,
                                                    // and any other language writes no name.
                                                    switch (SessionManager.Current.LoggedInUser.Language)
                                                    {
                                                        case Language.De:
                                                            record.bezeichnung0 = c.Name;
                                                            break;
                                                        case Language.Fr:
                                                            record.bezeichnung1 = c.Name;
                                                            break;
                                                        case Language.It:
                                                            record.bezeichnung2 = c.Name;
                                                            break;
                                                        case Language.En:
                                                            record.bezeichnung3 = c.Name;
                                                            break;
                                                    }

                                                    record.Save();
                                                }
                                            }

                                            // A fresh session loads the run's records for the
                                            // current firm, including those saved in the first
                                            // pass, before parents are linked.
                                            using (Session session = new())
                                            {
                                                XPCollection<sal_kostenstellen> collection = new(session)
                                                {
                                                    Criteria = CriteriaOperator.Parse(string.Format("key.fk_lohnlauf == {0} && FK_Firma.key_firma == {1}", lohnlauf.key_Lohnlauf, SessionManager.Current.Firma))
                                                };
                                                // Maps server ID to code so a GroupID can be turned
                                                // into the parent's code; two centers with the same
                                                // ID would make ToDictionary throw.
                                                Dictionary<int, string> codeByTopalId = kostCenters.ToDictionary(c => c.ID, c => c.Code);
                                                foreach (CostCenter c in kostCenters)
                                                {
                                                    // A center is skipped when no local record has its
                                                    // code or when its GroupID is not the ID of any
                                                    // server center; the record's fk_parent then keeps
                                                    // its value. Example: child K20 with GroupID 7,
                                                    // where ID 7 has code K2, gets the Id of local K2,
                                                    // or -1 when K2 has no local record.
                                                    sal_kostenstellen child = collection.FirstOrDefault(x => x.kstnr == c.Code);
                                                    if (child == null || !codeByTopalId.TryGetValue(c.GroupID, out var parentCode))
                                                    {
                                                        continue;
                                                    }

                                                    var parent = collection.FirstOrDefault(x => x.kstnr == parentCode);
                                                    child.fk_parent = parent?.Id ?? -1;
                                                    child.Save();
                                                }

                                                // Cleanup runs over Kostenstelle.DataList for the
                                                // run in the same session. Each kstnr is trimmed
                                                // with SecureTrim before the server lookup.
                                                var fibuKst = Kostenstelle.DataList(lohnlauf.key_Lohnlauf, session);
                                                foreach (sal_kostenstellen kstRecord in fibuKst)
                                                {
                                                    ICostCenter nc = manager.FindCostCenter(kstRecord.kstnr.SecureTrim());
                                                    if (nc == null || nc.IsInactive)
                                                    {
                                                        kstRecord.Delete();
                                                    }
                                                }
                                            }
                                        }, false);
        }

        /// <summary>
        /// Without a template text, or when the row's wage type is missing from _lohnarten, returns
        /// the wage type label in the given language: LoaBez1 for De, LoaBez2 for Fr, LoaBez3 for
        /// It, LoaBez4 for En. Otherwise it builds a FibuExportModelDataModel from wage type, run
        /// and language, takes its Replacements, and renders textToRender with the Simple template
        /// engine under the language's culture.
        /// </summary>
        private string GetBezeichnung(Topal.RecordTopalFibu row, LohnLaufStruct ll, string textToRender, Language language)
        {
            if (textToRender.IsNullOrEmpty() || !_lohnarten.TryGetValue(row.Loa, out var loa))
            {
                // Any language other than the four throws ArgumentOutOfRangeException, which ends
                // the whole VerbucheInTopal action before the transaction is saved.
                return language switch
                {
                    Language.De => row.LoaBez1,
                    Language.Fr => row.LoaBez2,
                    Language.It => row.LoaBez3,
                    Language.En => row.LoaBez4,
                    _ => throw new ArgumentOutOfRangeException(nameof(language), language, null)
                };
            }

            var fibuExportData = new FibuExportModelDataModel
            {
                Lohnart = loa,
                Lohnlauf = ll,
                CurrentLanguage = language
            };

            var dic = fibuExportData.Replacements();
            return _templateServiceProvider.Get(TemplateType.Simple).Parse(textToRender, dic, CultureInfoProvider.ByLanguage(language).CI);
        }
        /// <summary>
        /// Free text on the row wins over the one from the Stelle. When both are empty the result
        /// is null, and the debit posting's FreeCode stays null.
        /// </summary>
        private string GetFreeText(Topal.RecordTopalFibu row)
        {
            if (row.FibuFreeText.IsNotNullOrEmpty()) return row.FibuFreeText;
            if (row.StelleFibuFreeText.IsNotNullOrEmpty()) return row.StelleFibuFreeText;

            return null;
        }


        private static void AddFromTopal(IEnumerable<sal_mwst> vatList, IVAT vat)
        {
            sal_mwst model = vatList.FirstOrDefault() ?? new sal_mwst();
            model.Beschreibung = vat.Description;
            model.Code = vat.Code;
            model.Inklusive = vat.IsInclusive;
            model.Konto = vat.AccountCode;
            model.Quote = Convert.ToDouble(vat.Quote);
            model.Satz = Convert.ToDouble(vat.Rate);
            model.Vorsteuer = vat.IsInputTax;
            model.Save();
        }

        /// <summary>
        /// Runs action with a Manager that is logged in and, unless direct is set, has the
        /// configured client and the fiscal year of lohnlauf selected. The steps run in a fixed
        /// order: options, active check, connect, connection checks, GUID check, LoadClients,
        /// client and year selection, then the action. An exception from the action reaches the
        /// caller unchanged, and the stored connection stays in place for the next call.
        /// </summary>
        private void ExecuteFibuAction(LohnLaufStruct lohnlauf, Action<Manager> action, bool direct)
        {
            DllFibuService.Logger.Debug("Executing Fibu Action");
            var fibuOptions = _optionenDao.DataStru();
            // With direct set to false, an inactive interface in the options throws before any
            // connection is tried.
            if (!direct && !fibuOptions.TopalAktiv)
            {
                throw new FibuExceptions.FibuInterfaceInactiveException();
            }

            // A failed Connect stores Handle as null, so every later call tries to connect again
            // with the current options instead of keeping the old error.
            if (FibuConnection?.Handle == null)
            {
                DllFibuService.Logger.Debug("No connection found, connecting..");
                FibuConnection = Connect(fibuOptions.TopalIP, fibuOptions.TopalLogin, fibuOptions.TopalPW, fibuOptions.TopalSSL);
            }

            // A connection that still carries an error, for example after a failed login just now,
            // stops here, and its Error and ErrorMessage go into the exception text.
            if (FibuConnection.HasError)
            {
                throw new ManagedException(string.Format(Resources.RestFibuService_ExecuteFibuAction_Fibu_Verbindungsfehler__0___1_, FibuConnection.Error, FibuConnection.ErrorMessage));
            }

            // Handle is held untyped; only a Manager can run the action, and any other handle type
            // is named in the exception.
            Manager manager = FibuConnection.Handle as Manager;
            if (manager == null)
            {
                throw new ManagedException(string.Format(Resources.DllFibuService_ExecuteFibuAction_Expected_Handle_of_type_TopalServerAPI_Manager_but_was__0_, FibuConnection.Handle.GetType()));
            }

            DllFibuService.Logger.Debug("Loading clients");
            // Outside direct mode a null or empty GUID in the options throws here, before
            // LoadClients is called.
            if (!direct && (fibuOptions.TopalGUID == null || fibuOptions.TopalGUID.Equals(Guid.Empty)))
            {
                throw new ManagedException(Resources.RestFibuService_ExecuteFibuAction_Kein_Client_gesetzt_in_Fibu_Optionen);
            }

            manager.LoadClients();
            var exists = false;
            var yearSet = false;
            // The first client with the configured GUID becomes the global client. Within it, the
            // first fiscal year whose range contains the settlement date becomes the global year;
            // times are dropped with NoTime on all three dates before the InRange check.
            if (fibuOptions.TopalGUID != null && Guid.Empty != fibuOptions.TopalGUID)
            {
                foreach (TopalServerAPI.IClient client in manager.Clients)
                {
                    if (client.GUID.Equals(fibuOptions.TopalGUID))
                    {
                        DllFibuService.Logger.Debug($"Setting client with Guid : {client.GUID}");
                        manager.SetGlobalClient(client);
                        exists = true;
                        DllFibuService.Logger.Debug($"Fibu client with Guid : {client.GUID} set");
                        DllFibuService.Logger.Debug("Setting fiscal year..");
                        foreach (IFiscalYear fy in client.FiscalYears)
                        {
                            DllFibuService.Logger.Debug($"Fiscal year : {fy.Name}({fy.DateFrom:dd.MM.yyyy}-{fy.DateUntil:dd.MM.yyyy})");
                            if (lohnlauf.abrechnungsdatum.NoTime()
                                    .InRange(fy.DateFrom.NoTime(), fy.DateUntil.NoTime()))
                            {
                                manager.SetGlobalFiscalYear(fy);
                                yearSet = true;
                                DllFibuService.Logger.Debug($"Fiscal year set to {fy.Name}:{fy.DateFrom:dd.MM.yyyy}-{fy.DateUntil:dd.MM.yyyy}");

                                break;
                            }
                        }

                        break;
                    }
                }
            }
            else
            {
                // Direct mode without a GUID continues with no client selected and leaves exists
                // and yearSet false.
                DllFibuService.Logger.Debug(@"No GUID sert on Topal FA");
            }

            // Outside direct mode a missing client throws ClientNotFoundException, and a missing
            // year throws FiscalYearNotFoundException with the settlement date as dd.MM.yyyy.
            // Direct mode runs the action with whatever client and year are selected, which may be
            // none.
            if (!direct)
            {
                if (!exists)
                {
                    throw new FibuExceptions.ClientNotFoundException(fibuOptions.TopalGUID);
                }

                if (!yearSet)
                {
                    throw new FibuExceptions.FiscalYearNotFoundException(string.Format("{0:dd.MM.yyyy}", lohnlauf.abrechnungsdatum));
                }
            }

            DllFibuService.Logger.Debug("Executing action");
            action.Invoke(manager);
        }
    }
}
