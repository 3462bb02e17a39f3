/*
 * Connects to the accounting server through FibuConnectionActionHandler and selects the client
 * whose GUID is stored in the options, plus the fiscal year that contains the relevant payroll
 * date. With that session it does one of four things: books a payroll run as one transaction,
 * deletes that transaction, imports accounts, cost centres, project views and VAT codes into local
 * payroll tables while removing local rows the server no longer has active, or returns the number
 * ranges. Every operation opens its own Manager and logs out and closes it in a finally block, so
 * no session is shared between calls. The document number saved after booking is the value
 * deletion later reads back. Import methods report failures through caller-supplied callbacks,
 * while booking and deletion throw.
 */
using DevExpress.Data.Filtering;
using Commons;
using DevExpress.Xpo;
using NLog;
using static MIVORIO.BIZ.RWManager;
using MIVORIO.BIZ.Properties;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TopalClient;
using TopalServerAPI;
using TopalTypes;

namespace MIVORIO.BIZ
{
    /// <summary>
    /// Holds no state between operations except _sapiVersion, because each operation builds and
    /// tears down its own server session. All client-by-GUID lookups throw until TopalGUID is set
    /// in the options, for example by MigrateTopalMandantenGuid.
    /// </summary>
    internal class FibuSandbox
    {
        /// <summary>
        /// Assembly name that FibuVersion looks up in the global assembly cache to read the
        /// installed interface version.
        /// </summary>
        private const string FIBU_SAPI_DLL = "TOPAL SAPI";

        /// <summary>
        /// Only used to read the options snapshot (DataStru) at the start of each operation.
        /// MigrateTopalMandantenGuid uses the static Optionen.Data() record instead, because that
        /// record can be saved.
        /// </summary>
        private readonly Optionen _optionenDao = new Optionen();
        private readonly Version _minFibuVersion = Optionen.MinFibuVersion;

        /// <summary>
        /// the current sapi version on this server
        /// stored during find operation in sapi dll file
        /// </summary>
        private Version _sapiVersion;

        /// <summary>
        /// one time migration of the topal guid
        /// 
        /// tries to retrieve the client guid via name
        /// or via ID, first try the name, because the client
        /// could be recreated again with the same name
        /// </summary>
        internal void MigrateTopalMandantenGuid()
        {
            // Works on the persisted options record rather than the DataStru snapshot, because the
            // resolved GUID and client name are written back through optionen.Save further down.
            sal_optionen optionen = Optionen.Data();
            Manager manager = null;

            try
            {
                // Opens the session directly instead of through FindAndSetFibuClientByGuid,
                // because that method throws when no GUID is stored yet, and storing the GUID is
                // the purpose of this migration.
                new FibuConnectionActionHandler().Handle(out manager);

                manager.LoadGlobalClients();
                List<IClient> globalClients = manager.Clients?.Cast<IClient>().ToList();

                // An empty or missing client list ends the migration without touching the options.
                // The finally block still logs out.
                if (globalClients == null || !globalClients.Any())
                {
                    Logger.Warn("No clients found on Topal Fibu Server");
                    return;
                }

                // Builds entries such as "ID:3, Name:Demo" purely for the debug line below.
                List<string> names = new List<string>();

                foreach (var client in globalClients)
                {
                    names.Add($"ID:{client.ID}, Name:{client.Name}");
                }

                Logger.Debug($"Clients loaded: {string.Join(",", names)}");

                Logger.Debug($"Trying find client via name {optionen.TopalName}");

                // SingleOrDefault throws InvalidOperationException if two clients share the name.
                // The same holds for the ID lookup below. Such an exception leaves this method
                // uncaught, after finally has closed the session.
                IClient foundClient = globalClients.SingleOrDefault(x => x.Name.Equals(optionen.TopalName));

                if (foundClient == null)
                {
                    Logger.Debug($"Trying find client via ID {optionen.TopalClientID}");

                    // Fallback on the stored numeric ID. If neither lookup matches, foundClient
                    // stays null and the else branch only logs.
                    foundClient =
                        globalClients.SingleOrDefault(x => optionen.TopalClientID == x.ID);
                }

                if (foundClient != null)
                {
                    Logger.Debug($"Client found {foundClient.GUID}, storing..");
                    // GUID and resolved name are assigned in memory here. They are persisted only
                    // by the Save below, which runs only when the stored number range is confirmed
                    // on the server.
                    optionen.TopalGUID = foundClient.GUID.ToString();
                    optionen.TopalMandantResolved = foundClient.Name;

                    Logger.Debug($"Trying find NumRange via NumKreisID {optionen.TopalNumKreisID}");
                    // A negative TopalNumKreisID counts as not set and ends the method here,
                    // before Save.
                    if (optionen.TopalNumKreisID < 0)
                    {
                        Logger.Debug($"NumKreisID is not set: {optionen.TopalNumKreisID}, skipping");
                        return;
                    }

                    manager.LoadNumRanges();
                    List<TopalServerAPI.INumRange> numRanges = manager.NumRanges?.Cast<TopalServerAPI.INumRange>().ToList();

                    if (numRanges.IsNullOrEmpty())
                    {
                        Logger.Debug($"No NumRange data found for client {foundClient.GUID}, skipping");
                        return;
                    }

                    // The options are saved only when exactly one loaded number range has the
                    // stored ID. SingleOrDefault would throw on duplicate IDs.
                    if (numRanges.SingleOrDefault(x => x.ID == optionen.TopalNumKreisID) == null)
                    {
                        Logger.Debug($"No NumRange data found with ID {optionen.TopalNumKreisID} for client {foundClient.GUID}, skipping");
                        return;
                    }

                    optionen.Save();
                }
                else
                {
                    Logger.Debug("Fibu Client not found, exiting");
                }
            }
            finally
            {
                // Runs on every exit path, including the early returns and exceptions above. A
                // manager that never connected is left alone.
                if (manager != null && manager.IsConnected)
                {
                    manager.Logout();
                    manager.Close();
                }
            }
        }

