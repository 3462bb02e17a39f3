/*
 * Checks a combined employee and position record (PersonStelleModel) and gathers warnings and
 * errors for person data, position data, the FAK canton against the position's BUR canton, and the
 * AHV wage code assignment. Validate runs four private passes in a fixed order and appends each
 * pass's results to one list. The person pass adds address and partner checks, and adds QST checks
 * only when the person has a positive Fk_qst. Several checks are tied to the current Lohnlauf's
 * Abrechnungsdatum or AktuellerKey, so results depend on which payroll run is active. The DAO
 * fields and the FAK mapping are resolved once per validator instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Commons;
using Commons.Service;
using DevExpress.Xpo;
using MIVORIO.BIZ.Dao;
using MIVORIO.BIZ.Model;
using MIVORIO.BIZ.Properties;
using MIVORIO.BIZ.ioc;
using Payroll.Model;

namespace MIVORIO.BIZ.Validation.Validators
{
    /// <summary>
    /// Implements IBOValidator for PersonStelleModel. Each private pass returns its own list, so a
    /// pass never sees or changes the errors another pass found.
    /// </summary>
    public class PersonStelleValidator : IBOValidator<PersonStelleModel>
    {
        /// <summary>
        /// The DAO and service fields are resolved from the Bootstrapper container when the object
        /// is constructed, before the constructor body runs, so each validator holds its own
        /// references for its lifetime.
        /// </summary>
        private readonly MitarbeiterAuszahlung _mitarbeiterAuszahlungDao = Bootstrapper.GetInstance<MitarbeiterAuszahlung>();
        private readonly BURStelle _burStelleDao = Bootstrapper.GetInstance<BURStelle>();
        private readonly MitarbeiterAdressen _adressenDao = Bootstrapper.GetInstance<MitarbeiterAdressen>();
        private readonly MitarbeiterKinderDao _mitarbeiterKinderDao = Bootstrapper.GetInstance<MitarbeiterKinderDao>();
        private readonly KstVerteilung _kstVerteilungDao = Bootstrapper.GetInstance<KstVerteilung>();
        private readonly FamilienAK _familienAkDao = Bootstrapper.GetInstance<FamilienAK>();
        private readonly CantonService _cantonService = Bootstrapper.GetInstance<CantonService>();
        /// <summary>
        /// FAK key to canton mapping, loaded once in the constructor. ValidateModel compares its
        /// values with short canton names, so later changes to the mapping are not seen by an
        /// existing instance.
        /// </summary>
        private readonly Dictionary<int, string> _fakMappings;
        private readonly LohncodeMAHistMappingDao _lohncodeMaHistMappingDao = Bootstrapper.GetInstance<LohncodeMAHistMappingDao>();

        public PersonStelleValidator()
        {
            // Runs after the field initializers, so _familienAkDao is already resolved here.
            _fakMappings = _familienAkDao.GetFakMappings();
        }

        /// <summary>
        /// Returns true only when the combined list is empty. Any entry, warning or error alike,
        /// makes the result false, so callers that want to accept warnings must inspect the
        /// ErrorType of each entry in errors.
        /// </summary>
        public bool Validate(PersonStelleModel model, out List<IValidationError> errors)
        {
            errors = new List<IValidationError>();
            // The order of the passes only decides the order of entries in the list. No pass
            // depends on another pass's output.
            errors.AddRange(ValidatePerson(model.Person));
            errors.AddRange(ValidateStelle(model.Stelle));
            errors.AddRange(ValidateModel(model));
            errors.AddRange(ValidateLohncodes(model));

            return errors.IsNullOrEmpty();
        }

        /// <summary>
        /// Compares the FAK canton with the canton of the position's current BUR locality. Nothing
        /// is reported when FK_FAK is null, zero or negative, has no entry in _fakMappings, or when
        /// there is no current BUR entry.
        /// </summary>
        private IEnumerable<IValidationError> ValidateModel(PersonStelleModel model)
        {
            var retVal = new List<IValidationError>();
            // A null FK_FAK skips the whole check here. ValidatePerson separately warns when
            // FK_FAK is null and the person has children.
            if (model.Person.FK_FAK.HasValue)
            {
                if (model.Person.FK_FAK > 0)
                {
                    // An FK_FAK that is not in the mapping is skipped without any error.
                    if (_fakMappings.TryGetValue((int)model.Person.FK_FAK, out string fakCanton))
                    {
                        // A missing current BUR entry ends this check with no message.
                        // ValidateStelle separately reports an empty BUR list as an error.
                        var burStelle = BURStelle.GetAktuelleBUROrtschaft(model.Stelle.Key_MaStelle);
                        if (burStelle == null)
                        {
                            return retVal;
                        }

                        // Each early return below stops further comparison. A missing Ort or
                        // canton gives an error, and no mismatch warning is produced.
                        if (burStelle.Ort == null)
                        {
                            retVal.Add(new ValidationError(ErrorType.ERROR)
                            {
                                Source = Resources.PersonStelleValidator_ValidateModel_BUR_Stelle_Kanton___FAK_Kanton,
                                Error = string.Format(Resources.PersonStelleValidator_ValidateModel_Kein_Ortschaft_auf_Burstelle__0__gesetzt, burStelle.Nr)
                            });
                            return retVal;
                        }

                        // Looks up the short canton name from the locality's fk_kanton. A null or
                        // empty result is reported as an error, because there is nothing to
                        // compare.
                        var burStelleCanton = _cantonService.GetCantonShortName(burStelle.Ort.fk_kanton);
                        if (burStelleCanton.IsNullOrEmpty())
                        {
                            retVal.Add(new ValidationError(ErrorType.ERROR)
                            {
                                Source = Resources.PersonStelleValidator_ValidateModel_BUR_Stelle_Kanton___FAK_Kanton,
                                Error = string.Format(Resources.PersonStelleValidator_ValidateModel_Kein_Kanton_auf_Burstelle__0__gesetzt, burStelle.Nr)
                            });
                            return retVal;
                        }

                        // string.Equals is ordinal and case-sensitive here, so two short names
                        // that differ only in case produce the mismatch warning. A mismatch is
                        // only a WARNING, not an ERROR.
                        if (!fakCanton.Equals(burStelleCanton))
                        {
                            retVal.Add(new ValidationError(ErrorType.WARNING)
                            {
                                Source = Resources.PersonStelleValidator_ValidateModel_BUR_Stelle_Kanton___FAK_Kanton,
                                Error = string.Format(Resources.PersonStelleValidator_ValidateModel_Der_BUR_Stelle_Kanton___0___entspricht_nicht_das_FAK_Kanton___1__, burStelleCanton, fakCanton)
                            });
                        }
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Position checks: the hourly Pensum, a Lohnstatus that is set, the BUR history, at most
        /// one main cost centre in the current run, and a hint on the position type.
        /// </summary>
        private IEnumerable<IValidationError> ValidateStelle(StelleStruct stelle)
        {
            var retVal = new List<IValidationError>();
            // An hourly position needs a positive Pensum. Null, zero and negative values all give
            // the error. Monthly positions skip this check.
            if (stelle.WorkingType == WorkingType.Hourly && (!stelle.Stelle_Pensum.HasValue || stelle.Stelle_Pensum <= 0))
            {
                retVal.Add(new ValidationError(ErrorType.ERROR)
                {
                    Source = Resources.PersonStelleValidator_ValidateStelle_Stelle_lohnstatus,
                    Error = Resources.PersonStelleValidator_ValidateStelle_Pensum_nicht_angegeben
                });
            }
            // A Lohnstatus of zero is accepted here. Only a null or negative value is an error.
            if (!stelle.FK_Lohnstatus.HasValue || stelle.FK_Lohnstatus < 0)
            {
                retVal.Add(new ValidationError(ErrorType.ERROR)
                {
                    Source = Resources.PersonStelleValidator_ValidateStelle_Stelle_lohnstatus,
                    Error = Resources.PersonStelleValidator_ValidateStelle_Nicht_angegeben,
                    Path = ErrorPath.Stelle.Lohncodes
                });
            }
            // The full BUR history for the position is loaded, and the latest entry by Von is
            // compared with the run's Abrechnungsdatum.
            var burListe = _burStelleDao.Data(stelle.Key_MaStelle).ToList();
            if (burListe.Count <= 0)
            {
                retVal.Add(new ValidationError(ErrorType.ERROR)
                {
                    Source = Resources.PersonStelleValidator_ValidateStelle_BUR,
                    Error = Resources.PersonStelleValidator_ValidateStelle_Nicht_angegeben,
                    Path = ErrorPath.Stelle.StellenInfo
                });
            }
            else
            {
                // Der letzte BUR Stelle Eintrag muss immer aktuell sein 
                var val = burListe
                    .OrderByDescending(x => x.Von)
                    .Select(x => x.Von)
                    .First();

                // Example: if the newest Von is after the Abrechnungsdatum, the position has no
                // BUR entry valid yet on that date, so a warning shows the date from which the
                // entry becomes valid.
                if (val > Lohnlauf.Abrechnungsdatum)
                {
                    retVal.Add(new ValidationError(ErrorType.WARNING)
                    {
                        Source = Resources.PersonStelleValidator_ValidateStelle_BUR,
                        Error = string.Format(Resources.PersonStelleValidator_ValidateStelle_BUR_Stelle_ist_erst_am__0__gültig, val)
                    });
                }
            }
            // More than one distribution line flagged IsStammkst in the current Lohnlauf
            // (AktuellerKey) is an error. Zero flagged lines give no message.
            if (_kstVerteilungDao.DataModel(Lohnlauf.AktuellerKey, stelle.Key_MaStelle).ToList().Count(x => x.IsStammkst) > 1)
            {
                retVal.Add(new ValidationError(ErrorType.ERROR)
                {
                    Source = Resources.PersonStelleValidator_ValidateStelle_Kostenstelle_Verteilung,
                    Error = Resources.PersonStelleValidator_ValidateStelle_Es_darf_nur_ein_Kostenstellestamm_haben,
                    Path = ErrorPath.Stelle.RW_Verteilung
                });
            }
            // Because the condition also needs FK_Lohnstatus > 0, the 0 in this list can never
            // match. In practice, a Lohnstatus of 3 on a Monthly position triggers the warning,
            // and a null Lohnstatus fails the > 0 test.
            var workingTimeTypeMonthlyRules = new List<long?>{0, 3};
            if (stelle.FK_Lohnstatus > 0 && 
                workingTimeTypeMonthlyRules.Contains((long?)stelle.FK_Lohnstatus) &&
                stelle.WorkingType == WorkingType.Monthly)
            {
                retVal.Add(new ValidationError(ErrorType.WARNING)
                {
                    Source = Resources.PersonStelleValidator_ValidateStelle_Stellentyp,
                    Error = Resources.PersonStelleValidator_ValidateStelle_Eine_monatliche_jährliche_Stelle_sollte_auf__Regelmässig__gesetzt_werden
                });
            }

            return retVal;
        }

        /// <summary>
        /// Checks the basic person fields, payouts, birth date and children against FAK, then runs
        /// the QST, address and partner passes. The result combines all of them.
        /// </summary>
        private IEnumerable<IValidationError> ValidatePerson(PersStruct person)
        {
            var retVal = new List<IValidationError>();
            // Underscores and dots are removed before the emptiness test, so a null value or an
            // input mask made only of underscores and dots counts as missing and gives a warning.
            if (string.IsNullOrWhiteSpace(person.SozVersNr?.Replace("_", string.Empty).Replace(".", string.Empty)))
            {
                retVal.Add(new ValidationError(ErrorType.WARNING)
                {
                    Source = Resources.PersonValidator_Validate_AHV_Nummer,
                    Error = Resources.PersonValidator_Validate_Nicht_angegeben
                });
            }
            if (person.Vorname.IsNullOrEmpty())
            {
                retVal.Add(new ValidationError(ErrorType.WARNING)
                {
                    Source = Resources.PersonStelleValidator_ValidatePerson_Mitarbeitervorname,
                    Error = Resources.PersonValidator_Validate_Nicht_angegeben
                });
            }
            // Of the name fields, only a missing Name is an ERROR. Missing Vorname and PersNr are
            // warnings.
            if (person.Name.IsNullOrEmpty())
            {
                retVal.Add(new ValidationError(ErrorType.ERROR)
                {
                    Source = Resources.PersonStelleValidator_ValidatePerson_Mitarbeitername,
                    Error = Resources.PersonValidator_Validate_Nicht_angegeben,
                    Path = ErrorPath.Person.Personalien
                });
            }
            if (person.PersNr.IsNullOrEmpty())
            {
                retVal.Add(new ValidationError(ErrorType.WARNING)
                {
                    Source = Resources.PersonStelleValidator_ValidatePerson_Personalnummer,
                    Error = Resources.PersonValidator_Validate_Nicht_angegeben
                });
            }
            // The payout checks below split into two branches. In the first, there are no payouts,
            // or any payout has no type.
            var auszahlungenMitarbeiter = _mitarbeiterAuszahlungDao.GetAuszahlungen(person.Key_mitarbeiter);
            // When this warning fires, the account and DTA checks in the else branch are skipped.
            // This also means that, inside the else branch, auszahlungstyp is never null.
            if (auszahlungenMitarbeiter.IsNullOrEmpty() || auszahlungenMitarbeiter.Any(x => x.auszahlungstyp == null))
            {
                retVal.Add(new ValidationError(ErrorType.WARNING)
                {
                    Source = Resources.PersonValidator_Validate_Auszahlungen,
                    Error = Resources.PersonValidator_Validate_Keine_Auszahlungen_definiert,
                    Path = ErrorPath.Person.Auszahlungen
                });
            }
            else
            {
                // Every payout whose auszahlungstyp is not 1 must carry a company account. Payouts
                // of type 1 are exempt, both here and in the dta_art check below.
                if (auszahlungenMitarbeiter.Any(x => x.fk_firmakontonr == null && x.auszahlungstyp != 1))
                {
                    retVal.Add(new ValidationError(ErrorType.ERROR)
                    {
                        Source = Resources.PersonValidator_Validate_Auszahlungen,
                        Error = Resources.PersonStelleValidator_ValidatePerson_Firmakonto_nicht_angegeben,
                        Path = ErrorPath.Person.Auszahlungen
                    });
                }
                if (auszahlungenMitarbeiter.Any(x => x.dta_art == null && x.auszahlungstyp != 1))
                {
                    retVal.Add(new ValidationError(ErrorType.ERROR)
                    {
                        Source = Resources.PersonValidator_Validate_Auszahlungen,
                        Error = Resources.PersonStelleValidator_ValidatePerson_Salärzahlungtyp_nicht_angegeben,
                        Path = ErrorPath.Person.Auszahlungen
                    });
                }
            }
            // A missing birth date is only a warning. Otherwise the age on the Abrechnungsdatum is
            // computed by Age, and an age under 14 gives a warning.
            if (!person.GebDatum.HasValue)
            {
                retVal.Add(new ValidationError(ErrorType.WARNING)
                {
                    Source = Resources.PersonStelleValidator_ValidatePerson_Geburtsdatum,
                    Error = Resources.PersonStelleValidator_ValidatePerson_Geburtsdatum_mussangegeben_werden
                });
            }
            else if (Age((DateTime)person.GebDatum, Lohnlauf.Abrechnungsdatum) < 14)
            {
                retVal.Add(new ValidationError(ErrorType.WARNING)
                {
                    Source = Resources.PersonStelleValidator_ValidatePerson_Geburtsdatum,
                    Error = Resources.PersonStelleValidator_ValidatePerson_Kinderarbeit_ist_in_der_Schweiz_nicht_erlaubt
                });
            }
            // The children are loaded for every person, but they only matter when FK_FAK is null.
            // A zero FK_FAK does not trigger this warning.
            var children = _mitarbeiterKinderDao.DataModel(person.Key_mitarbeiter);
            if (person.FK_FAK == null && children.Any())
            {
                retVal.Add(new ValidationError(ErrorType.WARNING)
                {
                    Error = Resources.PersonStelleValidator_ValidatePerson_Mitarbeiter_hat_Kinder__ist_aber_kein_FAK_gesetzt,
                    Source = Resources.PersonStelleValidator_ValidatePerson_FAK
                
                });
            }
            // The QST checks run only when IsQstRelevant finds a positive Fk_qst. The address and
            // partner checks below always run.
            if (IsQstRelevant(person))
            {
                retVal.AddRange(ValidateQSTData(person));
            }
            retVal.AddRange(ValidateAdressen(person));
            retVal.AddRange(ValidatePartner(person));

            return retVal;
        }

        /// <summary>
        /// Checks partner employment and pension data only when a partner name is present. An empty
        /// PartnerName returns no messages, even if the flags are set.
        /// </summary>
        private IEnumerable<IValidationError> ValidatePartner(PersStruct person)
        {
            var retVal = new List<IValidationError>();
            if (person.PartnerName.IsNullOrEmpty())
            {
                return retVal;
            }
            // Convert.ToBoolean turns a null object into false, so an unset Partner_arbeitet skips
            // the employment checks.
            if (Convert.ToBoolean(person.Partner_arbeitet))
            {
                if (!person.Partner_BeschVon.HasValue)
                {
                    retVal.Add(new ValidationError(ErrorType.ERROR)
                    {
                        Error = Resources.PersonStelleValidator_ValidatePartner_Partner,
                        Source = Resources.PersonStelleValidator_ValidatePartner_Beschäftigung__Von__fehlt,
                        Path = ErrorPath.Person.Partner
                    });
                }
                if (!person.FK_PartnerHeimatort.HasValue)
                {
                    retVal.Add(new ValidationError(ErrorType.ERROR)
                    {
                        Error = Resources.PersonStelleValidator_ValidatePartner_Partner,
                        Source = Resources.PersonStelleValidator_ValidatePartner_Arbeitsort_fehlt,
                        Path = ErrorPath.Person.Partner
                    });
                }
            }
            // A pension recipient needs a start date. Partner_RentenBezueger is read directly as a
            // bool.
            if (person.Partner_RentenBezueger)
            {
                if (!person.Partner_RenteVon.HasValue)
                {
                    retVal.Add(new ValidationError(ErrorType.ERROR)
                    {
                        Error = Resources.PersonStelleValidator_ValidatePartner_Partner,
                        Source = Resources.PersonStelleValidator_ValidatePartner_Rente__Von__fehlt,
                        Path = ErrorPath.Person.Partner
                    });
                }
            }

            return retVal;
        }

        /// <summary>
        /// Loads the person's addresses in its own XPO Session, which is disposed when the method
        /// ends, so entities loaded here should not be used after the method returns.
        /// </summary>
        private IEnumerable<IValidationError> ValidateAdressen(PersStruct person)
        {
            var retVal = new List<IValidationError>();
            using (var unitOfWork = new Session())
                {
                        var adressen = _adressenDao.Data(person.Key_mitarbeiter, unitOfWork);
                        // With no addresses, the method returns after a warning, so the missing
                        // Lohnblatt address error is not added on top.
                        if (adressen.IsNullOrEmpty())
                        {
                        retVal.Add(new ValidationError(ErrorType.WARNING, 
                            Resources.PersonStelleValidator_ValidateAdressen_Adresse, 
                            Resources.PersonStelleValidator_ValidateAdressen_Keine_Adresse_eingegeben, 
                            ErrorPath.Person.Personalien));
                        return retVal;
                        }
                        // At least one address must have lohnblattadresse converting to true. If
                        // none does, this is an ERROR, while having no address at all was only a
                        // warning.
                        if (adressen.FirstOrDefault(x => Convert.ToBoolean(x.lohnblattadresse)) == null) 
                        {
                        retVal.Add(new ValidationError(ErrorType.ERROR,
                                Resources.PersonStelleValidator_ValidateAdressen_Adresse, 
                                Resources.PersonStelleValidator_ValidateAdressen_Keine_Lohnblattadresse_definiert,
                                ErrorPath.Person.Personalien));
                    }
                }
            return retVal;
        }

        /// <summary>
        /// Computes age in full years on referenceDate. Example: born 15 June, reference date 1
        /// March fourteen years later. The year difference is 14, the birthday moved forward lands
        /// after the reference date, and so the result is 13.
        /// </summary>
        private int Age(DateTime dateOfBirth, DateTime referenceDate)
        {
            var age = referenceDate.Year - dateOfBirth.Year;
            // AddYears maps a 29 February birthday to 28 February in non-leap years, so such a
            // person counts as one year older from 28 February.
            dateOfBirth = dateOfBirth.AddYears(age);
            if (dateOfBirth.Date > referenceDate.Date)
            {
                age--;
            }

            return age;
        }


        /// <summary>
        /// Reads the child count from the second character of the QST code. Example: a code "B2"
        /// gives 2. A code that is null, shorter than two characters or has a non-digit second
        /// character returns false with -1.
        /// </summary>
        private bool TryGetNrChildrenFromQstCode (string qstCode, out int nrChildren)
        {
            try
            {
                if (qstCode.IsNotNullOrEmpty() && qstCode.Length >= 2)
                {
                    // Only one character is parsed, so a successful result is always between 0 and
                    // 9.
                    if (int.TryParse(qstCode.Substring(1, 1), out int result))
                    {
                        nrChildren = result;
                        return true;
                    }
                }
            }
            catch (Exception)
            {
                // Any exception in the block is turned into a false result with -1, so callers
                // never see an exception from this method.
                nrChildren = -1;
                return false;
            }
            nrChildren = -1;
            return false;
        }


        /// <summary>
        /// 1. Anzahl Kinder < 25 (Anzahl FAK Kinder), die vom Konkubinat profitieren 
        /// 2. Anzahl Kinder < 25 (Anzahl FAK Kinder), die vom Alleinerziehenden profitieren 
        /// 3. Anzahl Kind < 25 (Anzahl FAK Kinder), keine Kinder
        /// 4. Wohngemeinde Quellensteuerpflichtiger
        /// 5. Konfession
        /// 6. Partnerdaten
        /// </summary>
        /// <param name="person">Person struct</param>
        /// <returns></returns>
        private List<IValidationError> ValidateQSTData(PersStruct person)
        {
            // Runs only for QST-relevant persons. Every message except the child-count mismatch is
            // an ERROR.
            var retVal = new List<IValidationError>();
            var key_mitarbeiter = person.Key_mitarbeiter;
            int nrChildren;
            // Convert.ToInt32 turns the returned count into an int. nrQstChildren is reused below
            // in the concubinage checks, where only a value above zero matters.
            var nrQstChildren = Convert.ToInt32(Qst.GetAnzahlQSTPflichtigeKinder(key_mitarbeiter));
            // Qstcode is upper-cased before the call. A null Qstcode is passed on as null and
            // treated as missing.
            if (TryGetNrChildrenFromQstCode(person.Qstcode?.ToUpperInvariant(), out nrChildren))
            {
                // A mismatch between the counted QST children and the digit in the code is only a
                // warning. When the code cannot be parsed, the comparison is skipped.
                if (nrChildren >= 0 && nrQstChildren != nrChildren)
                {
                    retVal.Add(new ValidationError(ErrorType.WARNING)
                    {
                        Source = Resources.PersonValidator_Validate_QST_Code,
                        Error = string.Format(Resources.PersonValidator_Validate_Anzahl_QST_Kinder___0___stimmt_nicht_mit_dem_QST_Code_überein___1__, nrQstChildren, nrChildren)
                    });
                }
            }
            // The QST locality is loaded by FK_qstort. A missing locality is reported under the
            // QST canton source.
            var ortschaften = PLZOrt.Data(person.FK_qstort);
            if (ortschaften == null)
            {
                retVal.Add(new ValidationError(ErrorType.ERROR)
                {
                    Source = Resources.PersonValidator_Validate_QST_Kanton,
                    Error = Resources.PersonValidator_Validate_Muss_angegeben_werden,
                    Path = ErrorPath.Person.QST
                });
            }
            // Runs only when a locality was found. A community number of zero or less is an error
            // of its own, so at most one of these two locality errors appears.
            if (ortschaften != null && ortschaften.GDENr <= 0)
            {
                retVal.Add(new ValidationError(ErrorType.ERROR)
                {
                    Source = Resources.PersonValidator_Validate_QST_Gemeindenummer,
                    Error = Resources.PersonValidator_Validate_Muss_angegeben_werden,
                    Path = ErrorPath.Person.QST
                });
            }
            // For a person who is single, separated, divorced or widowed and has QST children,
            // KonkubinatsArt must be set. Both null and -1 count as not set, and a null
            // FK_Zivilstand skips the check.
            if ((person.KonkubinatsArt == null || Convert.ToInt32(person.KonkubinatsArt) == -1) 
                && person.FK_Zivilstand != null 
                && new List<Zivilstand> { Zivilstand.Single, Zivilstand.Seperated, Zivilstand.Divorced, Zivilstand.Widowed }
                .Contains((Zivilstand)person.FK_Zivilstand) 
                && nrQstChildren > 0)
            {
                retVal.Add(new ValidationError(ErrorType.ERROR)
                {
                    Source = Resources.PersonValidator_Validate_Konkubinat,
                    Error = Resources.PersonValidator_Validate_Muss_angegeben_werden,
                    Path = ErrorPath.Person.Personalien
                });
            }
            // An Alleinerziehend person with KonkubinatsArt Yes and QST children must also have
            // KonkubinatsCustody set.
            if (person.Alleinerziehend && person.KonkubinatsArt == (int)KonkubinatsArt.Yes && nrQstChildren > 0)
            {
                if (person.KonkubinatsCustody == null)
                {
                    retVal.Add(new ValidationError(ErrorType.ERROR)
                    {
                        Source = Resources.PersonValidator_Validate_Konkubinatsart,
                        Error =Resources.PersonValidator_Validate_Muss_angegeben_werden,
                        Path = ErrorPath.Person.Personalien
                    });
                }
            }
            // A null or non-positive FK_Konfession is an error. Convert.ToInt32 turns a null
            // object into 0.
            if (Convert.ToInt32(person.FK_Konfession) <= 0)
            {
                retVal.Add(new ValidationError(ErrorType.ERROR)
                {
                    Source = Resources.PersonValidator_Validate_Konfession,
                    Error = Resources.PersonValidator_Validate_Muss_angegeben_werden,
                    Path = ErrorPath.Person.Personalien
                });
            }
            // With KonkubinatsArt Yes, the partner's Anrede, name, first name and birth date
            // become required, whether or not there are children.
            if (person.KonkubinatsArt == (int)KonkubinatsArt.Yes)
            {
                if (person.fk_partneranrede == null)
                {
                    retVal.Add(new ValidationError(ErrorType.ERROR)
                    {
                        Source = Resources.PersonValidator_Validate_Partner_Anrede,
                        Error = Resources.PersonValidator_Validate_Muss_angegeben_werden,
                        Path = ErrorPath.Person.Personalien
                    });
                }
                if (string.IsNullOrEmpty(person.PartnerName))
                {
                    retVal.Add(new ValidationError(ErrorType.ERROR)
                    {
                        Source = Resources.PersonValidator_Validate_Partner_Name,
                        Error = Resources.PersonValidator_Validate_Muss_angegeben_werden,
                        Path = ErrorPath.Person.Partner
                    });
                }
                if (string.IsNullOrEmpty(person.PartnerVorname))
                {
                    retVal.Add(new ValidationError(ErrorType.ERROR)
                    {
                        Source = Resources.PersonValidator_Validate_Partner_Vorname,
                        Error = Resources.PersonValidator_Validate_Muss_angegeben_werden,
                        Path = ErrorPath.Person.Partner
                    });
                }
                // DateTime.MinValue is treated the same as a missing partner birth date.
                if (person.PartnerGebDatum == null || person.PartnerGebDatum.Value == DateTime.MinValue)
                {
                    retVal.Add(new ValidationError(ErrorType.ERROR)
                    {
                        Source = Resources.PersonValidator_Validate_Partner_Geburtsdatum,
                        Error = Resources.PersonValidator_Validate_Muss_angegeben_werden,
                        Path = ErrorPath.Person.Partner
                    });
                }
            }
            return retVal;
        }

        /// <summary>
        /// A null Fk_qst converts to 0 through Convert.ToInt32(object), so it counts as not
        /// QST-relevant, the same as zero or a negative value.
        /// </summary>
        private bool IsQstRelevant(PersStruct pers)
        {
            return Convert.ToInt32(pers.Fk_qst) > 0;
        }
        /// <summary>
        /// Checks that the employee's wage code history, valid on the run's Abrechnungsdatum, has
        /// an AHV wage code mapped. Otherwise it reports an error on the AHV insurance path.
        /// </summary>
        private IEnumerable<IValidationError> ValidateLohncodes(PersonStelleModel model)
        {
            var retVal = new List<IValidationError>();
            // The history and the mapping lookup share one Session, which is disposed at the end
            // of the block.
            using (var unitOfWork = new Session())
            {
                // Uses Lohnlauf.GetAbrechnungsDatum() to pick the history version valid for the
                // current run, and lhData.Id is then used as the key for the mapping lookup.
                var lhData = LohncodeHistory.GetActualData(model.Person.Key_mitarbeiter, Lohnlauf.GetAbrechnungsDatum(), unitOfWork);
                var ahvLohncodePerson = _lohncodeMaHistMappingDao.Get(lhData.Id, LohncodePerson.AHV);
                // A null result means no AHV entry is mapped for this history version. This is
                // reported as an ERROR, so Validate returns false.
                if (ahvLohncodePerson == null)
                {
                    retVal.Add(new ValidationError(ErrorType.ERROR)
                    {
                        Source = Resources.PersonStelleValidator_ValidateLohncodes_Mitarbeiter_Lohncodes,
                        Error = Resources.PersonStelleValidator_ValidateLohncodes_AHV_nicht_zugewiesen,
                        Path = ErrorPath.Person.Versicherung_AHV
                    });
                }
            }
            return retVal;
        }
    }
}
