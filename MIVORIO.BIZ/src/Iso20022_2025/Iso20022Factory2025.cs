/*
 * Turns a list of payment ids into one ISO 20022 payment order XML document per company bank
 * account. GenerateFiles loads the payments, keeps those that have a payout type other than cash,
 * and groups them by their Sender. For each group it builds a Pain001Generator and adds up to four
 * payment-info blocks: salary SEPA, salary non-SEPA, non-salary SEPA and non-salary non-SEPA. Each
 * block then receives one transaction per payment, grouped by receiver. The execution date is
 * stored in a field by GenerateFiles and read by the block methods, so those methods only work
 * after GenerateFiles has set it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DevExpress.Xpo;
using NLog;
using Payroll.Iso20022Service;
using Payroll.Iso20022Service.Providers;
using StructureMap;
using Commons;
using Iso20022Service.ch.obbenix.iso20022.pain001._2024;
using Model_Receiver = Payroll.Iso20022Service.Model.Receiver;
using Model_Transactions = Payroll.Iso20022Service.Model.Transactions;

namespace MIVORIO.BIZ.Iso20022_2025
{
    // Inside the namespace, so that it is found before the namespace MIVORIO.BIZ.Model.
    using Model = Payroll.Iso20022Service.Model;

    /// <summary>
    /// Holds the company account a payment is paid from. Equality and hashing use only the account
    /// number and the bank name, so it can serve as the grouping key that decides which payments
    /// share a file.
    /// </summary>
    public class Sender
    {
        public KontoArt? firma_auszahlungstyp { get; set; }
        public string firma_kontonr { get; set; }
        public string firma_clearingnr { get; set; }
        public string firma_bankname { get; set; }
        public string firma_waehrung1 { get; set; }
        public string firma_waehrung2 { get; set; }
        public string firma_waehrung3 { get; set; }
        public string firma_waehrung4 { get; set; }
        public string firma_kurzwaehrung { get; set; }
        public string firma_bezeichnung { get; set; }
        public string firma_strasse { get; set; }
        public string firma_plz { get; set; }
        public string firma_ort { get; set; }
        public int? firma_prioritaet { get; set; }
        public int? firma_prioritaetfirma { get; set; }
        public string firma_bankort { get; set; }
        public string firma_bankplz { get; set; }
        public string firma_bankstrasse { get; set; }
        public string firmabank_swift { get; set; }
        public int? firma_fibukonto { get; set; }

        public override string ToString()
        {
            return $"Sender[{firma_kontonr}, {firma_bankname}]";
        }

        /// <summary>
        /// Two senders with the same firma_kontonr and firma_bankname are equal even if their
        /// currencies, addresses or priorities differ. Their payments therefore end up in the same
        /// file, and the first Sender instance seen becomes the group key.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is Sender sender)
            {
                return firma_kontonr == sender.firma_kontonr
                       && firma_bankname == sender.firma_bankname;
            }

            return false;
        }

        /// <summary>
        /// Combines the same two fields that Equals compares, so equal senders hash alike as
        /// GroupBy and ToDictionary require.
        /// </summary>
        public override int GetHashCode()
        {
            return HashCode.Combine(firma_kontonr, firma_bankname);
        }
    }

    /// <summary>
    /// Holds one payment row. This factory reads only auszahlungstyp, betrag, kontonr, key_zahlung,
    /// mabank_swift and qrreferencenr from it.
    /// </summary>
    public class Transaction
    {
        public int key_zahlung { get; set; }
        public string bankstrasse { get; set; }
        public int auszahlungsprioritaet { get; set; }
        public KontoArt? auszahlungstyp { get; set; }
        public int? dtaart { get; set; }
        public int? gutschriftsanzeige { get; set; }
        public string kontonr { get; set; }
        public string clearingnr { get; set; }
        public string bankname { get; set; }
        public string bankort { get; set; }
        public string bankplz { get; set; }
        public double? betrag { get; set; }
        public int? auszahlungsart { get; set; }
        public double? fixbetrag { get; set; }
        public DateTime? vondatum { get; set; }
        public DateTime? bisdatum { get; set; }
        public int bezahlt { get; set; }
        public DateTime? zahlungsdatum { get; set; }
        public int auszahlungs_nr { get; set; }
        public int? zahlungs_status { get; set; }
        public string aufbereitet_von { get; set; }
        public DateTime? aufbereitet_am { get; set; }
        public string vorbereitet_von { get; set; }
        public DateTime? vorbereitet_am { get; set; }
        public string ausgefuehrt_von { get; set; }
        public DateTime? ausgefuehrt_am { get; set; }
        public string fixiert_von { get; set; }
        public DateTime? fixiert_am { get; set; }
        public int? fixier_status { get; set; }
        public string fixier_bemerkung { get; set; }
        public int? fixier_keyold { get; set; }
        public int? error_warning_nr { get; set; }
        public int? error_locked { get; set; }
        public int? Iban { get; set; }
        public string ezagtaxkonto { get; set; }
        public string ezaglastkonto { get; set; }
        public int? ezagsanr { get; set; }
        public string mabank_swift { get; set; }
        public double? Einheit { get; set; }
        public double? Kurs { get; set; }
        public double? CHFBetrag { get; set; }
        public double? CHFFixBetrag { get; set; }
        public string Errors { get; set; }
        public string qrreferencenr { get; set; }
    }

    [Singleton]
    public class Iso20022Factory
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
        private readonly Jahrauszahlung _jahrauszahlungDao;
        /// <summary>
        /// Set at the start of every GenerateFiles call and used as the requested execution date of
        /// every payment-info block built during that call.
        /// </summary>
        private DateTime _executionDate;

        public Iso20022Factory(Jahrauszahlung jahrauszahlungDao)
        {
            _jahrauszahlungDao = jahrauszahlungDao;
        }

        /// <summary>
        /// Returns one pair per sender group, with the company account number as key and the
        /// serialized XML as value. Two groups with the same account number but different bank
        /// names give two pairs with the same key. An empty id list, or one that leaves only cash
        /// or untyped payments, yields an empty list.
        /// </summary>
        public List<KeyValuePair<string, string>> GenerateFiles(List<int> paymentIds, DateTime executionDate)
        {
            //Load payments
            Logger.Debug("Start generating ISO 20022 files");
            _executionDate = executionDate;

            // Payments whose auszahlungstyp is null are dropped together with cash payments.
            // Grouping uses Sender equality, so the dictionary has one entry per account number
            // and bank name pair.
            var paymentsDictionary = _jahrauszahlungDao
                .Load(paymentIds, null)
                .ConvertAll(x => new Payment(x))
                .Where(x => x.Transaction.auszahlungstyp.HasValue && x.Transaction.auszahlungstyp != KontoArt.Cash) //Exclude cash
                .ToList()
                .GroupBy(x => x.Sender)
                .ToDictionary(x => x.Key, y => y.ToList());

            // The session stays open until every file has been serialized. The list is returned
            // from inside the using block, so the session is disposed only after all work is done.
            using (var session = new Session())
            {
                Logger.Debug("Initializing cache");
                // The cache is initialised with all sender keys at once. The single company name
                // it returns is used as the sender party name in every file.
                var cache = new IsoCache()
                    .Init(session, paymentsDictionary.Keys.ToList());
                var senderName = cache.GetCompany().bezeichnung.SecureTrim();
				var iso20022Version = Assembly.GetEntryAssembly()?.GetName().Version.ToString(3);
                var isoFiles = new List<KeyValuePair<string, string>>();

                foreach (var sender in paymentsDictionary)
                {
                    Logger.Debug($"Generating ISO for company account '{sender.Key.firma_kontonr}'");

                    //Mapping
                    var myBank = cache.GetBank(sender.Key.firma_clearingnr);
                    // A new generator is created per sender, so each file starts empty. The
                    // IdProvider id is read once for each file. The BIC comes from the bank found
                    // by the company clearing number, and it is null when no bank is found.
                    var generator = new Pain001Generator(
                        new Configuration()
                        {
                            UniqueDocumentId = IdProvider.Current.Id,
                            AutoCalculateControlSum = true,
                            Version =  iso20022Version,
                            Product = "Obbenix Payroll",
                            Company = "Obbenix Solutions AG",
                        },
                        new Model.Sender
                        {
                            SenderPartyName = senderName.SecureTrim(),
                            SenderIban = sender.Key.firma_kontonr,
                            SenderBic = myBank?.Swift.SecureTrim()
                        });

                    //Make the 4 levels
                    AddBLevelSalarySepa(sender, generator);
                    // The four calls fix the order of the payment-info blocks in the file. Each
                    // payment matches exactly one of the four salary/SEPA combinations, so it is
                    // added once.
                    AddBLevelSalaryNoSepa(sender, generator);
                    AddBLevelNoSalarySepa(sender, generator);
                    AddBLevelNoSalaryNoSepa(sender, generator);

                    //Get the document
                    var isoFile = generator.GetSerializedXml();
                    Logger.Debug($"ISO for company account '{sender.Key.firma_kontonr}' generated");
                    // The serialized XML is added under the company account number.
                    isoFiles.Add(new KeyValuePair<string, string>(sender.Key.firma_kontonr, isoFile));
                }

                return isoFiles;
            }
        }

        private void AddBLevelNoSalaryNoSepa(KeyValuePair<Sender, List<Payment>> sender, Pain001Generator generator)
        {
            var cLevSalaerSepa = sender.Value
                .Where(c => c.IsSalary == false && c.IsSepa == false)
                .ToList();

            // An empty combination returns before AddPaymentInfo is called, so no empty
            // payment-info block is written.
            if (cLevSalaerSepa.Count <= 0) return;

            Logger.Debug($"-->Adding {cLevSalaerSepa.Count} BLevels no salary, no sepa");
            // Non-salary, non-SEPA payments get a block with service level "TRF" and neither the
            // SEPA nor the salary flag.
            var paymentInfo = generator.AddPaymentInfo(_executionDate, serviceLevelCode: "TRF", isPrivatPayment: true);
            AddTransactions(cLevSalaerSepa, generator, paymentInfo);
        }
        
        private void AddBLevelNoSalarySepa(KeyValuePair<Sender, List<Payment>> sender, Pain001Generator generator)
        {
            var cLevSalaerSepa = sender.Value
                .Where(c => c.IsSalary == false && c.IsSepa == true)
                .ToList();

            if (cLevSalaerSepa.Count <= 0) return;

            Logger.Debug($"-->Adding {cLevSalaerSepa.Count} BLevels no salary, sepa");
            // Same as the other blocks except that isSepa is set.
            var paymentInfo = generator.AddPaymentInfo(_executionDate, serviceLevelCode: "TRF", isPrivatPayment: true, isSepa: true);
            AddTransactions(cLevSalaerSepa, generator, paymentInfo);
        }

        private void AddBLevelSalaryNoSepa(KeyValuePair<Sender, List<Payment>> sender, Pain001Generator generator)
        {
            var cLevSalaerSepa = sender.Value
                .Where(c => c.IsSalary == true && c.IsSepa == false)
                .ToList();

            if (cLevSalaerSepa.Count <= 0) return;

            Logger.Debug($"-->Adding {cLevSalaerSepa.Count} BLevels salary, no sepa");
            // Salary payments outside SEPA get the salary flag but not the SEPA flag.
            var paymentInfo = generator.AddPaymentInfo(_executionDate, serviceLevelCode: "TRF", isPrivatPayment: true, isSalary: true);
            AddTransactions(cLevSalaerSepa, generator, paymentInfo);
        }

        private void AddBLevelSalarySepa(KeyValuePair<Sender, List<Payment>> sender, Pain001Generator generator)
        {
            var cLevSalaerSepa = sender.Value
                .Where(c => c.IsSalary == true && c.IsSepa == true)
                .ToList();

            if (cLevSalaerSepa.Count <= 0) return;

            Logger.Debug($"-->Adding {cLevSalaerSepa.Count} BLevels salary, sepa");
            // The only block that sets both isSepa and isSalary.
            var paymentInfo = generator.AddPaymentInfo(_executionDate, "TRF", isPrivatPayment: true, isSepa: true, isSalary: true);
            AddTransactions(cLevSalaerSepa, generator, paymentInfo);
        }

        /// <summary>
        /// Adds every payment of one block to the given payment-info. All transactions for one
        /// receiver are added together, after that receiver has been mapped once to the ISO model.
        /// </summary>
        private void AddTransactions(List<Payment> cLevSalaerSepa, Pain001Generator generator, PaymentInstruction30 paymentInfo)
        {
            // Payments are grouped by their Receiver object, so how receivers merge depends on
            // that type's equality. Transactions of one receiver follow each other in the block.
            var cLevGroupedByReceiver = cLevSalaerSepa.GroupBy(x => x.Receiver).ToDictionary(x => x.Key, y => y.ToList());

            foreach (var receiver in cLevGroupedByReceiver)
            {
                Logger.Debug($"---> Start adding transactions for receiver {receiver.Key.mitarbeiter_name.SecureTrim()} {receiver.Key.mitarbeiter_vorname.SecureTrim()}");
                var isoReceiver = GetRealReceiver(receiver.Key);

                // A receiver that maps to null is skipped together with all of its payments.
                if (isoReceiver == null) continue;

                // The query is lazy, so GetTransaction runs for each payment while the inner loop
                // enumerates it.
                var transactions = receiver.Value.Select(GetTransaction).Where(transaction => transaction != null);

                foreach (var transaction in transactions)
                {
                    Logger.Debug($"---> Add transaction {transaction.ReceiverIban} {transaction.Amount} {transaction.CurrencyCode}");
                    generator.AddTransaction(paymentInfo, isoReceiver, transaction);
                }

            }
        }

        /// <summary>
        /// Builds an IBAN/QR-reference transfer from one payment. The currency comes from the
        /// company account and not from the payment.
        /// </summary>
        private Model_Transactions.TransactionBase GetTransaction(Payment payment)
        {
            // When the receiver has a beguenstigter, that party's text is used as remittance
            // information.
            var beguenstigter = Convert.ToBoolean(payment.Receiver.beguenstigter);
            // A null betrag is sent as 0; otherwise the double is cast to decimal, so 1234.5
            // becomes 1234.5m. The end-to-end id is built from key_zahlung, so key 42 gives
            // "ENDTOENDID-42". The remittance array always has one element, which is null when
            // there is no beguenstigter.
            return new Model_Transactions.TransactionIBANandQRR
            {
                CurrencyCode = payment.Sender.firma_kurzwaehrung.SecureTrim(),
                Amount = (decimal)((payment.Transaction.betrag)??0),
                ReceiverIban = payment.Transaction.kontonr.SecureTrim(),
                ReferenceIdentification = $"ENDTOENDID-{payment.Transaction.key_zahlung}",
                ReceiverBIC = payment.Transaction.mabank_swift.SecureTrim(),
                QRReferenceNumber = payment.Transaction.qrreferencenr,
                AdditionalRemittanceInformation = new[] { beguenstigter ? payment.Receiver.beguenstigter_dtatext.SecureTrim() : null }
            };
        }

        /// <summary>
        /// Picks the party the bank should pay: the beguenstigter when the flag converts to true,
        /// otherwise the employee.
        /// </summary>
        private Model_Receiver GetRealReceiver(Receiver receiver)
        {
            if (receiver == null)
                return null;
            // Convert.ToBoolean decides the branch, so the same flag also chooses the remittance
            // text in GetTransaction and stays in step with it.
            var beguenstigter = Convert.ToBoolean(receiver.beguenstigter);

            // Both branches join last name and first name with one space, so "A" and "B" give "A
            // B". Street, house number, postcode, town and country are copied from the chosen
            // party without trimming.
            return beguenstigter ?
                new Model_Receiver
                {
                    Name = receiver.beguenstigter_name + " " + receiver.beguenstigter_vorname,
                    StreetName = receiver.beguenstigter_strasse,
                    StreetNumber = receiver.beguenstigter_houseNr,
                    Zip = receiver.beguenstigter_plz,
                    City = receiver.beguenstigter_ort,
                    CountryCode = receiver.beguenstigter_land
                }
                :
                new Model.Receiver
                {
                    Name = receiver.mitarbeiter_name + " " + receiver.mitarbeiter_vorname,
                    StreetName = receiver.mitarbeiter_strasse,
                    StreetNumber = receiver.mitarbeiter_houseNr,
                    Zip = receiver.mitarbeiter_plz,
                    City = receiver.mitarbeiter_ort,
                    CountryCode = receiver.mitarbeiter_land
                };
        }
    }
}