        #region Fibu Buchen und Loeschen

        /// <summary>
        /// Removes the transaction booked for payroll run LLKey. The document number comes from
        /// FibuConfigBasis.GetBelegNr, which VerbucheInTopal fills after a successful save. A run
        /// with no positive number returns before any connection is opened. Every path that returns
        /// yields -1. Server errors surface as exceptions carrying the server's message text.
        /// </summary>
        internal int DeleteBelegTopal(int LLKey)
        {
            var optionen = _optionenDao.DataStru();
            int belegNummer = FibuConfigBasis.GetBelegNr(LLKey);
            if (belegNummer <= 0)
            {
                return -1;
            }

            Manager manager = null;
            try
            {
                // Throws if the stored client GUID is missing or unknown on the server, before the
                // run itself is read.
                manager = FindAndSetFibuClientByGuid(optionen);

                // The run is looked up only after connecting. A missing run therefore throws with
                // the session open, and finally closes it.
                sal_firmaLohnlaeufe lc = Lohnlauf.DataClass(LLKey);

                if (lc == null)
                {
                    throw new Exception(string.Format(Resources.FibuSandbox_DeleteBelegTopal_Angegebener_Lohnlauf_nicht_vorhanden));
                }

                // The fiscal year whose date range holds the run's settlement date is used; the
                // first match in the server's order wins.
                int year = lc.abrechnungsdatum.Year;
                var notFiscalYearFound = true;
                foreach (IFiscalYear fiscalYear in manager.Client.FiscalYears)
                {
                    if (lc.abrechnungsdatum.NoTime().InRange(fiscalYear.DateFrom.NoTime(), fiscalYear.DateUntil.NoTime()))
                    {
                        manager.SetGlobalFiscalYear(fiscalYear);
                        notFiscalYearFound = false;
                        break;
                    }
                }

                // Unlike the import methods, which report this case through a callback, deletion
                // throws with the year in the message.
                if (notFiscalYearFound)
                {
                    throw new Exception(string.Format(Resources.FibuSandbox_DeleteBelegTopal_Das_Fiskaljahr__0__in_der_Fibu_exisiert_nicht_, year));
                }

                // find transaction

                var documentNumberFID = manager.FindTransaction(belegNummer, out var transaction);
                // A non-zero result is an error code that GetErrorMessage turns into text. The
                // same variable is reused below for the delete result.
                if (documentNumberFID != 0)
                {
                    throw new Exception(string.Format(Resources.FibuSandbox_DeleteBelegTopal_, manager.GetErrorMessage(documentNumberFID)));
                }

                // delete transaction
                if (transaction != null)
                {
                    // If the lookup returned 0 but no transaction, nothing is deleted and the code
                    // stays 0. The stored number is then still reset below.
                    documentNumberFID = manager.DeleteTransaction(transaction);
                }

                if (documentNumberFID != 0)
                {
                    throw new Exception(string.Format(Resources.FibuSandbox_DeleteBelegTopal_, manager.GetErrorMessage(documentNumberFID)));
                }

                // Stores -1 against the run in place of the deleted document number.
                FibuConfigBasis.Save(LLKey, -1);
            }
            finally
            {
                // disconnect from fibu server
                if (manager != null && manager.IsConnected)
                {
                    manager.Logout();
                    manager.Close();
                }
            }
            return -1;
        }

