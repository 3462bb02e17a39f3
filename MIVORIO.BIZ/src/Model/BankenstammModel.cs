/*
 * Holds one bank master entry: its numbers, SIC and euroSIC participation, name and address, SWIFT
 * code, an insert stamp and the participation flags for several payment procedures. Two
 * constructors fill it. One reads a sal_bankenstamm database record and keeps its key. The other
 * reads a BankMaster record from the bank master data service, converts its booleans and numbers
 * to the text fields, and stamps the insert with the current time and the logged-in user.
 */
using System;
using Commons;
using BankMasterDataService;
using MIVORIO.BIZ.Model.API;

namespace MIVORIO.BIZ.Model {

  public class BankenstammModel : IBankenstammModel {

    public BankenstammModel()
    {}

    /// <summary>
    /// Database path: the strings are trimmed with SecureTrim, and the flags, dates and keys are
    /// copied as stored.
    /// </summary>
    public BankenstammModel(sal_bankenstamm source)
    {
      Id = source.key_bank;

      Bcnummer = source.bcnummer.SecureTrim();
      Sicnummer = source.sicnummer.SecureTrim();
      Sicteilnahme = source.sicteilnahme.SecureTrim();
      Eurosicteilnahme = source.eurosicteilnahme.SecureTrim();
      Bank_Institut = source.Bank_Institut.SecureTrim();
      Postadresse = source.Postadresse.SecureTrim();
      Plz = source.plz.SecureTrim();
      Ort = source.ort.SecureTrim();
      IsoCode = source.ISOCode.SecureTrim();
      Swift = source.Swift.SecureTrim();
      Insertdate = source.insertdate;
      Insertuser = source.insertuser.SecureTrim();
      Insertmachine = source.insertmachine.SecureTrim();
      IsDeleted = source.isdeleted;

      SicIid = source.SicIid;
      ValidOn = source.ValidOn;
      BuildingNumber = source.BuildingNumber;

      // EntryType stores the runtime type name of the source, so entries from this constructor
      // carry a different value from those built from BankMaster.
      EntryType = source.GetType().Name;

      ValidOn = source.ValidOn;
      // Convert.ToInt32 always yields a number, so IidType is never null after either constructor,
      // even though the property is nullable.
      IidType = Convert.ToInt32(source.IidType);
      QrIidBelongsTo = source.QrIidBelongsTo;
      SicParticipation = source.SicParticipation; // Ableitung aus 10.). ("1", "2", "3", "6") - nicht CHF nicht Eur
      RtgsCustomerPaymentsChf = source.RtgsCustomerPaymentsChf; // Ableitung aus 3.).("2", "3") - nur CHF
      IpCustomerPaymentsChf = source.IpCustomerPaymentsChf; // Ableitung aus 12.). Instant Payments ("10", "11", "12") - nur CHF
      LsvBddChfParticipation = source.LsvBddChfParticipation; // Ableitung aus 11.). BDD/LSV ("1", "2", "3") - nur CHF
      LsvBddEurParticipation = source.LsvBddEurParticipation; // Ableitung aus 11.). BDD/LSV ("1", "2", "3") - nur Eur
    }

    /// <summary>
    /// Service path: Id is not set and stays 0, because a BankMaster record carries no database
    /// key.
    /// </summary>
    public BankenstammModel(BankMaster source)
    {
      // The numeric Iid becomes the text Bcnummer. Sicnummer and SicIid both receive SicIid,
      // untrimmed.
      Bcnummer = source.Iid.ToString();
      Sicnummer = source.SicIid;
      // Service booleans become "1" for true and "0" for false, so both constructors fill
      // Sicteilnahme and Eurosicteilnahme with text.
      Sicteilnahme = source.SicParticipation ? "1":"0";
      Eurosicteilnahme = source.EuroSicParticipation ? "1":"0";
      Bank_Institut = source.BankOrInstitutionName.SecureTrim();
      Postadresse = source.StreetName.SecureTrim();
      BuildingNumber = source.BuildingNumber.SecureTrim();
      Plz = source.PostCode.SecureTrim();
      Ort = source.TownName.SecureTrim();
      IsoCode = source.Country.SecureTrim();
      Swift = source.Bic.SecureTrim();
      // The insert stamp uses the local time at construction. Reading the user needs
      // SessionManager.Current to hold a logged-in user at that moment. Insertmachine is left
      // null.
      Insertdate = DateTime.Now;
      Insertuser = SessionManager.Current.LoggedInUser.Loginname;
      Insertmachine = null;

      EntryType = source.GetType().Name;
      // ValidOn is read through the DateTime property of the service value.
      ValidOn = source.ValidOn.DateTime;
      SicIid = source.SicIid;
      IidType = Convert.ToInt32(source.IidType);
      QrIidBelongsTo = source.QrIidBelongsTo;
      SicParticipation = source.SicParticipation; // Ableitung aus 10.). ("1", "2", "3", "6") - nicht CHF nicht Eur
      RtgsCustomerPaymentsChf = source.RtgsCustomerPaymentsChf; // Ableitung aus 3.).("2", "3") - nur CHF
      IpCustomerPaymentsChf = source.IpCustomerPaymentsChf; // Ableitung aus 12.). Instant Payments ("10", "11", "12") - nur CHF
      LsvBddChfParticipation = source.LsvBddChfParticipation; // Ableitung aus 11.). BDD/LSV ("1", "2", "3") - nur CHF
      LsvBddEurParticipation = source.LsvBddEurParticipation; // Ableitung aus 11.). BDD/LSV ("1", "2", "3") - nur Eur
    }

