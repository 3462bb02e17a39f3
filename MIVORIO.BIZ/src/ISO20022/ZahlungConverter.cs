/*
 * Converts payments into yearly payout records and offers a static check of one payment's data.
 * Convert hands the work to a PaymentConverter built from the given DAO. Validate collects every
 * rule the values break into a list of error descriptions instead of stopping at the first one.
 */
using System.Collections.Generic;
using Payroll.Serializers.API;
using MIVORIO.BIZ.Model;
using Commons;
using System;
using MIVORIO.BIZ.ISO20022;

namespace MIVORIO.BIZ.ISO20022
{
	/// <summary>
	/// Konvertiert Zahlungen in eine DB-Jahrauszahlung-Struktur.
	/// </summary>
	public class ZahlungConverter
	{
		readonly IZahlungConverterType<List<IExtendedPayment>> _paymentConverter;

		/// <summary>
		/// DAO-Objekte müssen im BIZ-Layer bezogen werden.
		/// </summary>
        public ZahlungConverter(Jahrauszahlung jahrAuszahlungDao)
		{ 
            _paymentConverter = new PaymentConverter(jahrAuszahlungDao);
		}
		/// <summary>
		/// Konvertiert Zahlungen in die Jahrauszahlung-Struktur
		/// </summary>
		/// <param name="source">Daten welche konvertiert werden sollen.</param>
		public List<sal_jahrauszahlung> Convert(List<IExtendedPayment> source, DateTime valuta, DateTime unterschrift, int lohnlaufKey)
		{
            return _paymentConverter.ConvertData(source, valuta, unterschrift, lohnlaufKey);
        }

		/// <summary>
		/// Same IBAN test as in IsoModelBuilder; only the boolean result is used.
		/// </summary>
		private static bool IsIBAN(string kontonr)
		{
			SinKien.IBAN4Net.IbanFormatViolation ibanFormatViolation = new SinKien.IBAN4Net.IbanFormatViolation();
			return SinKien.IBAN4Net.IbanUtils.IsValid(kontonr, out ibanFormatViolation);

		}

