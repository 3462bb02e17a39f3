/*
 * Bundles an employee's personal data, one employment and a tax-at-source code history entry into
 * one object. It is built either from the three ready structs or from the API interfaces
 * IEmployee, IEmployment and IEmployeeTaxAtSourceHistory. The third constructor maps those
 * interfaces field by field into PersStruct, StelleStruct and MitQstCodeHistoryModel. Enum values
 * become their numbers through Convert.ToInt32, and optional API values become null foreign keys.
 */
using System;
using Payroll.Model;
using Payroll.Model.API;

namespace MIVORIO.BIZ.Model
{
    /// <summary>
    /// Struktur für persönliche Daten eines Mitarbeiters und seine Stelleninformation
    /// </summary>
    public class PersonStelleModel
    {
        /// <summary>
        /// Leaves Person, Stelle and QstCodeHistory null until they are set.
        /// </summary>
        public PersonStelleModel()
        {
        }

        /// <summary>
        /// Stores the given instances by reference, including nulls.
        /// </summary>
        public PersonStelleModel(PersStruct person, StelleStruct stelle, MitQstCodeHistoryModel qstCodeHistory)
        {
            Person = person;
            Stelle = stelle;
            QstCodeHistory = qstCodeHistory;
        }

        /// <summary>
        /// Initiates a new <see cref="PersonStelleModel"/> with the given parameters.
        /// </summary>
        /// <param name="person">The <see cref="IEmployee"/>for this model.</param>
        /// <param name="stelle">The <see cref="IEmployment"/>for this model.</param>
        /// <param name="history">The <see cref="IEmployeeTaxAtSourceHistory"/>for this model.</param>
        public PersonStelleModel(IEmployee person, IEmployment stelle, IEmployeeTaxAtSourceHistory history)
        {
            #region Transformation: Person

            // person, stelle and history are all dereferenced, so none of them may be null. Each
            // enum such as CivilState, Language or Gender is stored as its underlying number, for
            // example a Gender whose value is 2 gives FK_Anrede 2. The nullable ones (Confession,
            // ConcubinageCustody, Certificate, KindOfResidence) give a null key when they have no
            // value. A null Nationality likewise gives a null Fk_nationalitaet, otherwise its Id
            // is converted to int.
            Person = new PersStruct
            {
                Name = person.LastName,
                Key_mitarbeiter = person.Id,
                Vorname = person.FirstName,
                FK_FAK = person.Fk_Fak,
                FK_Zivilstand = Convert.ToInt32(person.CivilState),
                ZivilStandGueltigAb = person.CivilStateValidFrom,
                PartnerName = person.PartnerLastName,
                PartnerVorname = person.PartnerFirstName,
                PartnerGebDatum = person.PartnerBirthDate,
                PartnerSozVersNr = person.PartnerSocialInsuranceNr,
                Partner_BeschVon = person.PartnerActivityFrom,
                Partner_BeschBis = person.PartnerActivityTill,
                Partner_RenteVon = person.PartnerPensionFrom,
                Partner_RenteBis = person.PartnerPensionTill,
                SozVersNr = person.SocialInsuranceNr,
                Kuerzel = person.ShortName,
                PersNr = person.PersNr,
                FK_Sprache = Convert.ToInt32(person.Language),
                GebDatum = person.BirthDate,
                Persinfo5 = person.Email,
                FK_Konfession = person.Confession.HasValue ? Convert.ToInt32(person.Confession.Value) : (int?) null,
                IsTemplate = person.IsTemplate,
                KonkubinatsArt = person.ConcubinageCustody.HasValue
                    ? Convert.ToInt32(person.ConcubinageCustody.Value)
                    : (int?) null,
                Konkubinat = person.InConcubinage,
                FK_Anrede = Convert.ToInt32(person.Gender),
                FK_Ausweis = person.Certificate.HasValue
                    ? Convert.ToInt32(person.Certificate.Value)
                    : (int?) null,
                Fk_nationalitaet = person.Nationality == null ? (int?) null : Convert.ToInt32(person.Nationality.Id),
                QSTAufenthaltsTyp =
                    person.KindOfResidence.HasValue
                        ? Convert.ToInt32(person.KindOfResidence.Value)
                        : (int?) null,
                QSTSpezBewillCode = person.SpecialGrantTaxAtSourceCode
            };

            #endregion Transformation: Person

            #region Transformation: Stelle

            // IsLocked and IsActive become 1 for true and 0 for false through Convert.ToInt32.
            // FK_Lohnstatus and FK_Anstellungsstatus are both filled from the numeric value of
            // stelle.Type.
            Stelle = new StelleStruct
            {
                Key_MaStelle = stelle.Id,
                Stelle_Eintritt = stelle.EntryDate,
                Stelle_Austritt = stelle.LeaveDate,
                Wochenstunden = stelle.HoursPerWeek,
                AnzahlLektionen = stelle.NrOfLessons,
                gesperrt = Convert.ToInt32(stelle.IsLocked),
                Stelle_Aktiv = Convert.ToInt32(stelle.IsActive),
                FK_Lohnstatus = Convert.ToInt32(stelle.Type),
                Stelle_Pensum = stelle.ActivityRate,
                // Fixed (0) gives Hourly (0) and Flexible (1) Monthly (1), the inverse of ModelConverter.
                WorkingType = (Commons.WorkingType)stelle.WorkingType,
                FK_Anstellungsstatus = Convert.ToInt32(stelle.Type),
                AhvFreeAmountRenounced = stelle.OASIFreeAmountRenounced,
                VonStatistikAusschliessen = stelle.NoStatistics
            };

            #endregion Transformation: Stelle

            #region Transformation: QstCodeHistory

            // Canton is copied as a nullable int. A null Locality gives a null FkQstort through
            // the null-conditional access. SalaryCycle is dereferenced directly, so it must be
            // set.
            var qstCodeHist = new MitQstCodeHistoryModel
            {
                Id = history.Id,
                FkMitarbeiter = history.EmployeeId,
                QstCode = history.TaxAtSourceCode,
                Canton = history.Canton.HasValue ? (int?) history.Canton.Value : null, 
                NachzahlungAlsKorr = history.IsSupplementaryPaymentAsCorrection,
                FK_qst = history.TayAtSourceType,
                FkQstort = history.Locality?.Id,
                Sonderfall = history.IsSpecialCase,
                Kinder = history.ChildrenCount,
                CrossborderValidAsOf = history.CrossborderValidAsOf,
                Nebenerwerb = history.SidelineBusiness,
                CHTage = history.CHDays,
                FkFiliale = history.TaxAtSourceBranch,
                PlaceOfBirth = history.PlaceOfBirth,
                TaxID = history.TaxID,
                Fklohnlauf = history.SalaryCycle.Id
            };

            #endregion Transformation: QstCodeHistory

            QstCodeHistory = qstCodeHist;
        }

        /// <summary>
        /// Mitarbeiter
        /// </summary>
        public PersStruct Person { get; set; }

        /// <summary>
        /// Stelle
        /// </summary>
        public StelleStruct Stelle { get; set; }

        /// <summary>
        /// QstCodeHistory
        /// </summary>
        public MitQstCodeHistoryModel QstCodeHistory { get; set; }
    }
}
