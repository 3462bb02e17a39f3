/*
 * Nested interfaces and classes here describe a payment document as a tree: a Document holds one
 * ALevel header (id, creation time, transaction count, control sum, initiating party) and a list
 * of BLevels. Each BLevel carries the debitor side and a list of CLevels, one per credit transfer,
 * and each CLevel can point back to the IPayment it belongs to. Every interface exposes getters
 * while its class adds setters, so code holding only the interface reads the tree and code holding
 * the class fills it in. Account and AccountInfo subclasses each implement Accept as
 * visitor.Visit(this), so the visitor overload is chosen by the concrete class and yields an
 * IModelEntry. Payment, ExtendedPayment and CompanyAccount hold the payroll-side data (run,
 * employee, company account, errors) and group payments under one bank account.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Payroll.Serializers.API;

namespace MIVORIO.BIZ.ISO20022
{
    /// <summary>
    /// IsoModel has no members of its own; it only encloses the nested types, so outside code names
    /// them as IsoModel.Document, IsoModel.IBAN and so on.
    /// </summary>
    public class IsoModel
    {
        //Store for ALevel and BLevel

        #region document - root element
        public interface IDocument
        {
            /// <summary>
            /// The root exposes exactly one header and any number of payment groups; an empty
            /// BLevels list is allowed by the types.
            /// </summary>
            IALevel ALevel { get; }
            List<IBLevel> BLevels { get; }
        }
        /// <summary>
        /// BLevels has no initializer, so it is null on a new Document until a list is assigned;
        /// calling Add before that throws NullReferenceException.
        /// </summary>
        public class Document : IDocument
        {
            public IALevel ALevel { get; set; }
            public List<IBLevel> BLevels { get; set; }
        }
        #endregion
        #region Transaction level
        /// <summary>
        /// NrOfTransactions and ControlSum are plain stored values; nothing in this model derives
        /// them from the CLevels, so they hold whatever the builder assigns and can disagree with
        /// the tree.
        /// </summary>
        public interface IALevel
        {
            String Id { get; }
            DateTime CreationTime { get; }
            int NrOfTransactions { get; }
            /// <summary>
            /// ControlSum and Amount.Value are double, so decimal amounts are not exact: adding 0.1
            /// and 0.2 yields 0.30000000000000004 rather than 0.3, which matters wherever these
            /// values are summed, compared or formatted.
            /// </summary>
            double ControlSum { get; }
            IParty Party { get; }
        }
        public class ALevel : IALevel
        {
            public String Id { get; set; }
            public DateTime CreationTime { get; set; }
            public int NrOfTransactions { get; set; }
            public double ControlSum { get; set; }
            public IParty Party { get; set; }
        }
        #endregion
        #region transaction level children objects
        /// <summary>
        /// Party pairs the company name with an IApplication carrying a name and a version string.
        /// </summary>
        public interface IParty
        {
            String CompanyName { get; }
            IApplication Application { get; }
        }
        public class Party : IParty
        {
            public String CompanyName { get; set; }
            public IApplication Application { get; set; }
        }

        public interface IApplication
        {
            String Name { get; }
            String Version { get; }
        }
        public class Application : IApplication
        {
            public String Name { get; set; }
            public String Version { get; set; }
        }
        #endregion
        #region payment level
        /// <summary>
        /// One BLevel groups transfers that share a debitor, debitor account, debitor agent,
        /// requested execution date, payment method, batch booking flag and charge bearer code.
        /// </summary>
        public interface IBLevel
        {
            String Id { get; } 
            String PaymentMethod { get; }
            Boolean BatchBooking { get; }
            IPmtTpInf PmtTpInf { get; }
            DateTime ReqExecDate { get; }
            IDebitor Debitor { get; }
            IAccount DebitorAccount { get; }
            IAgent DebitorAgent { get; }
            String ChrgBr { get; }
            List<ICLevel> CLevels { get; }
        }
        /// <summary>
        /// CLevels has no initializer, so it stays null until assigned, just like Document.BLevels.
        /// </summary>
        public class BLevel : IBLevel
        {
            public String Id { get;  set; }
            public String PaymentMethod { get;  set; }
            public Boolean BatchBooking { get; set; }
            public IPmtTpInf PmtTpInf { get; set; }
            public DateTime ReqExecDate { get; set; }
            public IDebitor Debitor { get; set; }
            public IAccount DebitorAccount { get; set; }
            public IAgent DebitorAgent { get; set; }
            public String ChrgBr { get; set; }
            public List<ICLevel> CLevels { get; set; }
        }
        #endregion
        #region payment level children objects
        public interface IDebitor
        {
            String Name { get; }
        }
        public class Debitor : IDebitor
        {
            public String Name { get; set; }
        }

        /// <summary>
        /// Extending IVisitableAccountType means every account, debitor or creditor, can be handed
        /// to an IAccountTypeVisitor through Accept.
        /// </summary>
        public interface IAccount : IVisitableAccountType
        {
            String AccountNr { get; }
            String BelastungsAnzeige { get; }
        }
        /// <summary>
        /// Account holds the fields both account kinds share; the subclasses add no data and differ
        /// only in their type, which is what steers the visitor.
        /// </summary>
        public abstract class Account : IAccount
        {
            public abstract IModelEntry Accept(IAccountTypeVisitor visitor);

            public String AccountNr { get; set; }
            public String BelastungsAnzeige { get; set; }
        }
        /// <summary>
        /// Inside IBAN the expression this has static type IBAN, so visitor.Visit(this) binds at
        /// compile time to the overload for that type; placing the body once in Account would bind
        /// every call to the Account-typed overload instead, which is why each subclass repeats the
        /// same line.
        /// </summary>
        public class IBAN : Account
        {
            public override IModelEntry Accept(IAccountTypeVisitor visitor)
            {
                return visitor.Visit(this);
            }
        }

        /// <summary>
        /// Same double dispatch as IBAN, binding the call to the Visit overload for PostOrBank.
        /// </summary>
        public class PostOrBank : Account
        {
            public override IModelEntry Accept(IAccountTypeVisitor visitor)
            {
                return visitor.Visit(this);
            }
        }
        /// <summary>
        /// IAgent wraps one IAccountInfo and serves both BLevel.DebitorAgent and
        /// CLevel.CreditorAgent, so both sides share the same account info visitor path.
        /// </summary>
        public interface IAgent
        {
            IAccountInfo AccountInfo { get; }
        }
        public class Agent : IAgent
        {
            public IAccountInfo AccountInfo { get; set; }
        }
        /// <summary>
        /// One CLevel is a single credit transfer: identification, amount, creditor with agent and
        /// account, remittance info in Note, plus the IPayment it relates to.
        /// </summary>
        public interface ICLevel
        {
            IPaymentIdentification PaymentIdentification { get; }
            IPayment Payment { get;  }
            IAmount Amount { get; }
            IAgent CreditorAgent { get; }
            ICreditor Creditor { get; }
            IAccount CreditorAccount { get; }
            IRmtInfo Note { get; }
        }
        public class CLevel : ICLevel
        {
            public IPaymentIdentification PaymentIdentification { get; set; }
            public IPayment Payment { get; set; }
            public IAmount Amount { get; set; }
            public IAgent CreditorAgent { get; set; }
            public ICreditor Creditor { get; set; }
            public IAccount CreditorAccount { get; set; }
            public IRmtInfo Note { get; set; }
        }
        /// <summary>
        /// RmtInfo keeps the Ustrd text and the reference number as separate strings; either may be
        /// null.
        /// </summary>
        public interface IRmtInfo
        {
            String Ustrd { get; }
            String ReferenceNr { get; }
        }
        public class RmtInfo : IRmtInfo
        {
            public String Ustrd { get; set; }
            public String ReferenceNr { get; set; }
        }
        /// <summary>
        /// Both flags are independent booleans, so a payment type can be marked as IsSepa,
        /// IsSalaer, both or neither.
        /// </summary>
        public interface IPmtTpInf
        {
            Boolean IsSepa { get; }
            Boolean IsSalaer { get; }
        }
        public class PmtTpInf: IPmtTpInf
        {
            public Boolean IsSepa { get; set; }
            public Boolean IsSalaer { get; set; }
        }

        /// <summary>
        /// Id and EndToEndId are stored separately; nothing here derives one from the other.
        /// </summary>
        public interface IPaymentIdentification
        {
            String Id { get; }
            String EndToEndId { get;}
        }
        public class PaymentIdentification: IPaymentIdentification
        {
            public String Id { get; set; }
            public String EndToEndId { get; set; }
        }
        /// <summary>
        /// Value and Currency are independent, so the currency is carried as a string next to the
        /// number rather than enforced by type.
        /// </summary>
        public interface IAmount
        {
            double Value { get; }
            String Currency { get; }
        }
        public class Amount : IAmount
        {
            public double Value { get; set; }
            public String Currency { get; set; }
        }
        public interface ICreditor
        {
            String Name { get; }
            IAddress Address { get; }
        }
        public class Creditor : ICreditor
        {
            public String Name { get; set; }
            public IAddress Address { get; set; }
        }
        /// <summary>
        /// Unlike the other address members, HouseNr has a setter on the interface, so code holding
        /// only an IAddress can still overwrite the house number.
        /// </summary>
        public interface IAddress
        {
            String HouseNr { get; set; }
            String Street { get; }
            String Number { get; }
            String PostalCode { get; }
            String Town { get; }
            String Country { get; }
        }
        public class Address : IAddress
        {
            public String HouseNr { get; set; }
            public String Street { get; set; }
            public String Number { get; set; }
            public String PostalCode { get; set; }
            public String Town { get; set; }
            public String Country { get; set; }
        }
        #endregion
        #region account info children
        /// <summary>
        /// IAccountInfo extends IVisitableAccountInfo, a visitor family separate from the one on
        /// IAccount, so bank identification variants are dispatched through IAccountInfoVisitor.
        /// </summary>
        public interface IAccountInfo : IVisitableAccountInfo
        {
            IFinancialInstitutionIdentification Identification { get; }
        }
        public interface IFinancialInstitutionIdentification
        {
            String ClearingOrBIC { get; }
            String Name { get; }
            IAddress Address { get; }
        }
        public class FinancialInstitutionIdentification : IFinancialInstitutionIdentification
        {
            public String ClearingOrBIC { get; set; }
            public String Name { get; set; }
            public IAddress Address { get; set; }
        }
        /// <summary>
        /// AccountInfo holds the shared Identification; its three subclasses add no data and exist
        /// so Accept can choose a visitor overload per kind.
        /// </summary>
        public abstract class AccountInfo : IAccountInfo
        {
            public abstract IModelEntry Accept(IAccountInfoVisitor visitor);

            public IFinancialInstitutionIdentification Identification { get; set; }
        }
        /// <summary>
        /// Same one-line double dispatch as IBAN, binding to the Visit overload for
        /// BicAccountAuslandNonEurInfo.
        /// </summary>
        public class BicAccountAuslandNonEurInfo : AccountInfo
        {
            public override IModelEntry Accept(IAccountInfoVisitor visitor)
            {
                return visitor.Visit(this);
            }
        }

        /// <summary>
        /// Binds to the Visit overload for BicAccountInfo.
        /// </summary>
        public class BicAccountInfo : AccountInfo
        {
            public override IModelEntry Accept(IAccountInfoVisitor visitor)
            {
                return visitor.Visit(this);
            }
        }

        /// <summary>
        /// Binds to the Visit overload for ClearingAccountInfo.
        /// </summary>
        public class ClearingAccountInfo : AccountInfo
        {
            public override IModelEntry Accept(IAccountInfoVisitor visitor)
            {
                return visitor.Visit(this);
            }
        }
        #endregion

        #region create ISO from model
        /// <summary>
        /// IPayment is the payroll-side view of one payment: run, employee, optional company
        /// account key, recipient, agent, account, amount, flags and the errors found for it.
        /// </summary>
        public interface IPayment
        {
            MIVORIO.BIZ.Model.LohnLaufStruct Lohnlauf { get; }
            sal_mitarbeiter Mitarbeiter { get; }
            /// <summary>
            /// FirmakontoKey? is a nullable value type, so a payment may have no company account;
            /// ToString reads it with ?. for that reason.
            /// </summary>
            FirmakontoKey? FirmaKonto { get; }
            ICreditor ZahnlungsEmpfaenger { get; }
            IAgent CreditorAgent { get; }
            IAccount MitAccount { get; }
            String Currency { get; }
            double Value { get; }
            Boolean IsSepa { get; }
            Boolean IsSalaer { get; }
            Commons.ZahlungsTyp? DtaArt { get; }
            List<PaymentErrorDescription> Errors { get; }
            string Note { get; }
        }
        /// <summary>
        /// Payment implements IPayment with setters; apart from Errors every property starts at its
        /// default.
        /// </summary>
        public class Payment : IPayment
        {
            public MIVORIO.BIZ.Model.LohnLaufStruct Lohnlauf { get; set; }
            public sal_mitarbeiter Mitarbeiter { get; set; }
            public FirmakontoKey? FirmaKonto { get; set; }
            public ICreditor ZahnlungsEmpfaenger { get; set; }
            public IAgent CreditorAgent { get; set; }
            public String Currency { get; set; }
            public double Value { get; set; }
            public IAccount MitAccount { get; set; }
            public Boolean IsSepa { get; set; }
            public Boolean IsSalaer { get; set; }
            public Commons.ZahlungsTyp? DtaArt { get; set; }
            /// <summary>
            /// Errors starts as an empty list, so callers can add PaymentErrorDescription entries
            /// without a null check, and an untouched payment reports zero errors.
            /// </summary>
            public List<PaymentErrorDescription> Errors { get; set; } = new List<PaymentErrorDescription>();
            public string Note { get; set; }
            
            /// <summary>
            /// ToString formats the run's abrechnungsdatum as two-digit day, month and four-digit
            /// year joined by dashes; a null FirmaKonto makes the ?. yield null, which
            /// string.Format prints as an empty string, while a null ZahnlungsEmpfaenger throws
            /// NullReferenceException when its Name is read.
            /// </summary>
            public override string ToString()
            {
                return string.Format(
                    "Payment[ Lohnlauf:{0:dd-MM-yyyy}, Mitarbeiter:{1}, FirmaKonto:{2}, ZahnlungsEmpfaenger:{3}, Currency:{4}, Value:{5} ]",
                    Lohnlauf.abrechnungsdatum,
                    Mitarbeiter.key_mitarbeiter,
                    FirmaKonto?.kontoid,
                    ZahnlungsEmpfaenger.Name,
                    Currency, Value
                    );
            }
            
        }

        /// <summary>
        /// IExtendedPayment adds a flat set of record fields to IPayment; most are nullable so
        /// absence shows as null, while JahrBetrag, Prio, ValueCHF, FirmaAuszahlungTyp, Bezahlt and
        /// AuszahlungsNr are non-nullable and read as zero or the enum default when never set.
        /// </summary>
        public interface IExtendedPayment : IPayment
        {
            int? ID { get; }
            double JahrBetrag { get; }
            int Prio { get; }
            Commons.KontoArt? Type { get; }
            Int32? GutschriftAnzeige { get; }
            String AccountNr { get; }
            String AccountClearing { get; }
            String BankName { get; }
            String BankPLZ { get; }
            String BankOrt { get; }
            String BankStrasse { get; }
            double ValueCHF { get; }
            double? FixBetrag { get; }
            double? FixBetragCHF { get; }
            DateTime? Von { get; }
            DateTime? Bis { get; }
            int? Auszahlungsart { get; }
            Commons.KontoArt FirmaAuszahlungTyp { get; }
            String FirmaKontoNr { get; }
            string Firma_clearingnr { get; }
            string Firma_bankname { get; }
            String Firma_waehrung1 { get; }
            String Firma_waehrung2 { get; }
            String Firma_waehrung3 { get; }
            String Firma_waehrung4 { get; }
            String Firma_kurzwaehrung { get; }
            String Firma_bezeichnung { get; }
            String Firma_strasse { get; }
            String Firma_plz { get; }
            String Firma_ort { get; }
            int? Firma_fibukonto { get; }
            int? Beguenstigter { get; }
            String Beguenstigter_anrede1 { get; }
            String Beguenstigter_anrede2 { get; }
            String Beguenstigter_anrede3 { get; }
            String Beguenstigter_anrede4 { get; }
            String Beguenstigter_name { get; }
            String Beguenstigter_zusatz { get; }
            String Beguenstigter_strasse { get; }
            String Beguenstigter_houseNr { get; }
            String Beguenstigter_dtatext { get; }
            String Beguenstigter_plz { get; }
            String Beguenstigter_ort { get; }
            String Mitarbeiter_name { get; }
            String Mitarbeiter_vorname { get; }
            String Mitarbeiter_strasse { get; }
            String Mitarbeiter_houseNr { get; }
            String Mitarbeiter_plz { get; }
            String Mitarbeiter_ort { get; }
            String Mitarbeiter_land { get; }
            String Mitarbeiter_persnr { get; }
            int? Firma_prioritaet { get; }
            int? Firma_prioritaetfirma { get; }
            int? Error_warning_nr { get; }
            String Firma_bankort { get; }
            String Firma_bankplz { get; }
            String Firma_bankstrasse { get; }
            int? Iban { get; }
            String Mitarbeiter_bank_swift { get; }
            String Firma_bank_swift { get; }
            Double? Einheit { get; }
            Double? Kurs { get; }
            Int32? Markiert { get; }
            Int32? FixierStatus { get; }
            Int32 Bezahlt { get; }
            Int32 AuszahlungsNr { get; }
            DateTime? UnterschriftDatum { get; }
            DateTime? ValutaDatum { get; }
        }

        /// <summary>
        /// ExtendedPayment derives from Payment, so it inherits the empty Errors list and the
        /// ToString format, and it can be stored anywhere an IPayment is expected, such as
        /// CompanyAccount.Payments.
        /// </summary>
        public class ExtendedPayment : Payment, IExtendedPayment
        {
            public int? ID { get; set; }
            public double JahrBetrag { get; set; }
            public int Prio { get; set; }
            public Commons.KontoArt? Type { get; set; }
            public Int32? GutschriftAnzeige { get; set; }
            public String AccountNr { get; set; }
            public String AccountClearing { get; set; }
            public String BankName { get; set; }
            public String BankPLZ { get; set; }
            public String BankOrt { get; set; }
            public String BankStrasse { get; set; }
            public double ValueCHF { get; set; }
            public double? FixBetrag { get; set; }
            public double? FixBetragCHF { get; set; }
            public DateTime? Von { get; set; }
            public DateTime? Bis { get; set; }
            public int? Auszahlungsart { get; set; }
            public Commons.KontoArt FirmaAuszahlungTyp { get; set; }
            public String FirmaKontoNr { get; set; }
            public string Firma_clearingnr { get; set; }
            public string Firma_bankname { get; set; }
            public String Firma_waehrung1 { get; set; }
            public String Firma_waehrung2 { get; set; }
            public String Firma_waehrung3 { get; set; }
            public String Firma_waehrung4 { get; set; }
            public String Firma_kurzwaehrung { get; set; }
            public String Firma_bezeichnung { get; set; }
            public String Firma_strasse { get; set; }
            public String Firma_plz { get; set; }
            public String Firma_ort { get; set; }
            public int? Firma_fibukonto { get; set; }
            public int? Beguenstigter { get; set; }
            public String Beguenstigter_anrede1 { get; set; }
            public String Beguenstigter_anrede2 { get; set; }
            public String Beguenstigter_anrede3 { get; set; }
            public String Beguenstigter_anrede4 { get; set; }
            public String Beguenstigter_name { get; set; }
            public String Beguenstigter_zusatz { get; set; }
            public String Beguenstigter_strasse { get; set; }
            public String Beguenstigter_houseNr { get; set; }
            public String Beguenstigter_dtatext { get; set; }
            public String Beguenstigter_plz { get; set; }
            public String Beguenstigter_ort { get; set; }
            public String Mitarbeiter_name { get; set; }
            public String Mitarbeiter_vorname { get; set; }
            public String Mitarbeiter_strasse { get; set; }
            public String Mitarbeiter_houseNr { get; set; }
            public String Mitarbeiter_plz { get; set; }
            public String Mitarbeiter_ort { get; set; }
            public String Mitarbeiter_land { get; set; }
            public String Mitarbeiter_persnr { get; set; }
            public int? Firma_prioritaet { get; set; }
            public int? Firma_prioritaetfirma { get; set; }
            public int? Error_warning_nr { get; set; }
            public String Firma_bankort { get; set; }
            public String Firma_bankplz { get; set; }
            public String Firma_bankstrasse { get; set; }
            public int? Iban { get; set; }
            public string Mitarbeiter_bank_swift { get; set; }
            public string Firma_bank_swift { get; set; }
            public Double? Einheit { get; set; }
            public Double? Kurs { get; set; }
            public Int32? Markiert { get; set; }
            public Int32? FixierStatus { get; set; }
            public Int32 Bezahlt { get; set; }
            public Int32 AuszahlungsNr { get; set; }
            public DateTime? UnterschriftDatum { get; set; }
            public DateTime? ValutaDatum { get; set; }
        }
        #endregion
        /// <summary>
        /// ICompanyAccount groups payments under one bank record, account number and company name.
        /// </summary>
        public interface ICompanyAccount
        {
            sal_bankenstamm Bank { get; }
            String AccountNr { get; }
            String Firma { get; }
            List<IPayment> Payments { get; }
        }
        /// <summary>
        /// Payments has no initializer, so a new CompanyAccount has a null list until one is
        /// assigned.
        /// </summary>
        public class CompanyAccount : ICompanyAccount
        {
            public sal_bankenstamm Bank { get; set; }
            public string AccountNr { get; set; }
            public string Firma { get; set; }
            public List<IPayment> Payments { get; set; }
        }

    }
}
