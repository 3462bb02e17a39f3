/*
 * Checks a combined person-and-position model and collects warnings and errors into one list.
 * Validate runs the person checks, then the position checks, then a cross-check between the FAK
 * canton and the canton of the position's current BUR location, and the order of the resulting
 * list follows that sequence. Data comes from DAO instances resolved through Bootstrapper and from
 * static lookups on BURStelle, Lohnlauf, Qst and PLZOrt. The FAK-to-canton map is read once in the
 * constructor and reused by every later call. The person checks branch further into QST, address
 * and partner checks.
 */
using Commons;
using DevExpress.Xpo;
using MIVORIO.BIZ.Dao;
using MIVORIO.BIZ.ioc;
using MIVORIO.BIZ.Model;
using MIVORIO.BIZ.Properties;
using MIVORIO.BIZ.Service;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MIVORIO.BIZ.Validation
{
    /// <summary>
    /// Each instance keeps its own DAOs and its own snapshot of the FAK map, so FAK mapping changes
    /// made after construction are not seen by that instance.
    /// </summary>
    public class PersonStelleValidator : IBOValidator<PersonStelleModel>
    {
        /// <summary>
        /// Maps a FAK key to a canton short name. ValidateModel compares this value with the canton
        /// of the BUR location.
        /// </summary>
        private readonly Dictionary<int, string> _fakMappings;

        /// <summary>
        /// Field initializers run before the constructor body, so _familienAkDao is already
        /// resolved when the constructor reads the FAK mappings.
        /// </summary>
        private readonly MitarbeiterAuszahlung _mitarbeiterAuszahlungDao = Bootstrapper.GetInstance<MitarbeiterAuszahlung>();
        private readonly BURStelle _burStelleDao = Bootstrapper.GetInstance<BURStelle>();
        private readonly MitarbeiterAdressen _adressenDao = Bootstrapper.GetInstance<MitarbeiterAdressen>();
        private readonly MitarbeiterKinderDao _mitarbeiterKinderDao = Bootstrapper.GetInstance<MitarbeiterKinderDao>();
        private readonly KstVerteilung _kstVerteilungDao = Bootstrapper.GetInstance<KstVerteilung>();
        private readonly FamilienAK _familienAkDao = Bootstrapper.GetInstance<FamilienAK>();
        private readonly CantonService _cantonService = Bootstrapper.GetInstance<CantonService>();

        public PersonStelleValidator()
        {
            _fakMappings = _familienAkDao.GetFakMappings();
        }

        /// <summary>
        /// errors is always a new, non-null list. The result is true only when no entry at all was
        /// added, so a single WARNING also makes it false. Callers must check ErrorType to tell
        /// blocking entries from advisory ones.
        /// </summary>
        public bool Validate(PersonStelleModel model, out List<IValidationError> errors)
        {
            errors = new List<IValidationError>();
            errors.AddRange(ValidatePerson(model.Person));
            errors.AddRange(ValidateStelle(model.Stelle));
            errors.AddRange(ValidateModel(model));

            return errors.IsNullOrEmpty();
        }

        private IEnumerable<IValidationError> ValidateModel(PersonStelleModel model)
        {
            List<IValidationError> errors = new List<IValidationError>();
            // A null, zero or negative FK_FAK skips the canton check. A FK_FAK with no entry in
            // the map also yields nothing.
            if (model.Person.FK_FAK != null && model.Person.FK_FAK > 0)
            {
                if (_fakMappings.TryGetValue(model.Person.FK_FAK.Value, out var originalCantonKuerzel))
                {
                    // If there is no current BUR location, or it has no Ort, the null-conditional
                    // chain passes null as the canton key to GetCantonShortName, and whatever that
                    // returns is compared.
                    var bUrStelleOrtschaft = BURStelle.GetAktuelleBUROrtschaft(model.Stelle.Key_MaStelle);
                    var cantonKuerzel = _cantonService.GetCantonShortName(bUrStelleOrtschaft?.Ort?.fk_kanton);

                    // This is a case-sensitive string comparison. For example, a map value "A" and
                    // a BUR canton "B" produce a warning whose text shows "B" first and "A"
                    // second.
                    if (!originalCantonKuerzel.Equals(cantonKuerzel))
                    {
                        errors.Add(new ValidationError(ErrorType.WARNING)
                        {
                            Source = Resources.PersonStelleValidator_ValidateModel_BUR_Stelle_Kanton___FAK_Kanton,
                            Error = string.Format(Resources.PersonStelleValidator_ValidateModel_Der_BUR_Stelle_Kanton___0___entspricht_nicht_das_FAK_Kanton___1__, cantonKuerzel, originalCantonKuerzel),
                        });
                    }
                }
            }
            return errors;
        }

        private IEnumerable<IValidationError> ValidateStelle(StelleStruct stelle)
        {
            List<IValidationError> errors = new List<IValidationError>();

            // A missing or non-positive Pensum is only a warning.
            if (stelle.Stelle_Pensum == null || stelle.Stelle_Pensum <= 0)
            {
                errors.Add(new ValidationError(ErrorType.WARNING)
                {
                    Source = Resources.PersonStelleValidator_ValidateStelle_Stelle_lohnstatus,
                    Error = Resources.PersonStelleValidator_ValidateStelle_Pensum_nicht_angegeben
                });
            }

            // A null or negative Lohnstatus is an error. Zero passes this check.
            if (stelle.FK_Lohnstatus == null || stelle.FK_Lohnstatus < 0)
            {
                errors.Add(new ValidationError(ErrorType.ERROR)
                {
                    Source = Resources.PersonStelleValidator_ValidateStelle_Stelle_lohnstatus,
                    Error = Resources.PersonStelleValidator_ValidateStelle_Nicht_angegeben
                });
            }

            // ToList reads the BUR entries once, so the count and the ordering below work on the
            // same snapshot.
            var burs = _burStelleDao.Data(stelle.Key_MaStelle).ToList();
            if (burs.Count <= 0)
            {
                errors.Add(new ValidationError(ErrorType.ERROR)
                {
                    Source = Resources.PersonStelleValidator_ValidateStelle_BUR,
                    Error = Resources.PersonStelleValidator_ValidateStelle_Nicht_angegeben
                });
            }
            else
            {
                // Despite the variable name, this takes the latest Von among all BUR entries. For
                // example, with entries starting in January and in July and a billing date in
                // March, July is chosen and lies after the billing date, so a warning follows.
                var firstValidDateOfBUR = burs.OrderByDescending(x => x.Von).Select(x => x.Von).First();

                if (firstValidDateOfBUR > Lohnlauf.Abrechnungsdatum)
                {
                    errors.Add(new ValidationError(ErrorType.WARNING)
                    {
                        Source = Resources.PersonStelleValidator_ValidateStelle_BUR,
                        Error = string.Format(Resources.PersonStelleValidator_ValidateStelle_BUR_Stelle_ist_erst_am__0__gültig, firstValidDateOfBUR)
                    });
                }
            }

            // Counts the cost-centre distribution rows flagged IsStammkst for the current Lohnlauf
            // key and this position. More than one is an error, while none is accepted.
            if (_kstVerteilungDao.DataModel(Lohnlauf.AktuellerKey, stelle.Key_MaStelle, null).ToList().Count(x => x.IsStammkst) > 1)
            {
                errors.Add(new ValidationError(ErrorType.ERROR)
                {
                    Source = Resources.PersonStelleValidator_ValidateStelle_Kostenstelle_Verteilung,
                    Error = Resources.PersonStelleValidator_ValidateStelle_Es_darf_nur_ein_Kostenstellestamm_haben
                });
            }

            // Only a JAHR or MONAT wage status leads to the WorkingType check. A null Lohnstatus
            // fails the comparisons and is skipped. Any WorkingType other than Regular gives a
            // warning.
            if (stelle.FK_Lohnstatus > 0 && (stelle.FK_Lohnstatus == (int)Lohnstatus.JAHR || stelle.FK_Lohnstatus == (int)Lohnstatus.MONAT))
            {
                if (stelle.WorkingType != Commons.WorkingType.Regular)
                {
                    errors.Add(new ValidationError(ErrorType.WARNING)
                    {
                        Source = Resources.PersonStelleValidator_ValidateStelle_Stellentyp,
                        Error = Resources.PersonStelleValidator_ValidateStelle_Eine_monatliche_jährliche_Stelle_sollte_auf__Regelmässig__gesetzt_werden
                    });
                }
            }

            return errors;
        }

        private IEnumerable<IValidationError> ValidatePerson(PersStruct person)
        {
            List<IValidationError> errors = new List<IValidationError>();

            // Underscores and dots are removed before the blank test, so input made only of those
            // characters counts as missing. A null SozVersNr stays null and also counts as
            // missing.
            if (string.IsNullOrWhiteSpace(person.SozVersNr?.Replace("_", string.Empty).Replace(".", string.Empty)))
            {
                errors.Add(new ValidationError(ErrorType.WARNING)
                {
                    Source = Resources.PersonValidator_Validate_AHV_Nummer,
                    Error = Resources.PersonValidator_Validate_Nicht_angegeben
                });
            }

            // A missing first name is a warning, while a missing surname below is an error.
            if (person.Vorname.IsNullOrEmpty())
            {
                errors.Add(new ValidationError(ErrorType.WARNING)
                {
                    Source = Resources.PersonStelleValidator_ValidatePerson_Mitarbeitervorname,
                    Error = Resources.PersonValidator_Validate_Nicht_angegeben
                });
            }

            if (person.Name.IsNullOrEmpty())
            {
                errors.Add(new ValidationError(ErrorType.ERROR)
                {
                    Source = Resources.PersonStelleValidator_ValidatePerson_Mitarbeitername,
                    Error = Resources.PersonValidator_Validate_Nicht_angegeben
                });
            }

            // A missing personnel number is only a warning.
            if (person.PersNr.IsNullOrEmpty())
            {
                errors.Add(new ValidationError(ErrorType.WARNING)
                {
                    Source = Resources.PersonStelleValidator_ValidatePerson_Personalnummer,
                    Error = Resources.PersonValidator_Validate_Nicht_angegeben
                });
            }

            var auszahlungen = _mitarbeiterAuszahlungDao.GetAuszahlungen(person.Key_mitarbeiter);
            // This is an error when there are no payouts or when any payout has no auszahlungstyp.
            if (auszahlungen.IsNullOrEmpty() || auszahlungen.Any(x => !x.auszahlungstyp.HasValue))
            {
                errors.Add(new ValidationError(ErrorType.ERROR)
                {
                    Source = Resources.PersonValidator_Validate_Auszahlungen,
                    Error = Resources.PersonValidator_Validate_Keine_Auszahlungen_definiert
                });
            }

            // Every payout that is not Bar needs a firm account. A payout with no type also
            // compares unequal to Bar, so it can trigger this error in addition to the one above.
            if (auszahlungen != null && auszahlungen.Any(x => !x.fk_firmakontonr.HasValue && x.auszahlungstyp != (int)AuszahlungsTyp.Bar))
            {
                errors.Add(new ValidationError(ErrorType.ERROR)
                {
                    Source = Resources.PersonValidator_Validate_Auszahlungen,
                    Error = Resources.PersonStelleValidator_ValidatePerson_Firmakonto_nicht_angegeben
                });
            }

            // The same rule as the check above applies to dta_art: any payout that is not Bar must
            // have it set.
            if (auszahlungen != null && auszahlungen.Any(x => !x.dta_art.HasValue && x.auszahlungstyp != (int)AuszahlungsTyp.Bar))
            {
                errors.Add(new ValidationError(ErrorType.ERROR)
                {
                    Source = Resources.PersonValidator_Validate_Auszahlungen,
                    Error = Resources.PersonStelleValidator_ValidatePerson_Salärzahlungtyp_nicht_angegeben
                });
            }

            // A missing birth date is a warning. Otherwise the age at the billing date is checked,
            // and under 14 is also a warning.
            if (!person.GebDatum.HasValue)
            {
                errors.Add(new ValidationError(ErrorType.WARNING)
                {
                    Source = Resources.PersonStelleValidator_ValidatePerson_Geburtsdatum,
                    Error = Resources.PersonStelleValidator_ValidatePerson_Geburtsdatum_mussangegeben_werden
                });
            }
            else if (Age(person.GebDatum.Value, Lohnlauf.Abrechnungsdatum) < 14)
            {
                errors.Add(new ValidationError(ErrorType.WARNING)
                {
                    Source = Resources.PersonStelleValidator_ValidatePerson_Geburtsdatum,
                    Error = Resources.PersonStelleValidator_ValidatePerson_Kinderarbeit_ist_in_der_Schweiz_nicht_erlaubt
                });
            }

            var mitKinder = _mitarbeiterKinderDao.DataModel(person.Key_mitarbeiter);
            // HasValue alone counts as FAK set here, including zero, unlike ValidateModel, which
            // requires FK_FAK to be greater than zero.
            if (person.FK_FAK.HasValue && mitKinder.IsNullOrEmpty())
            {
                errors.Add(new ValidationError(ErrorType.WARNING)
                {
                    Error = Resources.PersonStelleValidator_ValidatePerson_Mitarbeiter_hat_FAK_gesetzt__aber_keine_Kinder_erfasst,
                    Source = Resources.PersonStelleValidator_ValidatePerson_FAK
                });
            }

            // This is the reverse case: children are recorded, but FK_FAK is null.
            if (!person.FK_FAK.HasValue && !mitKinder.IsNullOrEmpty())
            {
                errors.Add(new ValidationError(ErrorType.WARNING)
                {
                    Error = Resources.PersonStelleValidator_ValidatePerson_Mitarbeiter_hat_Kinder__ist_aber_kein_FAK_gesetzt,
                    Source = Resources.PersonStelleValidator_ValidatePerson_FAK
                });
            }

            // The QST checks run only when Fk_qst is greater than zero. The address and partner
            // checks below always run.
            if (IsQstRelevant(person))
                errors.AddRange(ValidateQSTData(person));

            errors.AddRange(ValidateAdressen(person));

            errors.AddRange(ValidatePartner(person));

            return errors;
        }

        private IEnumerable<IValidationError> ValidatePartner(PersStruct person)
        {
            List<IValidationError> errors = new List<IValidationError>();

            // Without a partner name, no partner check is made.
            if (person.PartnerName.IsNullOrEmpty())
                return errors;

            // Partner_arbeitet is converted with Convert.ToBoolean, and only a true value requires
            // the employment start and work place.
            if (Convert.ToBoolean(person.Partner_arbeitet))
            {
                if (person.Partner_BeschVon == null)
                {
                    errors.Add(new ValidationError(ErrorType.ERROR)
                    {
                        Error = Resources.PersonStelleValidator_ValidatePartner_Partner,
                        Source = Resources.PersonStelleValidator_ValidatePartner_Beschäftigung__Von__fehlt
                    });
                }

                if (person.FK_PartnerHeimatort == null)
                {
                    errors.Add(new ValidationError(ErrorType.ERROR)
                    {
                        Error = Resources.PersonStelleValidator_ValidatePartner_Partner,
                        Source = Resources.PersonStelleValidator_ValidatePartner_Arbeitsort_fehlt
                    });
                }
            }

            // A partner who receives a pension must have a pension start date.
            if (person.Partner_RentenBezueger)
            {
                if (person.Partner_RenteVon == null)
                {
                    errors.Add(new ValidationError(ErrorType.ERROR)
                    {
                        Error = Resources.PersonStelleValidator_ValidatePartner_Partner,
                        Source = Resources.PersonStelleValidator_ValidatePartner_Rente__Von__fehlt
                    });
                }
            }

            return errors;
        }

        private IEnumerable<IValidationError> ValidateAdressen(PersStruct person)
        {
            List<IValidationError> errors = new List<IValidationError>();
            // A new Session is opened for each call and disposed by the using block. The address
            // DAO reads through it.
            using (Session session = new Session())
            {
                var adresses = _adressenDao.Data(person.Key_mitarbeiter, session);
                // When there is no address, a warning is added and the method returns early, so
                // the Lohnblatt check below is not reported as well.
                if (adresses.IsNullOrEmpty())
                {
                    errors.Add(new ValidationError(ErrorType.WARNING, Resources.PersonStelleValidator_ValidateAdressen_Adresse, Resources.PersonStelleValidator_ValidateAdressen_Keine_Adresse_eingegeben));
                    return errors;
                }
                //Gibt es eine Lohnblattadresse
                if (adresses.FirstOrDefault(x => Convert.ToBoolean(x.lohnblattadresse)) == null)
                {
                    // At least one address must have lohnblattadresse set. Missing that flag is an
                    // error, while having no address at all is only a warning.
                    errors.Add(new ValidationError(ErrorType.ERROR, Resources.PersonStelleValidator_ValidateAdressen_Adresse, Resources.PersonStelleValidator_ValidateAdressen_Keine_Lohnblattadresse_definiert));
                }
            }
            return errors;
        }

        /// <summary>
        /// The age is the difference in years, minus one if the birthday has not yet been reached
        /// in the reference year. For example, born in September and checked in March fourteen
        /// years later gives 14 - 1 = 13. AddYears maps 29 February to 28 February in non-leap
        /// years, so that birthday counts as reached on 28 February.
        /// </summary>
        private int Age(DateTime dateOfBirth, DateTime referenceDate)
        {
            var age = referenceDate.Year - dateOfBirth.Year;
            dateOfBirth = dateOfBirth.AddYears(age);
            if (dateOfBirth.Date > referenceDate.Date)
            {
                age--;
            }
            return age;
        }

        /// <summary>
        /// Reads the second character of the QST code as the child count. For example, a code with
        /// "2" in second place gives 2. Codes that are null, shorter than two characters, or have a
        /// non-digit in second place return false with -1.
        /// </summary>
        private bool TryGetNrChildrenFromQstCode(string qstCode, out int nrChildren)
        {
            try
            {
                if (qstCode.IsNotNullOrEmpty() && qstCode.Length >= 2 && int.TryParse(qstCode.Substring(1, 1), out var c))
                {
                    nrChildren = c;
                    return true;
                }
            }
            catch (java.lang.Exception)
            {
                nrChildren = -1;
                return false;
            }

            nrChildren = -1;
            return false;
        }

        private List<IValidationError> ValidateQSTData(PersStruct person)
        {
            List<IValidationError> errors = new List<IValidationError>();
            int persKey = person.Key_mitarbeiter;
            // The number of QST-liable children is taken from Qst for this employee. It is used
            // both in the code comparison and in the civil-status rule below.
            int nrChildren = Convert.ToInt32(Qst.GetAnzahlQSTPflichtigeKinder(persKey, null));

            // The code is upper-cased first. A null code stays null and fails the parse.
            if (TryGetNrChildrenFromQstCode(person.Qstcode?.ToUpperInvariant(), out var nrChildrenFromQstCode))
            {
                // The warning text shows the recorded child count first and the count read from
                // the code second.
                if (nrChildrenFromQstCode >= 0 && nrChildren != nrChildrenFromQstCode)
                {
                    errors.Add(new ValidationError(ErrorType.WARNING)
                    {
                        Source = Resources.PersonValidator_Validate_QST_Code,
                        Error = string.Format(Resources.PersonValidator_Validate_Anzahl_QST_Kinder___0___stimmt_nicht_mit_dem_QST_Code_überein___1__, nrChildren, nrChildrenFromQstCode)
                    });
                }
            }

            // A missing QST place is an error.
            var qstOrt = PLZOrt.Data(person.FK_qstort, null);
            if (qstOrt == null)
            {
                errors.Add(new ValidationError(ErrorType.ERROR)
                {
                    Source = Resources.PersonValidator_Validate_QST_Kanton,
                    Error = Resources.PersonValidator_Validate_Muss_angegeben_werden
                });
            }

            // When qstOrt is null, the lifted comparison is false, so only the error above is
            // raised. A Gemeinde number of zero or less is a separate error.
            if (qstOrt?.GDENr <= 0)
            {
                errors.Add(new ValidationError(ErrorType.ERROR)
                {
                    Source = Resources.PersonValidator_Validate_QST_Gemeindenummer,
                    Error = Resources.PersonValidator_Validate_Muss_angegeben_werden
                });
            }

            Zivilstand? zivilstand;

            // The civil-status rule applies only when KonkubinatsArt is unset, meaning null or -1.
            // If the civil status is one of the four listed values and there is at least one QST
            // child, Konkubinat must be specified, and its absence is an error.
            if (person.KonkubinatsArt == null || Convert.ToInt32(person.KonkubinatsArt) == -1)
            {
                zivilstand = person.FK_Zivilstand != null ? (Zivilstand)(int)person.FK_Zivilstand : (Zivilstand?)null;
                if (zivilstand != null)
                {
                    if (new List<Zivilstand>() { Zivilstand.LedigVerwitwet, Zivilstand.Geschieden, Zivilstand.Konkubinat, Zivilstand.InRegistrierterPartnerschaft }.Contains(zivilstand.Value) && nrChildren > 0)
                    {
                        errors.Add(new ValidationError(ErrorType.ERROR)
                        {
                            Source = Resources.PersonValidator_Validate_Konkubinat,
                            Error = Resources.PersonValidator_Validate_Muss_angegeben_werden
                        });
                    }
                }
            }

            // A single parent with KonkubinatsArt Yes and QST children must have
            // KonkubinatsCustody set.
            if (person.Alleinerziehend)
            {
                if (person.KonkubinatsArt == (int)KonkubinatsArt.Yes && nrChildren > 0)
                {
                    if (person.KonkubinatsCustody == null)
                    {
                        errors.Add(new ValidationError(ErrorType.ERROR)
                        {
                            Source = Resources.PersonValidator_Validate_Konkubinatsart,
                            Error = Resources.PersonValidator_Validate_Muss_angegeben_werden
                        });
                    }
                }
            }

            // A Konfession that converts to zero or less is an error.
            if (Convert.ToInt32(person.FK_Konfession) <= 0)
            {
                errors.Add(new ValidationError(ErrorType.ERROR)
                {
                    Source = Resources.PersonValidator_Validate_Konfession,
                    Error = Resources.PersonValidator_Validate_Muss_angegeben_werden
                });
            }

            // KonkubinatsArt Yes requires the partner's salutation, name, first name and birth
            // date. Each missing field is its own error, and DateTime.MinValue counts as no birth
            // date.
            if (person.KonkubinatsArt == (int)KonkubinatsArt.Yes)
            {
                if (person.fk_partneranrede == null)
                {
                    errors.Add(new ValidationError(ErrorType.ERROR)
                    {
                        Source = Resources.PersonValidator_Validate_Partner_Anrede,
                        Error = Resources.PersonValidator_Validate_Muss_angegeben_werden
                    });
                }

                if (string.IsNullOrEmpty(person.PartnerName))
                {
                    errors.Add(new ValidationError(ErrorType.ERROR)
                    {
                        Source = Resources.PersonValidator_Validate_Partner_Name,
                        Error = Resources.PersonValidator_Validate_Muss_angegeben_werden
                    });
                }

                if (string.IsNullOrEmpty(person.PartnerVorname))
                {
                    errors.Add(new ValidationError(ErrorType.ERROR)
                    {
                        Source = Resources.PersonValidator_Validate_Partner_Vorname,
                        Error = Resources.PersonValidator_Validate_Muss_angegeben_werden
                    });
                }

                if (person.PartnerGebDatum == null || person.PartnerGebDatum.Value == DateTime.MinValue)
                {
                    errors.Add(new ValidationError(ErrorType.ERROR)
                    {
                        Source = Resources.PersonValidator_Validate_Partner_Geburtsdatum,
                        Error = Resources.PersonValidator_Validate_Muss_angegeben_werden
                    });
                }
            }

            return errors;
        }

        private bool IsQstRelevant(PersStruct pers)
        {
            // Fk_qst is converted to int, and only a positive value makes the QST checks run.
            return Convert.ToInt32(pers.Fk_qst) > 0;
        }
    }
}
