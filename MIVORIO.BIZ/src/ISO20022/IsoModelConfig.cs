/*
 * Supplies the ISO model builder with its fixed codes, company and application data, sequential
 * IDs and the payments of one payroll run. Data access objects are resolved from the Bootstrapper
 * container when an instance is created, and the PaymentsBuilder wired from them produces the
 * payments. IDs come from one IDGenerator per instance, so all IDs of a build share its counters.
 */
using System.Reflection;
using MIVORIO.BIZ.ioc;
using Payroll.Serializers.API;
using System;
using System.Collections.Generic;
using System.Linq;
using Commons;
using static MIVORIO.BIZ.ISO20022.IsoModel;
using Jahr = MIVORIO.BIZ.Jahr;
using Nationalitaet = MIVORIO.BIZ.Nationalitaet;

namespace MIVORIO.BIZ.ISO20022
{
	public class IsoModelConfig : IIsoModelConfig, IModelConfig
	{
		private readonly PaymentsBuilder _paymentsBuilder;

		private readonly IDGenerator _idGenerator = new IDGenerator();

		private static readonly System.Globalization.CultureInfo DE_CH = new System.Globalization.CultureInfo("de-CH");

		/// <summary>
		/// Field initializers run before the constructor body, so these are already resolved when
		/// the PaymentsBuilder is created.
		/// </summary>
		private readonly MitarbeiterAdressen _mitarbeiterAdressenDao = Bootstrapper.GetInstance<MitarbeiterAdressen>();
		private readonly FirmaKonto _firmaKontoDao = Bootstrapper.GetInstance<FirmaKonto>();
		private readonly Loer _loerDao = Bootstrapper.GetInstance<Loer>();
		private readonly Optionen _optionenDao = Bootstrapper.GetInstance<Optionen>();
		private readonly Jahr _jahrDao = Bootstrapper.GetInstance<Jahr>();
		private readonly MitarbeiterAuszahlung _mitarbeiterAuszahlungDao = Bootstrapper.GetInstance<MitarbeiterAuszahlung>();
		private readonly Mitarbeiter _mitarbeiterDao = Bootstrapper.GetInstance<Mitarbeiter>();
		private readonly Firma _firmaDao = Bootstrapper.GetInstance<Firma>();
		private readonly PLZOrt _plzOrtDao = Bootstrapper.GetInstance<PLZOrt>();
		private readonly Nationalitaet _nationalitaetDao = Bootstrapper.GetInstance<Nationalitaet>();
		private readonly Jahrauszahlung _jahrauszahlungDao = Bootstrapper.GetInstance<Jahrauszahlung>();
		private readonly Waehrung _waehrungDao = Bootstrapper.GetInstance<Waehrung>();

        public IsoModelConfig(
			DateTime reqExecDate,
			Model.LohnLaufStruct ll)
		{
			RequestExecutionDate = reqExecDate;

            CurrentLL = ll;
			// The company data is read once here and later supplies CompanyName.
			CurrentFirma = Firma.StandardFirmaData();
            _paymentsBuilder = new PaymentsBuilder(_mitarbeiterAdressenDao, _firmaKontoDao, _loerDao,
                _optionenDao.DataStru(),  _jahrDao, 
				_mitarbeiterAuszahlungDao, _mitarbeiterDao, 
				_firmaDao, _plzOrtDao, 
				_nationalitaetDao, _jahrauszahlungDao, _waehrungDao);
		}

		/// <summary>
		/// Called by the builder before each account so that A-level numbering restarts for each
		/// document.
		/// </summary>
		public void ResetAID()
		{
			_idGenerator.ResetAID();
		}

		public sal_firma CurrentFirma { get; }

		public Model.LohnLaufStruct CurrentLL { get; }

		public string Copyright => string.Format(Properties.Resources.IsoModelConfig_Copyright, Environment.NewLine, Environment.NewLine);

		public System.Globalization.CultureInfo CurrentCI => DE_CH;

		public string PaymentMethod => "TRF";

		public bool BatchBooking => true;

		public string BelastungsAnzeigeTyp => "CND";

		public string ChargeBr => "SLEV";

		public string NextAID()
		{
			return _idGenerator.AID();
		}

		public IDComposite NextBID()
		{
			return _idGenerator.IncrementBID();
		}

		public IDComposite NextCID()
		{
			return _idGenerator.IncrementCID();
		}

		public string CompanyName => CurrentFirma.bezeichnung.SecureTrim();

		public string ApplicationName => Extensions.GetAssemblyAttribute<AssemblyProductAttribute>(Assembly.GetEntryAssembly()).Product;

		/// <summary>
		/// Yields null instead of throwing when no entry assembly or version is available.
		/// </summary>
		public string ApplicationVersion => Assembly.GetEntryAssembly()?.GetName().Version?.ToString();

		public DateTime RequestExecutionDate { get; }

		public List<sal_firmakonto> Firmakonten(int firmaKey)
		{
			return _firmaKontoDao.GetKontos();
		}

		public List<sal_mitarbeiter> GetAktiveMitarbeiter(int firmaKey)
		{
			return _mitarbeiterDao.GetAllAkiveMitarbeiter(null);
		}

		public List<IExtendedPayment> GetAllPayments(int firmaKey, List<sal_mitarbeiter> list)
		{
			var paymentResults = _paymentsBuilder.Build(CurrentLL, firmaKey, list);
			// A non-null selection switches filtering on. Only results that are marked and whose
			// company payout type is LohnlaufEbanking are returned; with no selection, every built
			// payment is returned.
			if (SelectedAuszahlungen != null)
			{
				return (from item in paymentResults where Convert.ToBoolean(item.Markiert) && item.FirmaAuszahlungTyp == KontoArt.LohnlaufEbanking select item).ToList();
			}

			return paymentResults;
		}

		public List<sal_jahrauszahlung> SelectedAuszahlungen { get; set; }
	}
}