        /// <summary>
        /// Books all detail records of run LLKey as one transaction in number range numKreisId with
        /// document type beleggruppe, and returns its document number. Each record yields a debit
        /// and a credit posting of equal amount, optional VAT on one side, and type-8 postings that
        /// repeat a side's account and amount with a cost centre or view. Progress is reported as
        /// (0,0), then (1..n, n). The transaction is submitted only by SaveTransaction after the
        /// loop, so an exception inside the loop submits nothing. All failures throw.
        /// </summary>
        public int VerbucheInTopal(int LLKey, int numKreisId, string beleggruppe, ProgressValue progressChanged)
        {
            // Read once, so every posting text in this transaction uses the same language column
            // through GetBezeichnung.
            var language = SessionManager.Current.LoggedInUser.Language;
            progressChanged?.Invoke(0, 0, Resources.FibuSandbox_VerbucheInTopal_Verbuchung_in_Topal_gestartet__);

            var optionen = _optionenDao.DataStru();
            Manager fibuManager = null;
            try
            {
                // get client guid from globals
                fibuManager = FindAndSetFibuClientByGuid(optionen);

                sal_firmaLohnlaeufe lc = Lohnlauf.DataClass(LLKey);
                if (lc == null)
                {
                    throw new Exception(Resources.AngegebenerLohnlaufNichtVorhanden);
                }

                int year = lc.abrechnungsdatum.Year;
                var notFiscalYearFound = true;
                IFiscalYear fs = null;
                foreach (IFiscalYear fiscalYear in fibuManager.Client.FiscalYears)
                {
                    if (lc.abrechnungsdatum.NoTime().InRange(fiscalYear.DateFrom.NoTime(), fiscalYear.DateUntil.NoTime()))
                    {
                        fs = fiscalYear;
                        notFiscalYearFound = false;
                        break;
                    }
                }

                if (notFiscalYearFound)
                {
                    throw new Exception(String.Format(Resources.FibuSandbox_DeleteBelegTopal_Das_Fiskaljahr__0__in_der_Fibu_exisiert_nicht_, year));
                }

                // fs is always set once the check above has passed, so the found year is always
                // applied here.
                if (fs != null)
                {
                    fibuManager.SetGlobalFiscalYear(fs);
                }

                // Loaded once before the loop. FindAccountID then resolves each record's TopalSoll
                // and TopalHaben codes against these accounts.
                fibuManager.LoadAccounts();


                // A single transaction collects the postings of every record. TransactionTypeFID
                // is fixed at 2 here.
                var transaction = new Transaction
                {
                    TransactionTypeFID = 2,
                    NumRangeFID = numKreisId,
                    DocType = beleggruppe
                };

                // Runs before the loop reads per-wage-type settings through
                // FibuConfigLoa.GetMWSTLoaConfig.
                FibuConfigLoa.UpdateSchema();

                // The run's detail rows. An empty result aborts with the "no data" message before
                // any posting is built.
                var buchungen = Topal.FibuDetail(LLKey);
                if (buchungen.Count == 0)
                {
                    throw new Exception(String.Format(Resources.FibuSandbox_VerbucheInTopal_, Resources.KeineDaten));
                }

                // Fibuzeilen erstellen
                var ctr = 1;
                foreach (Topal.RecordTopalFibu record in buchungen)
                {
                    // ctr++ passes the value before the increment, so with 3 records the callback
                    // sees 1/3, 2/3 and 3/3.
                    if (progressChanged != null) { progressChanged(ctr++, buchungen.Count, Resources.FibuAPI_Verbuchungluft); }

                    // When no VAT settings exist for the wage type, topalmwstcode stays empty.
                    // Each MWSTSoll check below is guarded by a non-empty code, so a null config
                    // is never dereferenced.
                    sal_fibuconfigloa config = FibuConfigLoa.GetMWSTLoaConfig(LLKey, record.Loa);

                    string topalmwstcode = "";

                    if (config != null)
                    {
                        // An unknown VAT key yields null through ?., which IsNullOrWhiteSpace
                        // treats like the empty default.
                        topalmwstcode = Mwst.GetMWST(config.MWSTCodeKey)?.Code;
                    }

                    // The transit account only changes the order in which the two sides are added,
                    // not their accounts or amounts. An empty transit account never matches, so
                    // such records take the else branch.
                    string durchlaufKonto = FibuConfigBasis.GetDurchlaufsKonto(LLKey);

                    if (record.TopalSoll == durchlaufKonto && !string.IsNullOrWhiteSpace(durchlaufKonto))
                    {
                        // DocDate is overwritten for every record, so the transaction carries the
                        // date of the last record processed.
                        transaction.DocDate = record.Datum;
                        // posting0 is the debit side, with TopalSoll as account and TopalHaben as
                        // contra account. Betrag is converted to decimal, for example 1250.5
                        // becomes 1250.5m. The credit posting repeats that amount, so both sides
                        // balance.
                        IPosting posting0 = new Posting()
                        {
                            AccountFID = fibuManager.FindAccountID(record.TopalSoll),
                            ContraAccountFID = fibuManager.FindAccountID(record.TopalHaben),
                            Amount = System.Convert.ToDecimal(record.Betrag),
                            IsDebit = true,
                            Text = GetBezeichnung(record, language)
                        };

                        // MWSTSoll 1 puts the VAT on the debit posting and 0 puts it on the credit
                        // posting. Any other value adds no VAT. A code unknown to the server is
                        // skipped.
                        if (!string.IsNullOrWhiteSpace(topalmwstcode) && ((config.MWSTSoll == 1)))
                        {
                            // FillVATPostingAmount receives the posting's own amount as both
                            // amount arguments.
                            IVAT vatCode = fibuManager.FindVAT(topalmwstcode);
                            if (vatCode != null)
                            {
                                fibuManager.FillVATPostingAmount(posting0, vatCode, posting0.Amount, posting0.Amount);
                            }
                        }

                        IPosting posting = new Posting()
                        {
                            AccountFID = fibuManager.FindAccountID(record.TopalHaben),
                            ContraAccountFID = fibuManager.FindAccountID(record.TopalSoll),
                            Amount = System.Convert.ToDecimal(record.Betrag),
                            IsDebit = false,
                            Text = posting0.Text
                        };

                        if (!string.IsNullOrWhiteSpace(topalmwstcode) && ((config.MWSTSoll == 0)))
                        {
                            IVAT vatCode = fibuManager.FindVAT(topalmwstcode);
                            if (vatCode != null)
                            {
                                fibuManager.FillVATPostingAmount(posting, vatCode, posting.Amount, posting.Amount);
                            }
                        }

                        // Transit case: the credit posting and its type-8 postings are added
                        // first, then the debit side with its own. The else branch uses the
                        // reverse order.
                        transaction.Postings.Add(posting);
                        if (!string.IsNullOrWhiteSpace(record.TopalKstHaben))
                        {
                            // A type-8 posting repeats the main posting's account, direction and
                            // amount and adds a cost centre. TopalKstHaben and TopalSichtHaben
                            // each add one, so a record with both produces two extra credit
                            // postings. View codes are also resolved with FindCostCenterID.
                            IPosting posting1 = new Posting
                            {
                                AccountFID = posting.AccountFID,
                                Text = posting.Text,
                                IsDebit = false,
                                Amount = posting.Amount,
                                PostingTypeFID = 8,
                                CostCenterFID = fibuManager.FindCostCenterID(record.TopalKstHaben)
                            };
                            transaction.Postings.Add(posting1);
                        }

                        if (!string.IsNullOrWhiteSpace(record.TopalSichtHaben))
                        {
                            IPosting postingSicht = new Posting
                            {
                                AccountFID = posting.AccountFID,
                                Text = posting.Text,
                                IsDebit = false,
                                Amount = posting.Amount,
                                PostingTypeFID = 8,
                                CostCenterFID = fibuManager.FindCostCenterID(record.TopalSichtHaben)
                            };
                            transaction.Postings.Add(postingSicht);
                        }

                        // The debit side mirrors the credit block, using TopalKstSoll and
                        // TopalSichtSoll.
                        transaction.Postings.Add(posting0);
                        if (!string.IsNullOrWhiteSpace(record.TopalKstSoll))
                        {
                            IPosting posting1 = new Posting
                            {
                                AccountFID = posting0.AccountFID,
                                Text = posting0.Text,
                                IsDebit = true,
                                Amount = posting0.Amount,
                                PostingTypeFID = 8,
                                CostCenterFID = fibuManager.FindCostCenterID(record.TopalKstSoll)
                            };
                            transaction.Postings.Add(posting1);
                        }

                        if (!string.IsNullOrWhiteSpace(record.TopalSichtSoll))
                        {
                            IPosting postingSicht = new Posting
                            {
                                AccountFID = posting0.AccountFID,
                                Text = posting0.Text,
                                IsDebit = true,
                                Amount = posting0.Amount,
                                PostingTypeFID = 8,
                                CostCenterFID = fibuManager.FindCostCenterID(record.TopalSichtSoll)
                            };
                            transaction.Postings.Add(postingSicht);
                        }
                    }
                    else

                    {
                        transaction.DocDate = record.Datum;
                        // Same debit posting and VAT rule as the transit branch. Only the order of
                        // the Add calls differs.
                        IPosting posting0 = new Posting()
                        {
                            AccountFID = fibuManager.FindAccountID(record.TopalSoll),
                            ContraAccountFID = fibuManager.FindAccountID(record.TopalHaben),
                            Amount = System.Convert.ToDecimal(record.Betrag),
                            IsDebit = true,
                            Text = GetBezeichnung(record, language)
                        };

                        if (!string.IsNullOrWhiteSpace(topalmwstcode) && ((config.MWSTSoll == 1)))
                        {
                            IVAT vatCode = fibuManager.FindVAT(topalmwstcode);
                            if (vatCode != null)
                            {
                                fibuManager.FillVATPostingAmount(posting0, vatCode, posting0.Amount, posting0.Amount);
                            }
                        }

                        IPosting posting1 = new Posting()
                        {
                            AccountFID = fibuManager.FindAccountID(record.TopalHaben),
                            ContraAccountFID = fibuManager.FindAccountID(record.TopalSoll),
                            Amount = System.Convert.ToDecimal(record.Betrag),
                            IsDebit = false,
                            Text = posting0.Text
                        };

                        if (!string.IsNullOrWhiteSpace(topalmwstcode) && ((config.MWSTSoll == 0)))
                        {
                            IVAT vatCode = fibuManager.FindVAT(topalmwstcode);
                            if (vatCode != null)
                            {
                                fibuManager.FillVATPostingAmount(posting1, vatCode, posting1.Amount, posting1.Amount);
                            }
                        }

                        // Debit first here. With both cost centres set, the order is debit, debit
                        // cost centre, credit, credit cost centre.
                        transaction.Postings.Add(posting0);
                        if (!string.IsNullOrWhiteSpace(record.TopalKstSoll))
                        {
                            IPosting posting3 = new Posting
                            {
                                AccountFID = posting0.AccountFID,
                                Text = posting0.Text,
                                IsDebit = true,
                                Amount = posting0.Amount,
                                PostingTypeFID = 8,
                                CostCenterFID = fibuManager.FindCostCenterID(record.TopalKstSoll)
                            };
                            transaction.Postings.Add(posting3);
                        }

                        if (!string.IsNullOrWhiteSpace(record.TopalSichtSoll))
                        {
                            IPosting postingSicht = new Posting
                            {
                                AccountFID = posting0.AccountFID,
                                Text = posting0.Text,
                                IsDebit = true,
                                Amount = posting0.Amount,
                                PostingTypeFID = 8,
                                CostCenterFID = fibuManager.FindCostCenterID(record.TopalSichtSoll)
                            };
                            transaction.Postings.Add(postingSicht);
                        }

                        transaction.Postings.Add(posting1);
                        if (!string.IsNullOrWhiteSpace(record.TopalKstHaben))
                        {
                            IPosting posting4 = new Posting
                            {
                                AccountFID = posting1.AccountFID,
                                Text = posting1.Text,
                                IsDebit = false,
                                Amount = posting1.Amount,
                                PostingTypeFID = 8,
                                CostCenterFID = fibuManager.FindCostCenterID(record.TopalKstHaben)
                            };
                            transaction.Postings.Add(posting4);
                        }

                        if (!string.IsNullOrWhiteSpace(record.TopalSichtHaben))
                        {
                            IPosting postingSicht = new Posting
                            {
                                AccountFID = posting1.AccountFID,
                                Text = posting1.Text,
                                IsDebit = false,
                                Amount = posting1.Amount,
                                PostingTypeFID = 8,
                                CostCenterFID = fibuManager.FindCostCenterID(record.TopalSichtHaben)
                            };
                            transaction.Postings.Add(postingSicht);
                        }
                    }
                }

                // All postings are submitted in one call. A non-zero result is an error code, and
                // in that case the run's document number is not stored.
                var num = fibuManager.SaveTransaction(transaction);
                if (num != 0)
                {
                    throw new Exception(string.Format(Resources.FibuSandbox_VerbucheInTopal_, fibuManager.GetErrorMessage(num)));
                }
                // DocNum is read after the save and stored against the run. DeleteBelegTopal reads
                // it back through GetBelegNr.
                FibuConfigBasis.Save(LLKey, transaction.DocNum);
                return transaction.DocNum;
            }
            finally
            {
                // disconnect from fibu server
                if (fibuManager != null && fibuManager.IsConnected)
                {
                    // Also reached on exception paths, so a failed booking does not leave the
                    // session logged in.
                    fibuManager.Logout();
                    fibuManager.Close();
                }
            }
        }

