/*
 * Turns the documents returned by IsoModelBuilder into one XML tree per company account, each a
 * Document root with namespace and schema-location attributes, wrapped in its own XMLSection. The
 * constructor does all the building, and afterwards GetEntries exposes the sections and Count
 * totals them. Within a document, a group header (A level) comes first, followed by payment blocks
 * (B levels), each holding its transfer transactions (C levels). Account ids and creditor agents
 * are delegated to the two visitor classes. Money values go through a cloned number format so that
 * amounts print with a dot and with no symbol or grouping.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Commons;
using NLog;
using Payroll.Serializers.API;
using Payroll.Serializers.Xml;
using Attribute = Payroll.Serializers.Xml.Attribute;

namespace MIVORIO.BIZ.ISO20022
{
    internal class IsoXmlModel
    {
        private readonly IsoModelBuilder _modelBuilder;
        /// <summary>
        /// Copy of the current culture's number format with an empty currency symbol and group
        /// separator and a dot as decimal separator; only FormatCurrencyValue reads it.
        /// </summary>
        private readonly NumberFormatInfo _localFormat;
        private static readonly Attribute XMLNS = new Attribute(NameSpace.XMLNS, "http://www.six-interbank-clearing.com/de/pain.001.001.03.ch.02.xsd");
        private static readonly Attribute XMLNS_XSI = new Attribute(NameSpace.XMLNS_XSI, "http://www.w3.org/2001/XMLSchema-instance");
        private static readonly Attribute XSI_SCHEMA_LOC = new Attribute(NameSpace.XSI_SCHEMA_LO, "http://www.six-interbank-clearing.com/de/pain.001.001.03.ch.02.xsd  pain.001.001.03.ch.02.xsd");
        /// <summary>
        /// This one list instance is attached to every Document root that Documents builds.
        /// </summary>
        private readonly List<IAttribute> _attributes = new List<IAttribute>
                                              {
                                                  XMLNS, XMLNS_XSI, XSI_SCHEMA_LOC
                                              };
        private readonly IAccountTypeVisitor _accountTypeVisitor = new AccountTypeVisitor();
        private readonly IAccountInfoVisitor _accountInfoVisitor = new AccountInfoVisitor();
        /// <summary>
        /// Keyed by the company account that the builder grouped documents under, and filled once
        /// in the constructor.
        /// </summary>
        private readonly IDictionary<IsoModel.ICompanyAccount, XMLSection<IModelEntry>> _entries = new Dictionary<IsoModel.ICompanyAccount, XMLSection<IModelEntry>>();
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        public static class NameSpace
        {
            public static string XMLNS = "xmlns";
            public static string XMLNS_XSI = "xmlns:xsi";
            public static string XSI_SCHEMA_LO = "xsi:schemaLocation";
        }

        public IsoXmlModel(IIsoModelConfig config)
        {
            Logger.Debug(@"Creating ISO 20022 xml models...");
            _modelBuilder = new IsoModelBuilder(config);
            // The clone gives a writable copy of CurrentInfo. It must be configured before
            // Documents runs, because ALevel and Amount format through it.
            _localFormat = (NumberFormatInfo)NumberFormatInfo.CurrentInfo.Clone();
            _localFormat.CurrencyDecimalSeparator = ".";
            _localFormat.CurrencySymbol = string.Empty;
            _localFormat.CurrencyGroupSeparator = string.Empty;
            foreach (var document in Documents())
            {
                // Dictionary.Add throws if the same company account key comes up twice.
                _entries.Add(document.Key, (new XMLSection<IModelEntry>(config)).Add(document.Value));
            }
            Logger.Debug(@"ISO 20022 xml models successfully created");
        }

        public IDictionary<IsoModel.ICompanyAccount, XMLSection<IModelEntry>> GetEntries()
        {
            return _entries;
        }

        public int Count()
        {
            // Adds up each section's own Count, giving 0 when the builder produced no documents.
            return _entries.Values.Sum(item => item.Count());
        }

        private IDictionary<IsoModel.ICompanyAccount, IModelEntry> Documents()
        {
            Logger.Debug("Adding Document node..");
            var documents = _modelBuilder.Build();
            var modelEntries = new Dictionary<IsoModel.ICompanyAccount, IModelEntry>(documents.Count);
            foreach (var document in documents)
            {
                // Each document becomes Document > CstmrCdtTrfInitn, whose children are the header
                // followed by the payment blocks.
                modelEntries.Add(document.Key, new XMLEntry(@"Document")
                    .Attributes(_attributes)
                    .AddChild(new XMLEntry("CstmrCdtTrfInitn").AddChildren(Levels(document.Value))));
            }
            return modelEntries;
        }

        private List<IModelEntry> Levels(IsoModel.IDocument document)
        {
            Logger.Debug("Adding A-/B-Levels..");
            // The header comes first, then the B levels in the collection's enumeration order, and
            // that order is kept in the output.
            var levels = new List<IModelEntry>
            {
                ALevel(document.ALevel)
            };
            levels.AddRange(BLevels(document.BLevels));
            return levels;
        }

        private IModelEntry ALevel(IsoModel.IALevel aLevel)
        {
            Logger.Debug("Adding A Level..");
            // CreDtTm uses the "s" sortable pattern, yyyy-MM-ddTHH:mm:ss with no offset. CtrlSum
            // goes through FormatCurrencyValue, so it uses the same dot-separated, symbol-free
            // form as each amount.
            return new XMLEntry(@"GrpHdr")
                .AddChild(new XMLValueEntry(@"MsgId", aLevel.Id))
                .AddChild(new XMLValueEntry(@"CreDtTm", aLevel.CreationTime.ToString("s")))
                .AddChild(new XMLValueEntry(@"NbOfTxs", aLevel.NrOfTransactions.ToString()))
                .AddChild(new XMLValueEntry(@"CtrlSum", FormatCurrencyValue(aLevel.ControlSum)))
                .AddChild(Party(aLevel.Party));
        }

        private static IModelEntry Party(IsoModel.IParty party)
        {
            Logger.Debug("Adding Party Node..");
            var initg = new XMLEntry(@"InitgPty")
                .AddChild(new XMLValueEntry(@"Nm", party.CompanyName));
            // Contact details are optional; without an Application the initiating party carries
            // only its name.
            if (party.Application != null)
            {
                initg.AddChild(new XMLEntry(@"CtctDtls")
                    .AddChild(new XMLValueEntry(@"Nm", party.Application.Name))
                    .AddChild(new XMLValueEntry(@"Othr", party.Application.Version)));
            }
            return initg;
        }

        private List<IModelEntry> BLevels(ICollection<IsoModel.IBLevel> bLevels)
        {
            Logger.Debug("Adding B Levels..");
            return Levels(bLevels, BLevel);
        }

        private List<IModelEntry> CLevels(ICollection<IsoModel.ICLevel> cLevels)
        {
            Logger.Debug("Adding C Levels..");
            return Levels(cLevels, CLevel);
        }

        /// <summary>
        /// Shared mapping for B and C levels: it presizes the list to the input count and converts
        /// each item in order, and an empty collection yields an empty list.
        /// </summary>
        private static List<IModelEntry> Levels<T>(ICollection<T> levels, System.Func<T, IModelEntry> converter)
        {
            var blevels = new List<IModelEntry>(levels.Count);
            blevels.AddRange(levels.Select(converter));
            return blevels;
        }

        private IModelEntry BLevel(IsoModel.IBLevel level)
        {
            Logger.Debug("Adding B Level for " + level.Id);
            // Children are added in this order, which becomes the element order of the payment
            // block.
            var modelEntry = new XMLEntry(@"PmtInf")
                   .AddChild(new XMLValueEntry(@"PmtInfId", level.Id))
                   .AddChild(new XMLValueEntry(@"PmtMtd", level.PaymentMethod))
                   .AddChild(new XMLValueEntry(@"BtchBookg", level.BatchBooking.ToString().ToLower()))
                   .AddChild(PaymentTpInf(level))
                   .AddChild(new XMLValueEntry(@"ReqdExctnDt", level.ReqExecDate.ToString("yyyy-MM-dd")))
                   .AddChild(Debitor(level.Debitor))
                   .AddChild(DebitorAccount(level.DebitorAccount))
                   .AddChild(DebitorAgent(level.DebitorAgent));
            // ChrgBr is left out when null or empty. The transactions are appended after it, so
            // they follow every payment-level field.
            if (!string.IsNullOrEmpty(level.ChrgBr))
            {
                modelEntry.AddChild(new XMLValueEntry(@"ChrgBr", level.ChrgBr));
            }
            modelEntry.AddChildren(CLevels(level.CLevels));
            return modelEntry;
        }

        private static IModelEntry PaymentTpInf(IsoModel.IBLevel level)
        {
            Logger.Debug("Adding paymentTpInf..");
            // Returns null when neither flag is set, and BLevel passes that result straight to
            // AddChild.
            if (!level.PmtTpInf.IsSalaer && !level.PmtTpInf.IsSepa)
            {
                Logger.Debug("Neither SEPA nor Salär, skipping");
                return null;
            }

            var modelEntry = new XMLEntry(@"PmtTpInf");
            if (level.PmtTpInf.IsSepa)
            {
                Logger.Debug("Salär, adding SEPA tag");
                modelEntry.AddChild(new XMLEntry("SvcLvl").AddChild(new XMLValueEntry(@"Cd", "SEPA")));
            }
            // SALA is written only for salary payments that are not SEPA. With both flags set, the
            // output holds just SvcLvl/Cd SEPA.
            if (level.PmtTpInf.IsSalaer && !level.PmtTpInf.IsSepa)
            {
                Logger.Debug("Salär, adding SALA tag");
                modelEntry.AddChild(new XMLEntry("CtgyPurp").AddChild(new XMLValueEntry(@"Cd", "SALA")));
            }
            return modelEntry;
        }

        private static IModelEntry DebitorAgent(IsoModel.IAgent agent)
        {
            Logger.Debug("Adding Debitor Agent..");
            // Always writes the agent's ClearingOrBIC as a BIC, whereas the creditor side may use
            // clearing membership through AccountInfoVisitor.
            return new XMLEntry(@"DbtrAgt")
                .AddChild(new XMLEntry("FinInstnId")
                    .AddChild(new XMLValueEntry(@"BIC", agent.AccountInfo.Identification.ClearingOrBIC)));
        }

        private IModelEntry DebitorAccount(IsoModel.IAccount account)
        {
            Logger.Debug("Adding Debitor Account..");
            // The account id comes from the type visitor, and Tp/Prtry holds BelastungsAnzeige as
            // given.
            return new XMLEntry(@"DbtrAcct")
                    .AddChild(Account(account))
                    .AddChild(new XMLEntry(@"Tp").AddChild(new XMLValueEntry(@"Prtry", account.BelastungsAnzeige)));
        }

        private IModelEntry Account(IVisitableAccountType account)
        {
            Logger.Debug("Adding CdtrAcct Account..");
            // Accept receives the shared AccountTypeVisitor, whose overloads yield either the IBAN
            // form or the Othr/Id form.
            return account.Accept(_accountTypeVisitor);
        }

        private static IModelEntry Debitor(IsoModel.IDebitor debitor)
        {
            Logger.Debug("Adding Debitor..");
            return new XMLEntry("Dbtr")
                .AddChild(new XMLValueEntry("Nm", debitor.Name));
        }

        private IModelEntry CLevel(IsoModel.ICLevel level)
        {
            Logger.Debug("Adding CLevel for " + level.PaymentIdentification.Id);
            // Element order is PmtId, Amt, CdtrAgt, Cdtr, CdtrAcct, then RmtInf only when Note is
            // set.
            var modelEntry = new XMLEntry(@"CdtTrfTxInf")
                   .AddChild(PaymentIdentification(level.PaymentIdentification))
                   .AddChild(Amount(level.Amount))
                   .AddChild(AccountInfo(level.CreditorAgent.AccountInfo))
                   .AddChild(Creditor(level.Creditor))
                   .AddChild(new XMLEntry(@"CdtrAcct").AddChild(Account(level.CreditorAccount)));
            if (level.Note != null)
            {
                modelEntry.AddChild(Note(level.Note));
            }
            return modelEntry;
        }

        private IModelEntry Amount(IsoModel.IAmount amount)
        {
            Logger.Debug("Adding Amount..");
            // The value is passed through RoundingService.Round with 2 and 0.01, converted to
            // double and formatted. The currency code goes into the Ccy attribute.
            return new XMLEntry("Amt")
                    .AddChild(new XMLValueEntry("InstdAmt", FormatCurrencyValue(System.Convert.ToDouble(Commons.Service.RoundingService.Round(amount.Value, 2, 0.01)))).Attribute("Ccy", amount.Currency));
        }

        private static IModelEntry PaymentIdentification(IsoModel.IPaymentIdentification paymentIdentification)
        {
            Logger.Debug("Adding PaymentIdentification..");
            return new XMLEntry(@"PmtId")
                    .AddChild(new XMLValueEntry(@"InstrId", paymentIdentification.Id))
                    .AddChild(new XMLValueEntry(@"EndToEndId", paymentIdentification.EndToEndId));
        }

        private static IModelEntry Note(IsoModel.IRmtInfo note)
        {
            Logger.Debug("Adding Note..");
            return new XMLEntry(@"RmtInf")
                    .AddChild(new XMLValueEntry(@"Ustrd", note.Ustrd));
        }

        private static IModelEntry Creditor(IsoModel.ICreditor creditor)
        {
            Logger.Debug("Adding Creditor..");
            return new XMLEntry(@"Cdtr")
                    .AddChild(new XMLValueEntry(@"Nm", creditor.Name))
                    .AddChild(Address(creditor.Address));
        }

        private static IModelEntry Address(IsoModel.IAddress address)
        {
            Logger.Debug("Adding Creditor Address..");
            var modelEntry = new XMLEntry(@"PstlAdr");
            // Street, postal code, town and country are always written, even when empty; only
            // BldgNb is skipped for a null or empty HouseNr.
            modelEntry.AddChild(new XMLValueEntry(@"StrtNm", address.Street));
            if (!string.IsNullOrEmpty(address.HouseNr))
            {
                modelEntry.AddChild(new XMLValueEntry(@"BldgNb", address.HouseNr));
            }
            modelEntry.AddChild(new XMLValueEntry(@"PstCd", address.PostalCode));
            modelEntry.AddChild(new XMLValueEntry(@"TwnNm", address.Town));
            modelEntry.AddChild(new XMLValueEntry(@"Ctry", address.Country));
            return modelEntry;
        }

        private IModelEntry AccountInfo(IVisitableAccountInfo account)
        {
            Logger.Debug("Adding AccountInfo..");
            // The info object's Accept returns the CdtrAgt element built by AccountInfoVisitor.
            return account.Accept(_accountInfoVisitor);
        }

        private string FormatCurrencyValue(double? value)
        {
            // A missing value becomes an empty string rather than a number.
            if (!value.HasValue)
            {
                return string.Empty;
            }
            // The "c" format keeps the culture's currency digit count and pattern but uses this
            // class's separators. With two digits, 1234.5 gives 1234.50 with no grouping and an
            // empty symbol, and the result then goes through SecureTrim.
            return value.GetValueOrDefault().ToString("c", _localFormat).SecureTrim();
        }
    }
}