    /// <summary>
    /// Filled from key_bank only on the database path; on the service path it keeps 0.
    /// </summary>
    public int Id { get; set; }
    public string Bcnummer { get; set; }
    public string Sicnummer { get; set; }
    public string Sicteilnahme { get; set; }
    public string Eurosicteilnahme { get; set; }
    public string Bank_Institut { get; set; }
    public string Postadresse { get; set; }
    public string BuildingNumber { get; set; }
    public string Plz { get; set; }
    public string Ort { get; set; }
    public string IsoCode { get; set; }
    public string Swift { get; set; }
    public DateTime Insertdate { get; set; }
    public string Insertuser { get; set; }
    public string Insertmachine { get; set; }
    public bool IsDeleted { get; set; }
    /// <summary>
    /// Telefon, Fax, Vorwahl, PostKonto and SIC are filled by neither constructor and stay null
    /// unless a caller sets them.
    /// </summary>
    public string Telefon { get; set; }
    public string Fax { get; set; }
    public string Vorwahl { get; set; }
    public string PostKonto { get; set; }
    public string SIC { get; set; }
    public string EntryType { get; set; }
    public DateTime ValidOn { get; set; }

    public string SicIid { get; set; }

    /// <summary>
    /// Kennzeichnung, ob Eintrag über eine BC-Nummer erfolgte oder über eine Pseudo-BC-Nummer für Nicht-SIC-Mitglieder (QR-IID) oder Spezialinstitute aktualisiert wurde
    /// </summary>
    public int? IidType { get; set; }
    /// <summary>
    /// expressiert ob die Bank eine QR-Bank ist (und wenn ja, zu welcher BC-Nummer sie gehört)
    /// </summary>
    public int? QrIidBelongsTo { get; set; }

    /// <summary>
    /// Bank nimmt am Verfahren SIC teil oder nicht
    /// </summary>
    public bool SicParticipation { get; set; }  // Ableitung aus 10.). ("1", "2", "3", "6") - nicht CHF nicht Eur
    /// <summary>
    /// Finanzinstitut nimmt an Instant Payments/Nicht Instant Payments teil (nur auf CHF bezogen)
    /// </summary>
    public bool RtgsCustomerPaymentsChf { get; set; } // Ableitung aus 3.).("2", "3") - nur CHF
    /// <summary>
    /// Finanzinstitut nimmt an Instant Payments teil (nur auf CHF bezogen)
    /// </summary>
    public bool IpCustomerPaymentsChf { get; set; } // Ableitung aus 12.). Instant Payments ("10", "11", "12") - nur CHF
    /// <summary>
    /// Finanzinstitut nimmt für LSV/BDD (nur auf CHF bezogen) teil
    /// </summary>
    public bool LsvBddChfParticipation { get; set; } // Ableitung aus 11.). BDD/LSV ("1", "2", "3") - nur CHF
    /// <summary>
    /// Finanzinstitut nimmt für LSV/BDD (nur auf Eur bezogen) teil
    /// </summary>
    public bool LsvBddEurParticipation { get; set; } // Ableitung aus 11.). BDD/LSV ("1", "2", "3") - nur Eur
  }
}
