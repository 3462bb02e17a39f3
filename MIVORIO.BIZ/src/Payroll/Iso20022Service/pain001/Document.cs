/*
 * The pain.001.001.09 message (ISO 20022 customer credit transfer initiation, as the Swiss payment
 * standards use it) as classes for the XmlSerializer: each class is the XSD type of the same name
 * with the elements the generator writes, in the schema's order. The namespace of the elements is
 * given to the serializer (Pain001Generator).
 */
namespace Iso20022Service.ch.obbenix.iso20022.pain001._2024
{
    using System;
    using System.Collections.Generic;
    using System.Xml.Serialization;

    /// <summary>
    /// The serializer writes this type as the root element Document; its one child is the credit
    /// transfer initiation that Pain001Generator builds in its constructor.
    /// </summary>
    [XmlRoot("Document")]
    public class Document
    {
        public CustomerCreditTransferInitiationV09 CstmrCdtTrfInitn { get; set; }
    }

    public class CustomerCreditTransferInitiationV09
    {
        public GroupHeader85 GrpHdr { get; set; }

        /// <summary>
        /// XmlElement on the list writes each block as its own PmtInf element directly here, with
        /// no wrapping element; the list starts empty so AddPaymentInfo can add to it at once.
        /// </summary>
        [XmlElement("PmtInf")]
        public List<PaymentInstruction30> PmtInf { get; set; } = new List<PaymentInstruction30>();
    }

    public class GroupHeader85
    {
        public string MsgId { get; set; }
        public string CreDtTm { get; set; }
        /// <summary>
        /// A string, filled by GetSerializedXml with the invariant-culture count of transfers, e.g.
        /// "3".
        /// </summary>
        public string NbOfTxs { get; set; }
        public decimal CtrlSum { get; set; }
        /// <summary>
        /// By the serializer's Specified convention, CtrlSum is written only while this flag is
        /// true; XmlIgnore keeps the flag itself out of the file.
        /// </summary>
        [XmlIgnore] public bool CtrlSumSpecified { get; set; }
        public PartyIdentification135 InitgPty { get; set; }
    }

    public class PaymentInstruction30
    {
        public string PmtInfId { get; set; }
        public string PmtMtd { get; set; }
        public bool BtchBookg { get; set; }
        /// <summary>
        /// Without this flag the value-type BtchBookg would always be written; the generator sets
        /// the flag for every block, so false is written too.
        /// </summary>
        [XmlIgnore] public bool BtchBookgSpecified { get; set; }
        public string NbOfTxs { get; set; }
        public decimal CtrlSum { get; set; }
        [XmlIgnore] public bool CtrlSumSpecified { get; set; }
        public PaymentTypeInformation26 PmtTpInf { get; set; }
        public DateAndDateTime2Choice ReqdExctnDt { get; set; }
        public PartyIdentification135 Dbtr { get; set; }
        public CashAccount38 DbtrAcct { get; set; }
        public BranchAndFinancialInstitutionIdentification6 DbtrAgt { get; set; }
        /// <summary>
        /// The enum is written by its member name, e.g. SLEV; it appears only when ChrgBrSpecified
        /// is true, which the generator sets for SEPA blocks.
        /// </summary>
        public ChargeBearerType1Code ChrgBr { get; set; }
        [XmlIgnore] public bool ChrgBrSpecified { get; set; }

        [XmlElement("CdtTrfTxInf")]
        public List<CreditTransferTransaction34> CdtTrfTxInf { get; set; } = new List<CreditTransferTransaction34>();
    }

    public class PaymentTypeInformation26
    {
        public ServiceLevel8Choice SvcLvl { get; set; }
        /// <summary>
        /// Null leaves the element out; the generator sets it only for salary blocks.
        /// </summary>
        public CategoryPurpose1Choice CtgyPurp { get; set; }
    }

    public class ServiceLevel8Choice
    {
        public string Cd { get; set; }
    }