        /// <summary>
        /// Gets bezeichnung for the posting line text
        /// </summary>
        /// <returns></returns>
        private string GetBezeichnung(Topal.RecordTopalFibu record, Language language)
        {
            // Maps the user's language to one of the four wage-type description columns. Any other
            // value throws ArgumentOutOfRangeException, which aborts the whole booking before it
            // is submitted.
            switch (language)
            {
                case Language.Deutsch:
                    return record.LoaBez1;

                case Language.Englisch:
                    return record.LoaBez2;

                case Language.Franzoesisch:
                    return record.LoaBez3;

                case Language.Italienisch:
                    return record.LoaBez4;

                default:
                    throw new ArgumentOutOfRangeException(nameof(language), language, null);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// checks fibu connection for the key existence and the right version
        /// </summary>
        /// <returns></returns>
        public bool CheckFibuConnection(
            Action<Exception> versionException, Action<Exception> connectionException)
        {
            // Passes the caller's callbacks for version and connection failures to the handler and
            // returns its result. The manager it produces is discarded.
            return new FibuConnectionActionHandler()
                .VersionExceptionAction(versionException)
                .NoConnectionAction(connectionException)
                .Handle(out _);
        }

        /// <summary>
        /// checks the direct fibu connection
        /// </summary>
        /// <param name="topalIP"></param>
        /// <param name="topalLogin"></param>
        /// <param name="topalPW"></param>
        /// <param name="versionException"></param>
        /// <param name="connectionException"></param>
        /// <returns></returns>
        public bool CheckFibuDirectConnection(
            string topalIP, string topalLogin, string topalPW, Action<Exception> versionException, Action<Exception> connectionException)
        {
            // Same check, but with server address, login and password supplied directly through
            // UseDirectAssignements.
            return new FibuConnectionActionHandler()
                .UseDirectAssignements(topalIP, topalLogin, topalPW)
                .VersionExceptionAction(versionException)
                .NoConnectionAction(connectionException)
                .Handle(out _);
        }

        /// <summary>
        /// MWST Import
        /// </summary>
        /// <returns></returns>
        public void ImportMwst(Action<int> geschaeftsJahrNotFound, Action<Exception> error, Action refreshUI)
        {
            // Synchronises local VAT codes with the server. The fiscal year comes from the current
            // payroll date, Lohnlauf.Abrechnungsdatum, not from a specific run.
            Manager manager = null;

            try
            {
                // Must Clients - User can be asigned with different Clients
                Model.OptionenStru optionen = _optionenDao.DataStru();

                manager = FindAndSetFibuClientByGuid(optionen);

                int abrechnungsjahr = Lohnlauf.Abrechnungsdatum.Year;
                var notFiscalYearFound = true;
                foreach (IFiscalYear fiscalYear in manager.Client.FiscalYears)
                {
                    if (Lohnlauf.Abrechnungsdatum.NoTime().InRange(fiscalYear.DateFrom.NoTime(), fiscalYear.DateUntil.NoTime()))
                    {
                        manager.SetGlobalFiscalYear(fiscalYear);
                        notFiscalYearFound = false;
                        break;
                    }
                }

                // A missing fiscal year is reported through the callback and leaves local VAT data
                // untouched. finally still closes the session.
                if (notFiscalYearFound)
                {
                    geschaeftsJahrNotFound(abrechnungsjahr);
                    return;
                }

                manager.LoadVATCodes();

                // Upsert by code. An existing local record with the same code is overwritten,
                // otherwise a new record is created (see AddFromTopal).
                foreach (VAT vat in manager.VATCodes)
                {
                    AddFromTopal(Mwst.GetByVatCode(vat.Code), vat);
                }

                // check for deleted records
                foreach (sal_mwst record in Mwst.DataList())
                {
                    // Runs after the upsert, so codes added above are part of this check. Local
                    // codes that FindVAT cannot resolve on the server are deleted.
                    IVAT foundVAT = manager.FindVAT(record.Code);
                    if (foundVAT == null)
                    {
                        record.Delete();
                    }
                }

                // need to refetch the data
                refreshUI();
            }
            catch (Exception e)
            {
                // Every failure, including connection and client lookup errors, goes to the error
                // callback instead of the caller. refreshUI is then skipped, and rows already
                // saved or deleted stay as they are.
                error(e);
            }
            finally
            {
                // disconnect from fibu server
                if (manager != null && manager.IsConnected)
                {
                    manager.Logout();
                    manager.Close();
                }
            }
        }

        /// <summary>
        /// Returns the number ranges of the fiscal year that contains the current payroll date, or
        /// an empty list after calling fiscalYearNotOK. There is no catch here, so connection and
        /// lookup errors reach the caller.
        /// </summary>
        public List<INumRange> GetNumRangesInFiscalYear(Action<int> fiscalYearNotOK)
        {
            Manager manager = null;
            try
            {
                Model.OptionenStru optionen = _optionenDao.DataStru();
                manager = FindAndSetFibuClientByGuid(optionen);

                int abrechnungsjahr = Lohnlauf.Abrechnungsdatum.Year;
                var notFiscalYearFound = true;
                foreach (IFiscalYear fiscalYear in manager.Client.FiscalYears)
                {
                    if (Lohnlauf.Abrechnungsdatum.NoTime().InRange(fiscalYear.DateFrom.NoTime(), fiscalYear.DateUntil.NoTime()))
                    {
                        manager.SetGlobalFiscalYear(fiscalYear);
                        notFiscalYearFound = false;
                        break;
                    }
                }

                if (notFiscalYearFound)
                {
                    fiscalYearNotOK(abrechnungsjahr);
                    return new List<INumRange>();
                }

                manager.LoadNumRanges();

                // Each server range is cast to TopalServerAPI.NumRange and copied field by field
                // into a new NumRange before finally closes the session.
                return manager.NumRanges.Cast<TopalServerAPI.NumRange>().Select(n => new NumRange
                {
                    ID = n.ID,
                    Code = n.Code,
                    Name = n.Name,
                    CurrNum = n.CurrNum,
                    FiscalYearFID = n.FiscalYearFID,
                    IsDefault = n.IsDefault,
                    StartNum = n.StartNum
                }).Cast<INumRange>().ToList();
            }
            finally
            {
                // disconnect from fibu server
                if (manager != null && manager.IsConnected)
                {
                    manager.Logout();
                    manager.Close();
                }
            }
        }

        /// <summary>
        /// Kostenstellen Import
        /// </summary>
        /// <returns></returns>
        public void ImportKonten(Action<int> fiscalYearNotOK, Action<Exception> error, int LLKey, Sichten sicht, Action refreshUI)
        {
            // Despite its summary, imports only active cost centres flagged IsProject, as views
            // (KstSichten) of the given sicht for run LLKey. A code already present for that view
            // is updated, otherwise a new view row is created.
            Manager manager = null;

            try
            {
                // get client guid from globals
                Model.OptionenStru optionen = _optionenDao.DataStru();
                manager = FindAndSetFibuClientByGuid(optionen);

                // The fiscal year is taken from the current payroll date, not from run LLKey.
                int abrechnungsjahr = Lohnlauf.Abrechnungsdatum.Year;
                var notFiscalYearFound = true;
                foreach (IFiscalYear fiscalYear in manager.Client.FiscalYears)
                {
                    if (Lohnlauf.Abrechnungsdatum.NoTime().InRange(fiscalYear.DateFrom.NoTime(), fiscalYear.DateUntil.NoTime()))
                    {
                        manager.SetGlobalFiscalYear(fiscalYear);
                        notFiscalYearFound = false;
                        break;
                    }
                }

                if (notFiscalYearFound)
                {
                    // User Callback
                    fiscalYearNotOK(abrechnungsjahr);
                    return;
                }

                manager.LoadCostCenters();

                foreach (CostCenter costCenter in manager.CostCenters)
                {
                    // Inactive centres and non-project centres are ignored here.
                    // KostenStelleImport handles the non-project ones.
                    if (costCenter.IsInactive) continue;

                    if (costCenter.IsProject)
                    {
                        if (!KstSichten.CheckHatDuplicateKuerzel(LLKey, costCenter.Code, -1, sicht))
                        {
                            KstSichten.Neu(LLKey, costCenter.Code, costCenter.ID, costCenter.Guid,
                                costCenter.Name, costCenter.Comment, costCenter.StartDate, costCenter.EndDate,
                                sicht);
                        }
                        else
                        {
                            KstSichten.Update(LLKey, costCenter.Code, costCenter.ID,costCenter.Guid,
                                costCenter.Name, costCenter.Comment, costCenter.StartDate, costCenter.EndDate,
                                sicht);
                        }
                    }
                }

                new KstSichten();

                // Cleanup removes every view row returned by DataList(LLKey) whose trimmed kstnr
                // is unknown or inactive on the server. DataList is called with LLKey alone, not
                // with sicht.
                List<sal_kstsichtweisen> stsichten = KstSichten.DataList(LLKey);
                ICostCenter foundCostCenter = null;

                foreach (sal_kstsichtweisen ksts in stsichten)
                {
                    foundCostCenter = manager.FindCostCenter(Helper.SecureTrim(ksts.kstnr));
                    if (foundCostCenter == null || (foundCostCenter != null && foundCostCenter.IsInactive))
                    {
                        ksts.Delete();
                    }
                }

                refreshUI();
            }
            catch (Exception e)
            {
                error(e);
            }
            finally
            {
                // disconnect from fibu server
                if (manager != null && manager.IsConnected)
                {
                    manager.Logout();
                    manager.Close();
                    // Unlike ImportMwst, these import methods also dispose the manager, but only
                    // when it is still connected.
                    manager.Dispose();
                }
            }
        }

        /// <summary>
        /// Fibu Konto Import
        /// </summary>
        /// <returns></returns>
        public void FibuKontoImport(Action<int> fiscalYearNotOK, Action<Exception> error, int LLKey, Action refreshUI)
        {
            // Upserts the active accounts of the current payroll date's fiscal year into the local
            // account table of run LLKey, matching by account code. It then deletes local accounts
            // that are missing or inactive on the server.
            Manager manager = null;

            try
            {
                // get client guid from globals
                Model.OptionenStru optionen = _optionenDao.DataStru();
                manager = FindAndSetFibuClientByGuid(optionen);

                int abrechnungsjahr = Lohnlauf.Abrechnungsdatum.Year;
                var notFiscalYearFound = true;
                foreach (IFiscalYear fiscalYear in manager.Client.FiscalYears)
                {
                    if (Lohnlauf.Abrechnungsdatum.NoTime().InRange(fiscalYear.DateFrom.NoTime(), fiscalYear.DateUntil.NoTime()))
                    {
                        manager.SetGlobalFiscalYear(fiscalYear);
                        notFiscalYearFound = false;
                        break;
                    }
                }

                if (notFiscalYearFound)
                {
                    // User Callback
                    fiscalYearNotOK(abrechnungsjahr);
                    return;
                }

                manager.LoadAccounts();
                IData accounts = manager.Accounts;

                FibuKonto savceCtrl = new FibuKonto();
                // Built once before the loop, so every account touched in this import gets the
                // same timestamp remark.
                string bemerkung = string.Format(Resources.FibuSandbox_FibuKontoImport_Topal_Import___0__yyyy_MM_dd_, DateTime.Now);

                foreach (Account account in accounts)
                {
                    if (account.IsInactiv) continue;

                    // New accounts get a fresh key from GetUniqueKey, the server name, the import
                    // remark and the server GUID and ID.
                    if (!FibuKonto.CheckHatDuplicateKontoNr(LLKey, account.Code, -1))
                    {
                        // Add new entries
                        var s = new FibuKonto.FibuKontoStruct(savceCtrl.GetUniqueKey(), account.Code, account.Name,
                                                              0, 1)
                        {
                            bemerkung = bemerkung,
                            TopalGUID = account.Guid,
                            TopalID = account.ID
                        };
                        // Currency is set only when the server supplies a code. On the update
                        // path, an empty code keeps the stored currency.
                        if (!string.IsNullOrWhiteSpace(account.CurrencyCode))
                        {
                            s.fk_waehrung = Waehrung.GetKeyFromKuerzel(account.CurrencyCode);
                        }

                        savceCtrl.Save(LLKey, s);
                    }
                    else
                    {
                        // update existing one if account code exists
                        FibuKonto.FibuKontoStruct s = FibuKonto.Data(LLKey, account.Code);
                        // If Data returns null, the account is skipped and not saved.
                        if (s != null)
                        {
                            s.bemerkung = bemerkung;
                            s.TopalGUID = account.Guid;
                            s.TopalID = account.ID;
                            // Only the name column for the logged-in user's language is
                            // overwritten. The other three columns keep their values, and a
                            // language not listed changes no name.
                            switch (SessionManager.Current.LoggedInUser.Language)
                            {
                                case Language.Deutsch:
                                    s.bezeichnung0 = account.Name;
                                    break;

                                case Language.Englisch:
                                    s.bezeichnung1 = account.Name;
                                    break;

                                case Language.Franzoesisch:
                                    s.bezeichnung2 = account.Name;
                                    break;

                                case Language.Italienisch:
                                    s.bezeichnung3 = account.Name;
                                    break;
                            }

                            if (!string.IsNullOrWhiteSpace(account.CurrencyCode))
                            {
                                s.fk_waehrung = Waehrung.GetKeyFromKuerzel(account.CurrencyCode);
                            }

                            savceCtrl.Save(LLKey, s);
                        }
                    }
                }

                FibuKonto kontenCtrl = new FibuKonto();
                var konten = kontenCtrl.DataList(LLKey);
                foreach (FibuKonto.FibuKontoStruct konto in konten)
                {
                    // Only rows with a positive key are checked. Inactive server accounts were
                    // skipped above, so this loop deletes them locally instead of updating them.
                    if (konto.key_konto > 0)
                    {
                        IAccount foundAccount = manager.FindAccount((konto.fibukontonr));
                        if (foundAccount == null || (foundAccount != null && foundAccount.IsInactiv))
                        {
                            kontenCtrl.Delete(LLKey, konto.key_konto);
                        }
                    }
                }

                // need to refetch the data
                refreshUI();
            }
            catch (Exception e)
            {
                error(e);
            }
            finally
            {
                // disconnect from fibu server
                if ((manager != null) && (manager.IsConnected))
                {
                    manager.Logout();
                    manager.Close();
                    manager.Dispose();
                }
            }
        }

        /// <summary>
        /// Fibu Kostenstelle Import
        /// </summary>
        /// <returns></returns>
        public void KostenStelleImport(Action<int> fiscalYearNotOK, Action<Exception> error, int LLKey, Action refreshUI)
        {
            // Imports active, non-project cost centres in two passes: groups first with parent -1,
            // then members with the parent taken from their groupFID cell. The last argument is
            // true when the centre has at least one entry in Methods.
            Manager manager = null;

            try
            {
                // get client guid from globals
                Model.OptionenStru optionen = _optionenDao.DataStru();
                manager = FindAndSetFibuClientByGuid(optionen);

                int abrechnungsjahr = Lohnlauf.Abrechnungsdatum.Year;
                var notFiscalYearFound = true;
                foreach (IFiscalYear fiscalYear in manager.Client.FiscalYears)
                {
                    if (Lohnlauf.Abrechnungsdatum.NoTime().InRange(fiscalYear.DateFrom.NoTime(), fiscalYear.DateUntil.NoTime()))
                    {
                        manager.SetGlobalFiscalYear(fiscalYear);
                        notFiscalYearFound = false;
                        break;
                    }
                }

                if (notFiscalYearFound)
                {
                    // User Callback
                    fiscalYearNotOK(abrechnungsjahr);
                    return;
                }

                manager.LoadCostCenters();
                IData costCenters = manager.CostCenters;

                // first save groups first
                foreach (CostCenter costCenter in costCenters)
                {
                    // Inactive centres are skipped in both passes. If they exist locally, the
                    // cleanup at the end deletes them.
                    if (costCenter.IsInactive) continue;

                    if (!costCenter.IsGroup) continue;
                    if (costCenter.IsProject) continue;

                    // check if new or existing
                    if (!Kostenstelle.CheckHatDuplicateKuerzel(LLKey,
                        costCenter.Code, -1))
                    {
                        Kostenstelle.Neu(LLKey, costCenter.Code, costCenter.ID, costCenter.Guid, costCenter.Name,
                            -1, costCenter.Methods.Count > 0);
                    }
                    else
                    {
                        Kostenstelle.Update(LLKey, costCenter.Code, costCenter.ID, costCenter.Guid, costCenter.Name,
                            -1, costCenter.Methods.Count > 0);
                    }
                }

                // Members are handled only after every group has been written by the loop above.
                foreach (CostCenter costCenter in costCenters)
                {
                    if (costCenter.IsInactive) continue;
                    if (costCenter.IsGroup) continue;
                    if (costCenter.IsProject) continue;

                    if (!Kostenstelle.CheckHatDuplicateKuerzel(LLKey,
                        costCenter.Code, -1))
                    {
                        // new record
                        foreach (TzDataCell cell in costCenter.Cells)
                        {
                            if (cell.Name == "groupFID")
                            {
                                int groupFID = cell.IntValue;
                                Kostenstelle.Neu(LLKey, costCenter.Code, costCenter.ID, costCenter.Guid, costCenter.Name,
                                    groupFID, costCenter.Methods.Count > 0);
                                break;
                            }
                        }
                    }
                    else
                    {
                        //update record
                        foreach (TzDataCell cell in costCenter.Cells)
                        {
                            if (cell.Name == "groupFID")
                            {
                                int groupFID = cell.IntValue;
                                Kostenstelle.Update(LLKey, costCenter.Code, costCenter.ID, costCenter.Guid, costCenter.Name,
                                    groupFID, costCenter.Methods.Count > 0);
                                break;
                            }
                        }
                    }
                }

                new Kostenstelle();

                var centers = Kostenstelle.DataList(LLKey);
                foreach (sal_kostenstellen center in centers)
                {
                    // Cleanup covers groups and members alike. Any local centre whose trimmed
                    // number is unknown or inactive on the server is deleted.
                    ICostCenter foundCostCenter = manager.FindCostCenter(Helper.SecureTrim(center.kstnr));
                    if (foundCostCenter == null || (foundCostCenter != null && foundCostCenter.IsInactive))
                    {
                        center.Delete();
                    }
                }

                // need to refetch the data
                refreshUI();
            }
            catch (Exception e)
            {
                error(e);
            }
            finally
            {
                // disconnect from fibu server
                if ((manager != null) && (manager.IsConnected))
                {
                    manager.Logout();
                    manager.Close();
                    manager.Dispose();
                }
            }
        }

        /// <summary>
        /// Overwrites the first record in vatList, or a new record when the list is empty, with the
        /// server's description, code, inclusive flag, account and input-tax flag. Quote and Rate
        /// are converted to double, for example 7.7 stays 7.7. Further local records with the same
        /// code are left unchanged.
        /// </summary>
        private static void AddFromTopal(IEnumerable<sal_mwst> vatList, IVAT vat)
        {
            sal_mwst savec = vatList.FirstOrDefault() ?? new sal_mwst();

            savec.Beschreibung = vat.Description;
            savec.Code = vat.Code;
            savec.Inklusive = vat.IsInclusive;
            savec.Konto = vat.AccountCode;
            savec.Quote = System.Convert.ToDouble(vat.Quote);
            savec.Satz = System.Convert.ToDouble(vat.Rate);
            savec.Vorsteuer = vat.IsInputTax;

            savec.Save();
        }

        #region Find Clients / Client by GUID/ Client by CurrentConfig / ResetClient


        /// <summary>
        /// Finds the Topal Client via guid of optionen
        /// </summary>
        /// <param name="manager"></param>
        /// <param name="optionen"></param>
        /// <returns></returns>
        public IClient GetFibuClientByGuid(TopalServerAPI.Manager manager, Model.OptionenStru optionen)
        {
            // Reads manager.Clients only, so LoadGlobalClients must already have run. Cast is
            // lazy, so nothing is enumerated until the GUID check below passes.
            IEnumerable<IClient> clients = manager.Clients.Cast<IClient>();

            // No GUID, or Guid.Empty, means no client is configured. Returning null here makes
            // FindAndSetFibuClientByGuid throw.
            if (!optionen.TopalGUID.HasValue || optionen.TopalGUID.Equals(Guid.Empty))
            {
                Logger.Debug("NoFibu Client GUID set " + optionen.TopalGUID);
                return null;
            }

            // SingleOrDefault throws if two clients share the GUID. A match becomes the manager's
            // global client, and the callers' manager.Client and Load calls then operate on it.
            IClient foundClient = clients.SingleOrDefault(x => x.GUID.Equals(optionen.TopalGUID));

            if (foundClient != null)
            {
                manager.SetGlobalClient(foundClient);
            }
            else
            {
                Logger.Debug($"Cannot find Fibu Client with GUID {optionen.TopalGUID}");
            }

            return foundClient;
        }

        /// <summary>
        /// Opens a session, loads the clients and selects the configured one. The caller owns the
        /// returned connected manager and must log out and close it, which every caller in this
        /// class does in finally. Throws with the GUID in the message when no client is found.
        /// </summary>
        internal TopalServerAPI.Manager FindAndSetFibuClientByGuid(Model.OptionenStru optionen)
        {
            new FibuConnectionActionHandler().Handle(out Manager manager);

            manager.LoadGlobalClients();

            IClient foundClient = GetFibuClientByGuid(manager, optionen);
            if (foundClient == null)
            {
                throw new Exception(string.Format(Resources.FibuSandbox_FindAndSetFibuClientByGuid_Fibu_Mandant__0__nicht_gefunden, optionen.TopalGUID));
            }

            return manager;
        }
        #endregion

        #region Fibu Version Checking

        /// <summary>
        /// Root of the .NET 4 global assembly cache under the Windows folder, searched by
        /// FibuVersion.
        /// </summary>
        private static readonly string FIBU_GAC_LOCATION = Environment.GetFolderPath(Environment.SpecialFolder.Windows) + @"\Microsoft.NET\assembly\";

        /// <summary>
        /// Static logger shared by all instances. MigrateTopalMandantenGuid and the GUID lookups
        /// use it as well.
        /// </summary>
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// just load the dll's and create the manager
        /// </summary>
        public void TouchFibuDll()
        {
            // Constructing a Manager makes the runtime load the interface assemblies. The instance
            // is discarded without any method being called on it.
            var manager = new Manager();
        }

        /// <summary>
        /// Checks the Fibu Version, tries loading the dll and
        /// gets the version from assembly
        /// </summary>
        public Version FibuVersion()
        {
            Logger.Debug("Checking Fibu Version...");

            // Keeps the version found for the TOPAL SAPI assembly in _sapiVersion as well as
            // returning it.
            _sapiVersion = AssemblyUtils.FindAssemblyVersion(FIBU_SAPI_DLL, FIBU_GAC_LOCATION);

            return _sapiVersion;
        }

        #endregion

        #endregion
    }
}
