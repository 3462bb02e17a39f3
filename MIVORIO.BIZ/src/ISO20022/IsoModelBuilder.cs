/*
 * Turns the payments of the active company into one ISO 20022 payment model for each company
 * account that has payments. Build takes accounts from CreateCompanyAccounts, each already holding
 * its matched payments. For each account it builds one C-level per payment, groups the C-levels
 * into up to four B-levels by SEPA and salary flags, and then derives the A-level header from
 * those B-levels. Every sequential ID is drawn from the shared IIsoModelConfig, so the order of
 * the calls decides which ID each level receives.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Commons;
using static MIVORIO.BIZ.ISO20022.IsoModel;
using NLog;

namespace MIVORIO.BIZ.ISO20022
{
	/// <summary>
	/// Has no state of its own besides the config, whose B- and C-level counters are not reset by
	/// this class.
	/// </summary>
	public class IsoModelBuilder
	{
		private readonly IIsoModelConfig _config;

		public IsoModelBuilder(IIsoModelConfig config)
		{
			_config = config;
		}

		/// <summary>
		/// Returns a dictionary keyed by account. Accounts that end up with no B-level are left
		/// out, so the result can be empty but never holds a document without payments.
		/// </summary>
		public IDictionary<ICompanyAccount, IDocument> Build()
		{
			Logger.Debug("Building IsoModels..");
			var companyAccounts = CreateCompanyAccounts();

			var l = new Dictionary<ICompanyAccount, IDocument>(companyAccounts.Count);

			foreach (var account in companyAccounts)
			{
				Logger.Debug($"Starting isomodel for account {account.AccountNr}");
				// Restarts A-level numbering for each account's document. It must happen before
				// CreateALevel draws NextAID.
				_config.ResetAID();
				var blevels = CreateBLevels(account);
				// Every C-level falls into exactly one of the four SEPA/salary groups, so this
				// list is empty only when the account has no payments, and CreateCompanyAccounts
				// already drops such accounts.
				if (blevels.Count == 0)
				{
					Logger.Debug($"No payments found for account {account.AccountNr}");
					continue;
				}
				// Built after the B-levels because its transaction count and control sum are taken
				// from their C-levels.
				var aLevel = CreateALevel(blevels);
				var doc = new Document() { ALevel = aLevel, BLevels = blevels };
				Logger.Debug($"isomodel for account {account.AccountNr} done");
				l.Add(account, doc);
			}

			Logger.Debug("IsoModel successfully built");
			return l;
		}

		private List<ICompanyAccount> CreateCompanyAccounts()
		{
			Logger.Debug("Creating company accounts..");
			// The company key comes from the current session, so the builder works on whichever
			// company is active when Build runs.
			var firmakey = SessionManager.Current.Firma;
			var firmaKontenData = _config.Firmakonten(firmakey);
			var allPayments = _config.GetAllPayments(firmakey, _config.GetAktiveMitarbeiter(firmakey));
			// Each payment goes to the account whose key equals its FirmaKonto. Accounts with no
			// matching payment are dropped before a CompanyAccount is made, and a payment that
			// matches no account ends up in no result.
			var accounts = firmaKontenData.Select(konto => new
			{
				konto,
				payments = FilterPayments(allPayments, konto)
			})
				.Where(a => a.payments.Count != 0)
				.Select(a => CreateAccount(a.konto, a.payments)).ToList();

			Logger.Debug($"{accounts.Count} company accounts created");

			return accounts;
		}

		private static ICompanyAccount CreateAccount(sal_firmakonto konto, List<IPayment> payments)
		{
			Logger.Debug("Creating company account for " + konto.kontonr);
			return new CompanyAccount()
			{
				AccountNr = konto.kontonr.SecureTrim(),
				Bank = konto.fk_clearing,
				Firma = konto.key.fk_firma.bezeichnung.SecureTrim(),
				Payments = payments
			};
		}

		private static List<IPayment> FilterPayments(IEnumerable<IPayment> allPayments, sal_firmakonto konto)
		{
			// Matching uses Equals on the key, so it depends on how the key type defines equality.
			return allPayments.Where(item => item.FirmaKonto.Equals(konto.key)).ToList();
		}

		private IALevel CreateALevel(IEnumerable<IBLevel> bLevels)
		{
			Logger.Debug("Building ALevel..");
			var transactionInfo = ExtractTransactionInfo(bLevels);
			return new ALevel()
			{
				Id = _config.NextAID(),
				CreationTime = TimeProvider.Current.UtcNow,
				NrOfTransactions = transactionInfo.NumberOfTransactions,
				ControlSum = transactionInfo.ControlSum,
				Party = CreateParty()
			};
		}

		/// <summary>
		/// Counts every C-level across all B-levels and sums their amounts. For example, C-levels
		/// of 100.50 and 200 give NumberOfTransactions 2 and ControlSum 300.5; with no C-levels
		/// both stay 0.
		/// </summary>
		private static TransactionInfo ExtractTransactionInfo(IEnumerable<IBLevel> bLevels)
		{
			var info = new TransactionInfo();
			foreach (var bLevel in bLevels)
			{
				foreach (var cLevel in bLevel.CLevels)
				{
					info.Add(cLevel.Amount.Value);
				}
			}
			return info;
		}

		private IParty CreateParty()
		{
			Logger.Debug("Building Party..");
			return new IsoModel.Party()
			{
				CompanyName = _config.CompanyName,
				Application = CreateApplication()
			};
		}

		private IApplication CreateApplication()
		{
			Logger.Debug("Building Application..");
			return new Application()
			{
				Name = _config.ApplicationName,
				Version = _config.ApplicationVersion
			};
		}

		/// <summary>
		/// The debitor, agent and account objects are created once and shared by all B-levels of
		/// the account. Groups are added in a fixed order (SEPA salary, non-SEPA salary, SEPA
		/// non-salary, non-SEPA non-salary), so B-level IDs follow that order, and an empty group
		/// gets neither a B-level nor an ID.
		/// </summary>
		private List<IBLevel> CreateBLevels(ICompanyAccount account)
		{
			Logger.Debug("Building B-Levels..");
			var bLevels = new List<IBLevel>();

			// C-levels are built first, so all C-level IDs of the account are drawn before any
			// B-level ID.
			var clevels = CreateCLevels(account);
			var debitor = CreateDebitor();
			var debitorAgent = CreateDebitorAgent(account);
			var debitorAccount = CreateDebitorAccount(account);

			var isSepaAndSalaer = clevels.Where(c => c.Payment.IsSalaer && c.Payment.IsSepa).ToList();
			if (isSepaAndSalaer.Count > 0)
			{
				Logger.Debug("Adding sepa and salaer b-level..");
				bLevels.Add(BLevel(true, true, debitor, debitorAgent, debitorAccount, isSepaAndSalaer));
			}

			var isNotSepaAndSalaer = clevels.Where(c => c.Payment.IsSalaer && !c.Payment.IsSepa).ToList();
			if (isNotSepaAndSalaer.Count > 0)
			{
				Logger.Debug("Adding no sepa and salaer b-level..");
				bLevels.Add(BLevel(false, true, debitor, debitorAgent, debitorAccount, isNotSepaAndSalaer));
			}

			var isSepaAndNotSalaer = clevels.Where(c => !c.Payment.IsSalaer && c.Payment.IsSepa).ToList();
			if (isSepaAndNotSalaer.Count > 0)
			{
				Logger.Debug("Adding sepa and no salaer b-level..");
				bLevels.Add(BLevel(true, false, debitor, debitorAgent, debitorAccount, isSepaAndNotSalaer));
			}

			var isNotSepaAndNotSalaer = clevels.Where(c => !c.Payment.IsSalaer && !c.Payment.IsSepa).ToList();
			if (isNotSepaAndNotSalaer.Count > 0)
			{
				Logger.Debug("Adding no sepa and no salaer b-level..");
				bLevels.Add(BLevel(false, false, debitor, debitorAgent, debitorAccount, isNotSepaAndNotSalaer));
			}

			Logger.Debug($"Created {bLevels.Count} B-Levels for account {account.AccountNr}");
			return bLevels;
		}

		/// <summary>
		/// Each call draws the next B-level ID. The charge bearer is set only for SEPA groups and
		/// is left null otherwise.
		/// </summary>
		private IBLevel BLevel(bool isSepa, bool isSalaer, IDebitor debitor, IAgent debitorAgent, IAccount debitorAccount, List<ICLevel> clevels)
		{
			Logger.Debug($"Building BLevel sepa:{isSepa}, salaer: {isSalaer}");
			return new BLevel()
			{
				Id = _config.NextBID().BID,
				PaymentMethod = _config.PaymentMethod,
				BatchBooking = _config.BatchBooking,
				PmtTpInf = new PmtTpInf() { IsSalaer = isSalaer, IsSepa = isSepa },
				ReqExecDate = _config.RequestExecutionDate,
				Debitor = debitor,
				DebitorAgent = debitorAgent,
				DebitorAccount = debitorAccount,
				ChrgBr = isSepa ? _config.ChargeBr : null,
				CLevels = clevels
			};
		}

		/// <summary>
		/// A trimmed account number that passes the IBAN check becomes an IBAN account; anything
		/// else becomes a PostOrBank account. Both carry the same fixed "CND" indicator.
		/// </summary>
		private static IAccount CreateDebitorAccount(ICompanyAccount account)
		{
			Logger.Debug("Building DebitorAccount..");
			var accNr = account.AccountNr.SecureTrim();
			if (IsIBAN(accNr))
			{
				Logger.Debug("Creating IBAN Account..");
				return new IBAN()
				{
					AccountNr = accNr,
					BelastungsAnzeige = "CND"
				};
			}

			Logger.Debug("No clearing set, creating post or Bank Account..");
			return new PostOrBank()
			{
				AccountNr = accNr,
				BelastungsAnzeige = "CND"
			};
		}

		/// <summary>
		/// The violation object created here is overwritten through the out parameter, and only the
		/// boolean result is used.
		/// </summary>
		public static bool IsIBAN(string accNr)
		{
			SinKien.IBAN4Net.IbanFormatViolation ibanFormatViolation = new SinKien.IBAN4Net.IbanFormatViolation();
			return SinKien.IBAN4Net.IbanUtils.IsValid(accNr, out ibanFormatViolation);
		}

		private static IAgent CreateDebitorAgent(ICompanyAccount account)
		{
			Logger.Debug("Building DebitorAgent..");
			return new Agent()
			{
				AccountInfo = CreateAccountInfo(account)
			};
		}

		/// <summary>
		/// When the account has no bank record, the null-conditional accesses leave every
		/// identification and address field null, but the nested objects are still created.
		/// </summary>
		private static IAccountInfo CreateAccountInfo(ICompanyAccount account)
		{
			var clearing = account.Bank;
			return new BicAccountInfo()
			{
				Identification = new FinancialInstitutionIdentification()
				{
					ClearingOrBIC = clearing?.Swift.SecureTrim(),
					Name = clearing?.Bank_Institut.SecureTrim(),
					Address = new Address()
					{
						Country = clearing?.ISOCode,
						PostalCode = clearing?.plz.SecureTrim(),
						Street = clearing?.Postadresse.SecureTrim(),
						Town = clearing?.ort.SecureTrim()
					}
				}
			};
		}

		private IDebitor CreateDebitor()
		{
			Logger.Debug("Building Debitor..");
			return new Debitor()
			{
				Name = _config.CompanyName
			};
		}

		private List<ICLevel> CreateCLevels(ICompanyAccount account)
		{
			Logger.Debug("Building C-Levels..");
			// Builds one C-level per payment, in payment order.
			var cLevels = account.Payments.Select(CreateCLevel).ToList();
			Logger.Debug($"{cLevels.Count} C-Levels successfully built");
			return cLevels;
		}

		/// <summary>
		/// Object initializers run in order, so the payment ID is drawn before the other parts of
		/// the C-level are built.
		/// </summary>
		private ICLevel CreateCLevel(IPayment payment)
		{
			Logger.Debug("Building C-Level..");
			return new CLevel()
			{
				PaymentIdentification = CreatePaymentIdentification(),
				Payment = payment,
				Amount = CreateAmount(payment),
				CreditorAgent = payment.CreditorAgent,
				Creditor = CreateCreditor(payment),
				CreditorAccount = CreateCreditorAccount(payment),
				Note = CreateNote(payment.Note)
			};
		}

		private IPaymentIdentification CreatePaymentIdentification()
		{
			Logger.Debug("Building PaymentIdentification..");
			// Each call advances the config's C-level counter, and the same composite supplies
			// both the ID and the end-to-end ID.
			var idComposite = _config.NextCID();
			return new IsoModel.PaymentIdentification()
			{
				Id = idComposite.CID,
				EndToEndId = idComposite.EndToEndID
			};
		}

		private static IAmount CreateAmount(IPayment payment)
		{
			Logger.Debug("Building Amount..");
			return new Amount()
			{
				Value = payment.Value,
				Currency = payment.Currency.SecureTrim()
			};
		}

		private static ICreditor CreateCreditor(IPayment payment)
		{
			Logger.Debug("Building Creditor..");
			return new Creditor()
			{
				Name = payment.ZahnlungsEmpfaenger.Name.SecureTrim(),
				Address = payment.ZahnlungsEmpfaenger.Address
			};
		}

		/// <summary>
		/// Same rule as CreateDebitorAccount, but the number is read from the payment's MitAccount.
		/// </summary>
		private static IAccount CreateCreditorAccount(IPayment payment)
		{
			Logger.Debug("Building Creditor Account..");
			var accNr = payment.MitAccount.AccountNr.SecureTrim();
			if (IsIBAN(accNr))
			{
				Logger.Debug("Creating IBAN Account..");
				return new IBAN()
				{
					AccountNr = accNr,
					BelastungsAnzeige = "CND"
				};
			}

			Logger.Debug("No clearing set, creating post or Bank Account..");
			return new PostOrBank()
			{
				AccountNr = accNr,
				BelastungsAnzeige = "CND"
			};
		}
		/// <summary>
		/// Blank or whitespace-only text yields no remittance info (null) rather than an empty one.
		/// </summary>
		private static IRmtInfo CreateNote(string text)
		{
			if (string.IsNullOrWhiteSpace(text)) return null;
			Logger.Debug("Building Note..");
			return new RmtInfo()
			{
				Ustrd = text,
			};
		}

		private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
	}

	/// <summary>
	/// Accumulates the A-level totals: each Add raises the count by one and adds the amount to the
	/// sum in double arithmetic.
	/// </summary>
	class TransactionInfo
	{
		public void Add(double amount)
		{
			NumberOfTransactions++;
			ControlSum += amount;
		}

		public int NumberOfTransactions { get; private set; }
		public double ControlSum { get; private set; }
	}
}