    public class CategoryPurpose1Choice
    {
        public string Cd { get; set; }
    }

    public class DateAndDateTime2Choice
    {
        /// <summary>
        /// DataType date writes only the calendar date, as yyyy-MM-dd, and drops any time of day.
        /// </summary>
        [XmlElement(DataType = "date")]
        public DateTime Dt { get; set; }
    }

    public class PartyIdentification135
    {
        public string Nm { get; set; }
        public PostalAddress24 PstlAdr { get; set; }
        public Contact4 CtctDtls { get; set; }
    }

    /// <summary>
    /// Null members are left out; the generator passes null instead of an address with no member
    /// set.
    /// </summary>
    public class PostalAddress24
    {
        public string StrtNm { get; set; }
        public string BldgNb { get; set; }
        public string PstCd { get; set; }
        public string TwnNm { get; set; }
        public string Ctry { get; set; }
    }

    public class Contact4
    {
        /// <summary>
        /// Each contact becomes a repeated Othr element; the generator drops the whole contact when
        /// the list stays empty.
        /// </summary>
        [XmlElement("Othr")]
        public List<OtherContact1> Othr { get; set; } = new List<OtherContact1>();
    }

    public class OtherContact1
    {
        public string ChanlTp { get; set; }
        public string Id { get; set; }
    }

    public class CashAccount38
    {
        public AccountIdentification4Choice Id { get; set; }
    }

    public class AccountIdentification4Choice
    {
        public string IBAN { get; set; }
    }

    public class BranchAndFinancialInstitutionIdentification6
    {
        public FinancialInstitutionIdentification18 FinInstnId { get; set; }
    }

    public class FinancialInstitutionIdentification18
    {
        public string BICFI { get; set; }
    }

    public enum ChargeBearerType1Code
    {
        DEBT,
        CRED,
        SHAR,
        SLEV
    }

    public class CreditTransferTransaction34
    {
        public PaymentIdentification6 PmtId { get; set; }
        public AmountType4Choice Amt { get; set; }
        public BranchAndFinancialInstitutionIdentification6 CdtrAgt { get; set; }
        public PartyIdentification135 Cdtr { get; set; }
        public CashAccount38 CdtrAcct { get; set; }
        public RemittanceInformation16 RmtInf { get; set; }
    }

    public class PaymentIdentification6
    {
        public string EndToEndId { get; set; }
    }

    public class AmountType4Choice
    {
        public ActiveOrHistoricCurrencyAndAmount InstdAmt { get; set; }
    }

    /// <summary>
    /// The currency becomes an attribute and the amount the element text: 100.25 in CHF is written
    /// as an InstdAmt element with attribute Ccy set to CHF and text 100.25.
    /// </summary>
    public class ActiveOrHistoricCurrencyAndAmount
    {
        [XmlAttribute]
        public string Ccy { get; set; }

        [XmlText]
        public decimal Value { get; set; }
    }

    /// <summary>
    /// The generator sets either Ustrd or Strd and leaves the other null, so only one of them is
    /// written.
    /// </summary>
    public class RemittanceInformation16
    {
        public string Ustrd { get; set; }
        public StructuredRemittanceInformation16 Strd { get; set; }
    }

    public class StructuredRemittanceInformation16
    {
        public CreditorReferenceInformation2 CdtrRefInf { get; set; }

        /// <summary>
        /// No initializer: null writes no AddtlRmtInf element, otherwise each string becomes one
        /// element in list order.
        /// </summary>
        [XmlElement("AddtlRmtInf")]
        public List<string> AddtlRmtInf { get; set; }
    }

    public class CreditorReferenceInformation2
    {
        public CreditorReferenceType2 Tp { get; set; }
        public string Ref { get; set; }
    }

    public class CreditorReferenceType2
    {
        public CreditorReferenceType1Choice CdOrPrtry { get; set; }
    }

    public class CreditorReferenceType1Choice
    {
        public string Prtry { get; set; }
    }
}
