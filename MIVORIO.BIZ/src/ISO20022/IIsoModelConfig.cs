/*
 * Settings and data sources for building an ISO 20022 payment model. They cover payment method,
 * batch booking, company and application identity, requested execution date, ChargeBr, the current
 * firm and pay run, firm accounts, payments, active employees and the selected payouts.
 */
namespace MIVORIO.BIZ.ISO20022
{
	using System;
	using System.Collections.Generic;
	using Payroll.Serializers.API;
	using static MIVORIO.BIZ.ISO20022.IsoModel;
	using MIVORIO.BIZ.Model;
	using Commons;

	public interface IIsoModelConfig : IModelConfig
	{
		string PaymentMethod { get; }
		bool BatchBooking { get; }
		 /// <summary>
		 /// ResetAID and NextAID form a resettable string sequence, while NextBID and NextCID
		 /// return IDComposite values instead of strings.
		 /// </summary>
		 void ResetAID();
		 string NextAID();
		 IDComposite NextBID();
		 IDComposite NextCID();
		 string CompanyName { get; }
		 string ApplicationName { get; }
		 string ApplicationVersion { get; }
		 DateTime RequestExecutionDate { get; }
		 string ChargeBr { get; }
		 sal_firma CurrentFirma { get; }
		 LohnLaufStruct CurrentLL { get; }
		 List<sal_firmakonto> Firmakonten(int firmaKey);
		 /// <summary>
		 /// GetAllPayments takes a firm key and an employee list, such as the list
		 /// GetAktiveMitarbeiter returns for the same key.
		 /// </summary>
		 List<IExtendedPayment> GetAllPayments(int firmaKey, List<sal_mitarbeiter> list);
		 List<sal_mitarbeiter> GetAktiveMitarbeiter(int firmaKey);
		 List<sal_jahrauszahlung> SelectedAuszahlungen { get; }
	}
}