		/// <summary>
		/// Validiert die Zahlungsdaten.
		/// </summary>
        public static List<PaymentErrorDescription> Validate(double dJahrbetrag, int lPersAuszahlungstyp, string bstrFirmaKontoNr,
			string bstrPersKontoNr, string bstrPersClearingNr, int lBeguenstigter, string bstrBeguenstigterAnrede,
			string bstrBeguenstigterName, string bstrBeguenstigterStrasse, string bstrBeguenstigterHouseNr,
			string bstrBeguenstigterPlz, double dBetrag, int? lPersAuszahlungsart, double dFixbetrag,
			int lJahrFixiert, string firmaBic, string mitSwift, string firmaClearing,
			bool isBarAuszahlung, string countrycode,
			ZahlungsTyp? zahlungsTyp, string firmaPlz, string firmaOrt, string begOrt, string mitStrasse,
			string mitHouseNr, KontoArt? firmaKontoArt)
		{
			var errors = new List<PaymentErrorDescription>();
			// Cash payouts skip all checks and always get an empty list.
			if (isBarAuszahlung)
			{
				return errors;
			}
			// The IBAN result drives several rules: CTA payments require an IBAN, and a non-IBAN
			// employee account needs a SWIFT or clearing number.
			bool isIban = IsIBAN(bstrPersKontoNr);
			if (ZahlungsTyp.CTA.Equals(zahlungsTyp) && isIban == false)
			{
				errors.Add(new PaymentErrorDescription(PaymentError.MissingPersKontoNrIBAN));
			}
			if(String.IsNullOrWhiteSpace(firmaBic))
			{
				errors.Add(new PaymentErrorDescription(PaymentError.MissingFirmaBic));
			}
			// Adds an error only when neither a SWIFT nor a clearing number is given, so a
			// non-IBAN account that has a clearing number but no SWIFT passes.
			if (isIban == false && string.IsNullOrWhiteSpace(mitSwift) && string.IsNullOrWhiteSpace(bstrPersClearingNr))
			{
				errors.Add(new PaymentErrorDescription(PaymentError.MissingMitSwift));
			}

            List<PaymentErrorDescription> plzOrtCountryCodeErrors;
            if (!PLZOrt.ValidateOrtschaftAndCountryCode(firmaPlz, firmaOrt, out plzOrtCountryCodeErrors,
				Properties.Resources.ZahlungConverter_Validate_Firma__))
			{
				errors.AddRange(plzOrtCountryCodeErrors);
			}
			// The employee street is required only when the company account kind is known and is
			// LohnlaufEbanking.
			if (firmaKontoArt.HasValue 
				&& firmaKontoArt.Value == KontoArt.LohnlaufEbanking 
				&& String.IsNullOrEmpty(mitStrasse))
			{
				errors.Add(new PaymentErrorDescription(PaymentError.MissingMitStrasseEUR));
			}

            // Payout types without a case add no account errors here. Both e-banking types also
            // require a clearing number for non-IBAN accounts, which Postversand does not, so a
            // non-IBAN account missing both SWIFT and clearing can raise both MissingMitSwift and
            // MissingPersClearingnr.
            switch (lPersAuszahlungstyp)
			{
				case PersAuszahlungTyp.LohnlaufEbanking:
                case PersAuszahlungTyp.LohnlaufEUR:
                    if (String.IsNullOrEmpty(bstrFirmaKontoNr))
					{
						errors.Add(new PaymentErrorDescription(PaymentError.MissingFirmaKontonr));
					}
					if (String.IsNullOrEmpty(bstrPersKontoNr))
					{
						errors.Add(new PaymentErrorDescription(PaymentError.MissingPersKontonr));
					}
					if (isIban == false && String.IsNullOrEmpty(bstrPersClearingNr))
					{
						errors.Add(new PaymentErrorDescription(PaymentError.MissingPersClearingnr));
					}
					break;
				case PersAuszahlungTyp.Postversand:
					if (String.IsNullOrEmpty(bstrFirmaKontoNr))
					{
						errors.Add(new PaymentErrorDescription(PaymentError.MissingFirmaKontonr));
					}
					if (String.IsNullOrEmpty(bstrPersKontoNr))
					{
						errors.Add(new PaymentErrorDescription(PaymentError.MissingPersKontonr));
					}
					break;
			}

			// A nonzero beneficiary value turns on the checks for the beneficiary's name, postal
			// code, street and place.
			if (lBeguenstigter != 0)
			{
				if (String.IsNullOrEmpty(bstrBeguenstigterName))
				{
					errors.Add(new PaymentErrorDescription(PaymentError.MissingBegName));
				}
				if (String.IsNullOrEmpty(bstrBeguenstigterPlz))
				{
					errors.Add(new PaymentErrorDescription(PaymentError.MissingBegPlz));
				}
				if (String.IsNullOrEmpty(bstrBeguenstigterStrasse))
				{
					errors.Add(new PaymentErrorDescription(PaymentError.MissingBegStrasseEUR));
				}
                List<PaymentErrorDescription> _errors;

                if (!PLZOrt.ValidateOrtschaftAndCountryCode(bstrBeguenstigterPlz, begOrt, out _errors,
					Properties.Resources.ZahlungConverter_Validate_Begünstigter__))
				{
					errors.AddRange(_errors);
				}
			}

			// The country code is checked in every non-cash case. The message joins the employee
			// label with the formatted error text.
			if (!CultureInfoValidator.ValidateIsoCountryCode2(countrycode))
			{
				string errorMessage = Properties.Resources.Mitarbeiter + String.Format(PaymentError.InvalidCountrycode.GetDescription(), countrycode.SecureTrim());
				errors.Add(new PaymentErrorDescription(PaymentError.InvalidCountrycode, errorMessage));
			}
			return errors;
		}
	}
}
