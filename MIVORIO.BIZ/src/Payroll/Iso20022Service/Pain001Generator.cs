/*
 * Writes one pain.001.001.09 credit transfer file (ISO 20022, Swiss payment standards) for one
 * debtor account. The file is built block by block: AddPaymentInfo opens a payment-info block
 * (execution date, service level, salary purpose), AddTransaction adds a transfer to a block, and
 * GetSerializedXml counts the transfers, adds the control sums if asked and returns the XML.
 * A transfer whose IBAN fails the IBAN check is not written; blocks without transfers are left out.
 */
namespace Payroll.Iso20022Service
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Xml;
    using System.Xml.Serialization;
    using global::Iso20022Service.ch.obbenix.iso20022.pain001._2024;
    using NLog;
    using SinKien.IBAN4Net;
    using Model.Transactions;

    public class Pain001Generator
    {
        public const string Pain001Namespace = "urn:iso:std:iso:20022:tech:xsd:pain.001.001.09";
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        private readonly Configuration _configuration;
        private readonly Model.Sender _sender;
        private readonly Document _document;

        public Pain001Generator(Configuration configuration, Model.Sender sender)
        {
            _configuration = configuration;
            _sender = sender;
            _document = new Document
            {
                CstmrCdtTrfInitn = new CustomerCreditTransferInitiationV09
                {
                    GrpHdr = new GroupHeader85
                    {
                        MsgId = configuration.UniqueDocumentId,
                        CreDtTm = DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture),
                        InitgPty = new PartyIdentification135 { Nm = sender.SenderPartyName, CtctDtls = SoftwareContact(configuration) }
                    }
                }
            };
        }

        /// <summary>
        /// Opens a payment-info block executed on the given date. A SEPA block gets the service
        /// level SEPA and the charges of the SEPA scheme (SLEV), any other the given service level code; a salary
        /// block gets the category purpose SALA; a private block is booked as one sum on the
        /// debtor's account (batch booking), so that single payments do not show there.
        /// </summary>
        public PaymentInstruction30 AddPaymentInfo(DateTime executionDate, string serviceLevelCode, bool isPrivatPayment, bool isSepa = false, bool isSalary = false)
        {
            var paymentInfo = new PaymentInstruction30
            {
                PmtInfId = $"PMTINF-{_document.CstmrCdtTrfInitn.PmtInf.Count + 1}",
                PmtMtd = "TRF",
                BtchBookg = isPrivatPayment,
                BtchBookgSpecified = true,
                PmtTpInf = new PaymentTypeInformation26
                {
                    SvcLvl = new ServiceLevel8Choice { Cd = isSepa ? "SEPA" : serviceLevelCode },
                    CtgyPurp = isSalary ? new CategoryPurpose1Choice { Cd = "SALA" } : null
                },
                ReqdExctnDt = new DateAndDateTime2Choice { Dt = executionDate.Date },
                Dbtr = new PartyIdentification135 { Nm = _sender.SenderPartyName },
                DbtrAcct = new CashAccount38 { Id = new AccountIdentification4Choice { IBAN = _sender.SenderIban } },
                DbtrAgt = new BranchAndFinancialInstitutionIdentification6 { FinInstnId = new FinancialInstitutionIdentification18 { BICFI = NullIfBlank(_sender.SenderBic) } },
                ChrgBr = ChargeBearerType1Code.SLEV,
                ChrgBrSpecified = isSepa
            };
            _document.CstmrCdtTrfInitn.PmtInf.Add(paymentInfo);
            return paymentInfo;
        }

        /// <summary>
        /// Adds a transfer to the receiver to the block, unless the receiver's IBAN is not valid.
        /// </summary>
        public void AddTransaction(PaymentInstruction30 paymentInfo, Model.Receiver receiver, TransactionBase transaction)
        {
            if (!IbanUtils.IsValid(transaction.ReceiverIban, out var violation))
            {
                Logger.Warn($"Transaction {transaction.ReferenceIdentification} not written: IBAN '{transaction.ReceiverIban}' is not valid ({violation})");
                return;
            }

            paymentInfo.CdtTrfTxInf.Add(new CreditTransferTransaction34
            {
                PmtId = new PaymentIdentification6 { EndToEndId = transaction.ReferenceIdentification },
                Amt = new AmountType4Choice { InstdAmt = new ActiveOrHistoricCurrencyAndAmount { Ccy = transaction.CurrencyCode, Value = Math.Round(transaction.Amount, 2, MidpointRounding.AwayFromZero) } },
                CdtrAgt = NullIfBlank(transaction.ReceiverBIC) == null ? null : new BranchAndFinancialInstitutionIdentification6 { FinInstnId = new FinancialInstitutionIdentification18 { BICFI = transaction.ReceiverBIC } },
                Cdtr = new PartyIdentification135 { Nm = NullIfBlank(receiver.Name?.Trim()), PstlAdr = Address(receiver) },
                CdtrAcct = new CashAccount38 { Id = new AccountIdentification4Choice { IBAN = transaction.ReceiverIban } },
                RmtInf = Remittance(transaction)
            });
        }

        /// <summary>
        /// Returns the file as UTF-8 XML text, or null when no block holds a transfer.
        /// </summary>
        public string GetSerializedXml()
        {
            var initiation = _document.CstmrCdtTrfInitn;
            initiation.PmtInf.RemoveAll(x => x.CdtTrfTxInf.Count == 0);
            if (initiation.PmtInf.Count == 0) return null;

            foreach (var paymentInfo in initiation.PmtInf)
            {
                paymentInfo.NbOfTxs = paymentInfo.CdtTrfTxInf.Count.ToString(CultureInfo.InvariantCulture);
                paymentInfo.CtrlSum = paymentInfo.CdtTrfTxInf.Sum(x => x.Amt.InstdAmt.Value);
                paymentInfo.CtrlSumSpecified = _configuration.AutoCalculateControlSum;
            }

            initiation.GrpHdr.NbOfTxs = initiation.PmtInf.Sum(x => x.CdtTrfTxInf.Count).ToString(CultureInfo.InvariantCulture);
            initiation.GrpHdr.CtrlSum = initiation.PmtInf.Sum(x => x.CtrlSum);
            initiation.GrpHdr.CtrlSumSpecified = _configuration.AutoCalculateControlSum;

            var namespaces = new XmlSerializerNamespaces();
            namespaces.Add(string.Empty, Pain001Namespace);
            using (var stream = new MemoryStream())
            {
                using (var writer = XmlWriter.Create(stream, new XmlWriterSettings { Encoding = new UTF8Encoding(false), Indent = true }))
                {
                    new XmlSerializer(typeof(Document), Pain001Namespace).Serialize(writer, _document, namespaces);
                }

                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        /// <summary>
        /// The software that wrote the file, as the initiating party's other contact details
        /// (channel types NAME, PRVD and VRSN).
        /// </summary>
        private static Contact4 SoftwareContact(Configuration configuration)
        {
            var contact = new Contact4();
            AddContact(contact, "NAME", configuration.Product);
            AddContact(contact, "PRVD", configuration.Company);
            AddContact(contact, "VRSN", configuration.Version);
            return contact.Othr.Count == 0 ? null : contact;
        }

        private static void AddContact(Contact4 contact, string channelType, string id)
        {
            if (NullIfBlank(id) != null) contact.Othr.Add(new OtherContact1 { ChanlTp = channelType, Id = id });
        }

        private static PostalAddress24 Address(Model.Receiver receiver)
        {
            var address = new PostalAddress24
            {
                StrtNm = NullIfBlank(receiver.StreetName),
                BldgNb = NullIfBlank(receiver.StreetNumber),
                PstCd = NullIfBlank(receiver.Zip),
                TwnNm = NullIfBlank(receiver.City),
                Ctry = NullIfBlank(receiver.CountryCode)
            };
            return new[] { address.StrtNm, address.BldgNb, address.PstCd, address.TwnNm, address.Ctry }.All(x => x == null) ? null : address;
        }

        /// <summary>
        /// A QR reference goes into the structured remittance with the text lines as additional
        /// information; without one the text lines form the unstructured remittance.
        /// </summary>
        private static RemittanceInformation16 Remittance(TransactionBase transaction)
        {
            var lines = (transaction.AdditionalRemittanceInformation ?? new string[0]).Where(x => NullIfBlank(x) != null).ToList();
            var qrReference = NullIfBlank((transaction as TransactionIBANandQRR)?.QRReferenceNumber);

            if (qrReference != null)
            {
                return new RemittanceInformation16
                {
                    Strd = new StructuredRemittanceInformation16
                    {
                        CdtrRefInf = new CreditorReferenceInformation2
                        {
                            Tp = new CreditorReferenceType2 { CdOrPrtry = new CreditorReferenceType1Choice { Prtry = "QRR" } },
                            Ref = qrReference
                        },
                        AddtlRmtInf = lines.Count == 0 ? null : lines
                    }
                };
            }

            return lines.Count == 0 ? null : new RemittanceInformation16 { Ustrd = string.Join(" ", lines) };
        }

        private static string NullIfBlank(string value)
        {
            return string.IsNullOrWhiteSpace(value) ? null : value;
        }
    }
}
