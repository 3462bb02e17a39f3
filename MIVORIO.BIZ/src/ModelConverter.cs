/*
 * Turns stored payroll rows, view structs and models into the domain objects behind the API
 * interfaces, such as employees, employments, companies, insurances, tax-at-source records and
 * publishing records. The overloads call one another: an employment converts its employee, whose
 * addresses convert their localities, and those look up the country in the ISO-code dictionary
 * filled by Init. Init must therefore run on this instance before any locality with a country is
 * converted. Employee conversions open their own Session for DAO lookups, while some other
 * overloads load rows through DAO calls without one. Most overloads return null for a null source.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Commons;
using Commons.Service;
using DevExpress.Xpo;
using NLog;
using Payroll.Model;
using Payroll.Model.API;
using MIVORIO.BIZ.SwissDecXml.Models;
using Payroll.Model.Impl;
using MIVORIO.BIZ.Model;
using StructureMap;
using Payroll.Enums;
using WorkingType = Payroll.Enums.WorkingType;
// the stored QSTAufenthaltsTyp number, which IEmployee reads as QstWohnsitzAusland
using Aufenthaltstyp = Commons.QstWohnsitzAusland;

namespace MIVORIO.BIZ
{
    /// <summary>
    /// The ISO-code dictionary is instance state, so localities with a country must be converted on
    /// the same instance on which Init was called; the DAOs and the canton service all come in
    /// through the constructor.
    /// </summary>
    [Singleton]
    public class ModelConverter
    {
        /// <summary>
        /// Shared by all instances. It records a debug line for each employment conversion, a
        /// warning for an undefined address type, and an error for an employment history row
        /// without a salary status.
        /// </summary>
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Used only by the PersBrowserStruct overload, which loads the full employee row by key.
        /// </summary>
        private readonly Mitarbeiter _mitarbeiterDao;
        /// <summary>
        /// Used only by the StelleStruct overload, which reloads the employment row from
        /// Key_MaStelle.
        /// </summary>
        private readonly MitarbeiterStelle _mitarbeiterStelleDao;
        /// <summary>
        /// Loads an employee's address rows in the PersStruct, sal_mitarbeiter and
        /// sal_mitarbeiter_h overloads; each row is then converted through the
        /// sal_mitarbeiteradressen overload.
        /// </summary>
        private readonly MitarbeiterAdressen _mitarbeiterAdressenDao;
        /// <summary>
        /// Loads locality rows by key for the PersStruct partner addresses, both Bur overloads,
        /// tax-at-source mutations and the MitQstCodeHistoryModel overload.
        /// </summary>
        private readonly PLZOrt _plzOrtDao;
        /// <summary>
        /// Feeds Init, and resolves nationality and QST country keys by primary key in the employee
        /// converters.
        /// </summary>
        private readonly Nationalitaet _nationalitaetDao;
        private readonly Anrede _anredeDao;
        /// <summary>
        /// Used only by the BurStelleModel overload, which reloads the row by Id.
        /// </summary>
        private readonly BURStelle _burStelleDao;
        /// <summary>
        /// Maps a trimmed ISO code to its converted nationality. It stays null until Init runs, and
        /// a second Init call replaces the whole dictionary. The default string comparer makes
        /// lookups case-sensitive, so a stored land of ch does not match a key CH.
        /// </summary>
        private Dictionary<string, INationality> _nationalityIsoCodeMappings;
        /// <summary>
        /// Resolves stored canton codes through GetCanton for localities, insurances, canton
        /// approvals and tax-at-source records.
        /// </summary>
        private readonly CantonService _cantonService;

        /// <summary>
        /// Initializes a new instance of the <see cref="ModelConverter"/> class.
        /// </summary>
        public ModelConverter(Mitarbeiter mitarbeiterDao,
                              MitarbeiterAdressen mitarbeiterAdressenDao,
                              PLZOrt plzOrtDao,
                              Nationalitaet nationalitaetDao,
                              Anrede anredeDao, 
                              BURStelle burStelleDao,
                              MitarbeiterStelle mitarbeiterStelleDao,
                              CantonService cantonService)
        {
            // The constructor only stores its dependencies and reads no data; the nationality
            // dictionary is built later by Init.
            _mitarbeiterDao = mitarbeiterDao;
            _mitarbeiterAdressenDao = mitarbeiterAdressenDao;
            _plzOrtDao = plzOrtDao;
            _nationalitaetDao = nationalitaetDao;
            _anredeDao = anredeDao;
            _burStelleDao = burStelleDao;
            _mitarbeiterStelleDao = mitarbeiterStelleDao;
            _cantonService = cantonService;
        }

        /// <summary>
        /// Must run before any locality is converted, because Convert(sal_ortschaften) reads
        /// _nationalityIsoCodeMappings and fails on a null dictionary when a locality has a country
        /// set.
        /// </summary>
        public void Init()
        {
            // The filter, the conversion to Nationality and the dictionary build all run before
            // the session is disposed. The dictionary values are converted Nationality objects
            // with trimmed texts. For example, a row with isocode " CH " passes the filter and is
            // stored under the key CH.
            using (var uow = new Session())
            {
                // Only nationalities with a non-blank ISO code and not marked deleted are indexed.
                // ToDictionary throws if two such rows share the same ISO code, so the lookup
                // table requires unique codes among active rows.
                _nationalityIsoCodeMappings = _nationalitaetDao
                    .GetList(uow)
                    .Where(x=>x.isocode.SecureTrim().IsNotNullOrEmpty() && !x.deleted)
                    .ToList()
                    .ConvertAll(Convert)
                    .ToDictionary(x=>x.IsoCode);
            }
        }

        #region Versicherungslohncode-Mutation History Model Converter

        /// <summary>
        /// Copies the mapping entry field by field, with no trimming, lookup or session, so
        /// Description keeps Bezeichnung exactly as stored.
        /// </summary>
        public ISalaryCodeInsuranceMapping Convert(LohncodeHistMappingModelEntry source)
        {
            if (source == null) return null;

            return new SalaryCodeInsuranceMapping
            {
                Description = source.Bezeichnung,
                Code = source.VersCode,
                Ctrl = source.VersCtrl,
                IsBaseSalary = source.IsGrundLohn,
                IsSurplus = source.IsUeberschuss,
                Row = source.Zeile,
                Typ = source.VersTyp
            };
        }

        #endregion

        #region Publishing

        /// <summary>
        /// Builds the nested publishing data and publishing inline instead of calling the overloads
        /// below, so FkPublishingData and its FkPublishing must both be set or the initializer
        /// throws a NullReferenceException. This method holds its own copy of those mappings, so a
        /// change made in the overloads below does not reach it.
        /// </summary>
        public IPublishingStatus Convert(MIVORIO.BIZ.Mdo.sal_publishing_status source)
        {
            if (source == null) return null;

            return new PublishingStatus
            {
                Id = source.Id,
                CreatedBy = source.Insertuser,
                CreatedOn = source.Insertdate,
                UpdatedBy = source.Updateuser,
                UpdatedOn = source.Updatedate,
                Errors = source.Errors,
                PublishingType = source.PublishingType,
                Published = source.Published,
                EPostId = source.IncaMailId,
                PublishingData = new PublishingData
                {
                    Id = source.FkPublishingData.Id,
                    FkMitarbeiter = source.FkPublishingData.FkMitarbeiter,
                    CreatedBy = source.FkPublishingData.Insertuser,
                    CreatedOn = source.FkPublishingData.Insertdate,
                    HasReportData = System.Convert.ToBoolean(source.FkPublishingData.HasReportData),
                    UpdatedBy = source.FkPublishingData.Updateuser,
                    UpdatedOn = source.FkPublishingData.Updatedate,
                    FkPublishedReportId = source.FkPublishingData.KeyPublishingDataId,
                    Errors = source.FkPublishingData.Errors,
                    Publishing = new Publishing
                    {
                        Id = source.FkPublishingData.FkPublishing.Id,
                        ReportType = source.FkPublishingData.FkPublishing.ReportType,
                        FkLohnlauf = source.FkPublishingData.FkPublishing.FkLohnlauf,
                        Year = source.FkPublishingData.FkPublishing.Year
                    }
                },
            };
        }

        /// <summary>
        /// FkPublishing is read without a null check, so a data row without its publishing throws
        /// here. HasReportData goes through System.Convert.ToBoolean; for a numeric value, any
        /// nonzero number gives true, so 1 or 2 give true and 0 gives false.
        /// </summary>
        public IPublishingData Convert(MIVORIO.BIZ.Mdo.sal_publishing_data source)
        {
            if (source == null) return null;

            return new PublishingData
            {
                Id = source.Id,
                FkMitarbeiter = source.FkMitarbeiter,
                CreatedBy = source.Insertuser,
                CreatedOn = source.Insertdate,
                HasReportData = System.Convert.ToBoolean(source.HasReportData),
                UpdatedBy = source.Updateuser,
                UpdatedOn = source.Updatedate,
                FkPublishedReportId = source.KeyPublishingDataId,
                Errors = source.Errors,
                Publishing = new Publishing
                {
                    Id = source.FkPublishing.Id,
                    ReportType = source.FkPublishing.ReportType,
                    FkLohnlauf = source.FkPublishing.FkLohnlauf,
                    Year = source.FkPublishing.Year
                }
            };
        }

        /// <summary>
        /// Only copies values: the stored PublishType becomes PublishingType, and Printer,
        /// FileName, Dir and RootDir keep their stored text without trimming.
        /// </summary>
        public IPublishingProfile Convert(MIVORIO.BIZ.Mdo.sal_publishing_profile source)
        {
            if (source == null) return null;

            return new PublishingProfile
            {
                Id = source.Id,
                ReportType = source.ReportType,
                PublishingType = source.PublishType,
                Printer = source.Printer,
                FileName = source.Filename,
                Dir = source.Dir,
                RootDir = source.Rootdir,
                UpdatedBy = source.Updateuser,
                UpdatedOn = source.Updatedate,
                CreatedBy = source.Insertuser,
                CreatedOn = source.Insertdate
            };
        }

        /// <summary>
        /// Returns the concrete Publishing with the same four fields that the two overloads above
        /// fill inline for their nested publishing.
        /// </summary>
        public Publishing Convert(MIVORIO.BIZ.Mdo.sal_publishing source)
        {
            if (source == null) return null;

            return new Publishing
            {
                Id = source.Id,
                ReportType = source.ReportType,
                FkLohnlauf = source.FkLohnlauf,
                Year = source.Year
            };
        }

        #endregion

        /// <summary>
        /// Canton is resolved through the canton service from kt. Country is set only when land is
        /// non-empty and found in the dictionary, so a code missing from it gives a null country
        /// rather than an error. For example, land CH with a dictionary key CH yields that
        /// nationality, while the code of a nationality marked deleted yields null because Init
        /// left it out.
        /// </summary>
        public ILocality Convert(sal_ortschaften source)
        {
            if (source == null) return null;

            return new Locality
            {
                Canton = _cantonService.GetCanton(source.kt),
                Country = source.land.IsNotNullOrEmpty() && _nationalityIsoCodeMappings.TryGetValue(source.land, out var nationality) 
                             ? nationality
                             : null,
                MunicipalityNr = source.GDENr,
                Id = source.key_plzortnr,
                Location = source.ort.SecureTrim(),
                Zip = source.plz.SecureTrim()
            };
        }

        /// <summary>
        /// Uses only key_mitarbeiter from the browser row and converts the freshly loaded employee
        /// through the sal_mitarbeiter overload, so the result matches a direct conversion of that
        /// row. If ByPK returns null, that overload returns a null employee.
        /// </summary>
        public IEmployee Convert(PersBrowserStruct source)
        {
            if (source == null)
                return null;
            // The second argument is passed as null here, while the other employee overloads pass
            // their own session to the DAO calls.
            var maResult = _mitarbeiterDao.ByPK(source.key_mitarbeiter, null);
            return Convert(maResult);
        }

        public IEmployee Convert(PersStruct source)
        {
            if (source == null)
                return null;

            // All lookups for this employee share one session, so the returned Employee only holds
            // converted values and no reference to the session after it is disposed.
            using (var Uow = new Session())
            {
                // Each address row passes through the sal_mitarbeiteradressen overload, which also
                // converts its locality and logs a warning for an undefined type, before the first
                // primary and first secondary addresses are picked.
                var mergedAdresses  = _mitarbeiterAdressenDao.GetAdressen(Uow, source.Key_mitarbeiter)
                                                             .ConvertAll(Convert);
                // Only the first address of each type is used; further primary or secondary
                // addresses of the employee are ignored. An address with an unknown type was
                // already mapped to Secondary and can be picked here.
                var primaryAddress  = mergedAdresses.FirstOrDefault(x => x.Address.AdressType == Commons.AdressTyp.Primary);
                // The primary address becomes EmploymentDomicileAddress and the secondary one
                // HometownAddress; when no address of a type exists, that property is null.
                var secondaryAddress= mergedAdresses.FirstOrDefault(x => x.Address.AdressType == Commons.AdressTyp.Secondary);
                Commons.Konfession? konfessionType = null;
                // Konfession, language and civil state are taken only when the stored number is a
                // defined enum value; any other number leaves the field null instead of casting to
                // an undefined enum member.
                if (source.FK_Konfession != null && Enum.IsDefined(typeof(Commons.Konfession), source.FK_Konfession))
                {
                    konfessionType = (Commons.Konfession)source.FK_Konfession;
                }

                // The QST country is kept as a trimmed ISO code string, not as a nationality
                // object; a missing nationality row yields null rather than an error.
                var qstCountry = source.QSTLand == null 
                    ? null 
                    : _nationalitaetDao.ByPK(Uow, source.QSTLand)?.isocode.SecureTrim();

                Language? language = null;
                if (source.FK_Sprache != null && Enum.IsDefined(typeof(Language), source.FK_Sprache))
                {
                    language = (Language)source.FK_Sprache;
                }
                Zivilstand? civ = null;
                if (source.FK_Zivilstand != null && Enum.IsDefined(typeof(Zivilstand), source.FK_Zivilstand))
                {
                    civ = (Zivilstand)source.FK_Zivilstand;
                }

                // Certificate, ConcubinageCustody and KindOfResidence are cast without
                // Enum.IsDefined, so any stored number passes through; their ?? fallbacks never
                // apply because null was excluded first. Both partner addresses are created even
                // without a partner, and their locality is null when ByPk returns null.
                // InConcubinage is true only for KonkubinatsArt 0, so null reads false.
                // PhoneNumber takes Persinfo1 and falls back to Persinfo4 when Persinfo1 trims to
                // empty.
                return new Employee
                       {
                           LastName = source.Name.SecureTrim(),
                           EmploymentDomicileAddress = primaryAddress?.Address,
                           Certificate = source.FK_Ausweis == null ? (Certificate?)null : (Certificate)source.FK_Ausweis,
                           Email = source.Persinfo5.SecureTrim(),
                           BirthDate = source.GebDatum,
                           HometownAddress = secondaryAddress?.Address,
                           Confession = konfessionType,
                           Language = language,
                           Nationality = Convert(_nationalitaetDao.ByPK(Uow, source.Fk_nationalitaet)),
                           PartnerBirthDate = source.PartnerGebDatum,
                           PartnerHomeTown = new Address
                           {
                               Locality = Convert(_plzOrtDao.ByPk(Uow, source.FK_PartnerOrt)),
                               AdressType = Commons.AdressTyp.Secondary,
                               Street = source.Partner_Strasse.SecureTrim()
                           },
                           PartnerWorkingAddress = new Address
                                                   {
                                                       Locality = Convert(_plzOrtDao.ByPk(Uow, source.FK_PartnerHeimatort)),
                                                   },
                           PartnerLastName = source.PartnerName.SecureTrim(),
                           PartnerFirstName = source.PartnerVorname.SecureTrim(),
                           PartnerSocialInsuranceNr = source.PartnerSozVersNr.SecureTrim(),
                           PartnerActivityTill = source.Partner_BeschBis,
                           PartnerActivityFrom = source.Partner_BeschVon,
                           PartnerPensionFrom = source.Partner_RenteVon,
                           PartnerPensionTill = source.Partner_RenteBis,
                           PartnerPensioned = source.Partner_RentenBezueger,
                           PartnerWorking = source.Partner_Hauptbesch,
                           PersNr = source.PersNr.SecureTrim(),
                           SocialInsuranceNr = source.SozVersNr.SecureTrim(),
                           ShortName = source.Kuerzel.SecureTrim(),
                           FirstName = source.Vorname.SecureTrim(),
                           CivilStateValidFrom = source.ZivilStandGueltigAb,
                           CivilState = civ,
                           InConcubinage = source.KonkubinatsArt == 0,
                           ConcubinageCustody = source.KonkubinatsArt == null
                                                         ? (ConcubinageCustody?)null
                                                         : (ConcubinageCustody)(source.KonkubinatsArt ?? 0),
                           Gender = Convert(_anredeDao.ByPk(Uow, source.FK_Anrede)),
                           Id = source.Key_mitarbeiter,
                           MobilePhoneNumber = source.Natel.SecureTrim(),
                           PhoneNumber = source.Persinfo1.SecureTrim().IsNotNullOrEmpty() ? source.Persinfo1.SecureTrim() : source.Persinfo4.SecureTrim(),
                           Fk_Fak = source.FK_FAK,
                                    KindOfResidence = source.QSTAufenthaltsTyp == null
                                             ? (Aufenthaltstyp?)null
                                             : (Aufenthaltstyp)(source.QSTAufenthaltsTyp ?? -1),
                           SpecialGrantTaxAtSourceCode = source.QSTSpezBewillCode,
                           IsTemplate = source.IsTemplate,
                           IsDomicileInCH = source.QSTWohnsitzSchweiz,
                           IsXBorder = source.XBorder,
                           QstCountry = qstCountry,
                           ReportPwd = source.LohnblattPwd
                       };
            }
        }

        /// <summary>
        /// Any salutation with a gender code other than "M" after trimming counts as Female; a
        /// missing salutation or an empty code counts as Male.
        /// </summary>
        public Geschlecht Convert(sal_anreden anrede)
        {
            // Male is both the starting value and the result for a null salutation or a null or
            // empty code.
            var geschlecht = Geschlecht.Male;
            if (string.IsNullOrEmpty(anrede?.geschlecht)) return geschlecht;
            // The comparison is ordinal and case-sensitive after trimming: " M " gives Male, while
            // "m", "W" or a blank code such as " " gives Female.
            if (anrede.geschlecht.SecureTrim() != "M")
            {
                geschlecht = Geschlecht.Female;
            }
            return geschlecht;
        }

        /// <summary>
        /// Same mapping as the PersStruct overload, but reads the navigation properties of the
        /// persisted entity. SocialInsuranceNr is taken from Militaereinteilung here, not from a
        /// SozVersNr field.
        /// </summary>
        public IEmployee Convert(sal_mitarbeiter source)
        {
            if (source == null) return null;

            // Starts empty and is replaced inside the session; the QST country is captured the
            // same way, so both can be used after the session is disposed.
            List <IEmployeeAddress> mergedAdresses = new List<IEmployeeAddress>();
            string qstCountry = null;
            // The session is used only for the address and QST country lookups and is closed
            // before the Employee is built; the remaining fields come from the already loaded
            // entity.
            using (var Uow = new Session())
            {
                // Addresses are read by key_mitarbeiter and fully converted inside the session, as
                // in the PersStruct overload.
                mergedAdresses = _mitarbeiterAdressenDao.GetAdressen(Uow, source.key_mitarbeiter)
                                                 .ConvertAll(Convert);
                qstCountry = source.QSTLand != null 
                    ? (_nationalitaetDao.ByPK(Uow, source.QSTLand)?.isocode.SecureTrim())
                    : null;

            }

            // The addresses were already converted inside the session, so choosing among them here
            // needs no session.
            var primaryAddress = mergedAdresses.FirstOrDefault(x => x.Address.AdressType == Commons.AdressTyp.Primary);
            var secondaryAddress= mergedAdresses.FirstOrDefault(x => x.Address.AdressType == Commons.AdressTyp.Secondary);
            Commons.Konfession? konfessionType = null;
            if (source.FK_Konfession != null && Enum.IsDefined(typeof(Commons.Konfession), source.FK_Konfession))
            {
                konfessionType = (Commons.Konfession)source.FK_Konfession;
            }

            Language? language = null;
            // The language check uses the key of the related language row, while the PersStruct
            // overload checks the foreign key value itself.
            if (source.FK_Sprache != null && Enum.IsDefined(typeof(Language), source.FK_Sprache.Key_Sprache))
            {
                language = (Language)source.FK_Sprache.Key_Sprache;
            }
            Zivilstand? civ = null;
            if (source.FK_Zivilstand != null && Enum.IsDefined(typeof(Zivilstand), source.FK_Zivilstand))
            {
                civ = (Zivilstand)source.FK_Zivilstand;
            }

            // Nationality, the partner localities and the FAK come from the entity's own
            // references instead of DAO lookups, and Fk_Fak is null when FK_FAK is not set. Gender
            // comes from Mitarbeiter.GetGeschlecht, not from the sal_anreden overload. IsTemplate
            // and IsDomicileInCH go through System.Convert.ToBoolean, while the PersStruct
            // overload copies them directly. KonkubinatsArt is read as there: 0 means in
            // concubinage, and null leaves custody null.
            return new Employee
            {
                LastName = source.Name.SecureTrim(),
                EmploymentDomicileAddress = primaryAddress?.Address,
                Certificate = source.FK_Ausweis == null ? (Certificate?)null : (Certificate)source.FK_Ausweis,
                Email = source.persinfo5.SecureTrim(),
                BirthDate = source.GebDatum,
                HometownAddress = secondaryAddress?.Address,
                Confession = konfessionType,
                Language = language,
                Nationality = Convert(source.FK_Nationalitaet),
                PartnerBirthDate = source.PartnerGebDatum,
                PartnerHomeTown = new Address
                {
                    Locality = Convert(source.FK_PartnerOrt), 
                    AdressType = Commons.AdressTyp.Secondary,
                    Street =source.Partner_Strasse.SecureTrim()
                },
                PartnerWorkingAddress = new Address
                {
                    Locality = Convert(source.FK_PartnerHeimatort), 
                },
                PartnerLastName = source.PartnerName.SecureTrim(),
                PartnerFirstName = source.PartnerVorname.SecureTrim(),
                PartnerSocialInsuranceNr = source.PartnerSozVersNr.SecureTrim(),
                PartnerActivityTill = source.Partner_BeschBis,
                PartnerActivityFrom = source.Partner_BeschVon,
                PartnerWorking = source.Partner_Hauptbesch,
                PartnerPensioned = source.Partner_RentenBezueger,
                ShortName = source.Kuerzel.SecureTrim(),
                PersNr = source.PersNr.SecureTrim(),
                SocialInsuranceNr = source.Militaereinteilung.SecureTrim(),
                FirstName = source.Vorname.SecureTrim(),
                CivilStateValidFrom = source.ZivilStandGueltigAb,
                CivilState = civ,
                InConcubinage = source.KonkubinatsArt == 0,
                ConcubinageCustody = source.KonkubinatsArt == null
                    ? (ConcubinageCustody?)null
                    : (ConcubinageCustody)(source.KonkubinatsArt??0),
                Gender = Mitarbeiter.GetGeschlecht(source),
                Id = source.key_mitarbeiter,
                MobilePhoneNumber = source.Natel.SecureTrim(),
                PhoneNumber = source.persinfo1.SecureTrim().IsNotNullOrEmpty() ? source.persinfo1.SecureTrim() : source.persinfo4.SecureTrim(),
                Fk_Fak = source.FK_FAK?.key_familienak,
                KindOfResidence = source.QSTAufenthaltsTyp == null
                     ? (Aufenthaltstyp?)null
                     : (Aufenthaltstyp)(source.QSTAufenthaltsTyp ?? -1),
                SpecialGrantTaxAtSourceCode = source.QSTSpezBewillCode,
                IsTemplate = System.Convert.ToBoolean(source.template),
                IsXBorder = source.XBorder,
                QstCountry = qstCountry,
                IsDomicileInCH = System.Convert.ToBoolean(source.QSTWohnsitzSchweiz),
                PartnerPensionFrom = source.Partner_RenteVon,
                PartnerPensionTill = source.Partner_RenteBis,
                ReportPwd = source.lohnblatt_pwd
            };
        }

        /// <summary>
        /// No null check on source; a null StelleStruct throws here. A missing job row gives a null
        /// result through the overload below.
        /// </summary>
        public IEmployment Convert(StelleStruct source)
        {
            // Only Key_MaStelle is read. Every other StelleStruct value is ignored and taken from
            // the reloaded row, including the employee, which is converted in turn.
            return Convert(_mitarbeiterStelleDao.ByPk(source.Key_MaStelle, null));
        }

        public IEmployment Convert(sal_xxmitarbeiterstelle source)
        {
            if (source == null) return null;
            // Logged before any field is read, so the debug log names the employment being
            // converted when a later step throws.
            Logger.Debug($"Converting sal_xxmitarbeiterstelle({source.Key_MaStelle})");
            // Every WorkingType other than 0 is treated as Flexible, including unknown values.
            var workPattern = source.WorkingType == 0 ? WorkingType.Fixed : WorkingType.Flexible;
            // EntryDate falls back to DateTime.MinValue when no entry date is stored, and Type
            // casts FK_Lohnstatus with 0 for null and no range check. For an employment with an
            // employee, the sal_mitarbeiter overload converts it, which opens a session and loads
            // the employee's addresses. The four descriptions come from the linked position and
            // are null when there is none.
            return new Employment
            {
                LeaveDate = source.Stelle_Austritt,
                EntryDate = source.Stelle_Eintritt == null ? DateTime.MinValue : source.Stelle_Eintritt.Value,
                NrOfLessons = source.AnzahlLektionen,
                Employee = Convert(source.fk_mitarbeiter),
                IsActive = System.Convert.ToBoolean(source.Stelle_Aktiv),
                IsLocked = System.Convert.ToBoolean(source.gesperrt),
                IsSupplementaryPayment = System.Convert.ToBoolean(source.austrittaufheben),
                Id = source.Key_MaStelle,
                HoursPerWeek = source.Wochenstunden,
                Type = (EmploymentType)(source.FK_Lohnstatus ?? 0),
                ActivityRate = source.Stelle_Pensum,
                Description0 = source.FK_Stelle?.Bezeichnung0.SecureTrim(),
                Description1 = source.FK_Stelle?.Bezeichnung1.SecureTrim(),
                Description2 = source.FK_Stelle?.Bezeichnung2.SecureTrim(),
                Description3 = source.FK_Stelle?.Bezeichnung3.SecureTrim(),
                WorkingType = workPattern,
                OASIFreeAmountRenounced = source.AhvFreeAmountRenounced,
                NoStatistics = source.VonStatistikAusschliessen
            };
        }

        /// <summary>
        /// Copies Id, the four labels, the short name and the trimmed ISO code; Init stores these
        /// objects under IsoCode, so the trimmed value is the dictionary key.
        /// </summary>
        public INationality Convert(sal_nationalitaeten source)
        {
            if (source == null)
                return null;
            else return new Nationality
            {
                Id = source.key_nationalitaet,
                Bezeichnung0 = source.bezeichnung0.SecureTrim(),
                Bezeichnung1 = source.bezeichnung1.SecureTrim(),
                Bezeichnung2 = source.bezeichnung2.SecureTrim(),
                Bezeichnung3 = source.bezeichnung3.SecureTrim(),
                ShortName = source.kuerzel.SecureTrim(),
                IsoCode = source.isocode.SecureTrim()
            };
        }

        /// <summary>
        /// Builds one employee address; the address type defaults to Secondary when the stored type
        /// is null or not a defined AdressTyp, and a warning is logged with employee and address
        /// number.
        /// </summary>
        public IEmployeeAddress Convert(sal_mitarbeiteradressen source)
        {
            if (source == null) return null;
            // The locality is converted first through the sal_ortschaften overload, so an address
            // whose locality has a country also needs Init to have run.
            ILocality zipLocality = Convert(source.fk_plzort);
            var addressTyp = Commons.AdressTyp.Secondary;
            // A defined value is cast as it is. The warning below expects 1 or 2, and a stored 5
            // or a null is logged and becomes Secondary. The warning reads the employee key
            // through source.key, so that key must be loaded.
            if (source.fk_adresstyp != null && Enum.IsDefined(typeof(Commons.AdressTyp), source.fk_adresstyp)) {
                addressTyp = (Commons.AdressTyp) source.fk_adresstyp.Value;
            }
            else Logger.Warn($"Adresse für Mitarbeiter {source.key.fk_mitarbeiter.key_mitarbeiter} und Id : {source.key.adressnr} ist nicht definiert oder ausser range:{source.fk_adresstyp}(erwartet 1,2)");

            // Street joins the trimmed street and house number with one space, so Hauptweg and 12
            // give "Hauptweg 12"; with no house number, the text ends in that space.
            var address = new Address()
            {
                Locality = zipLocality,
                Street = $"{source.strasse.SecureTrim()} {source.HouseNr.SecureTrim()}",
                AdditionalText = source.zusatzbezeichnung.SecureTrim(),
                AdressType = addressTyp,
            };
            // Id is only the adressnr part of the stored key, so together with EmployeeId it
            // identifies the row. IsPayrollSheetAddress converts lohnblattadresse through
            // System.Convert.ToBoolean.
            return new EmployeeAddress()
            {
                Id = source.key.adressnr,
                Address = address,
                EmployeeId = source.key.fk_mitarbeiter.key_mitarbeiter,
                IsPayrollSheetAddress = System.Convert.ToBoolean(source.lohnblattadresse),
            };
        }

        /// <summary>
        /// The locality is loaded by PLZOrt_ID without a session argument, so it runs outside the
        /// sessions opened by the employee converters.
        /// </summary>
        public IBur Convert(Burstruct source)
        {
            if (source == null) return null;
            // If ByPk returns null for PLZOrt_ID, the sal_ortschaften overload turns it into a
            // null Locality.
            sal_ortschaften localityModel = _plzOrtDao.ByPk(source.PLZOrt_ID);

            // The name, street, number and the salary-responsible person's fields are trimmed;
            // Lessons and Hours are copied as stored.
            return new Bur
            {
                Locality = Convert( localityModel),
                Name = source.Name.SecureTrim(),
                Street = source.Strasse.SecureTrim(),
                Nr = source.Nr.SecureTrim(),
                Id = source.BUR_ID,
                Lessons = source.Lektionen,
                Hours = source.Stunden,
                FK_SalaryResponsibleSalutation = source.fk_lohnverantanrede,
                SalaryResponsibleEmail = source.lohnverantemail.SecureTrim(),
                SalaryResponsiblePhoneNumber = source.lohnveranttelefon.SecureTrim(),
                SalaryResponsibleLastName = source.lohnverantname.SecureTrim(),
                SalaryResponsibleFirstName = source.lohnverantvorname.SecureTrim()
            };
        }

        /// <summary>
        /// Same field mapping as the Burstruct overload, kept in step so both sources produce
        /// identical Bur objects.
        /// </summary>
        public IBur Convert(sal_bur source)
        {
            if (source == null) return null;
            // Loads the locality the same way as the Burstruct overload, again without a session.
            sal_ortschaften localityModel = _plzOrtDao.ByPk(source.PLZOrt_ID);

            return new Bur
            {
                Locality = Convert( localityModel),
                Name = source.Name.SecureTrim(),
                Street = source.Strasse.SecureTrim(),
                Nr = source.Nr.SecureTrim(),
                Id = source.BUR_ID,
                Lessons = source.Lektionen,
                Hours = source.Stunden,
                FK_SalaryResponsibleSalutation = source.fk_lohnverantanrede,
                SalaryResponsibleEmail = source.lohnverantemail.SecureTrim(),
                SalaryResponsiblePhoneNumber = source.lohnveranttelefon.SecureTrim(),
                SalaryResponsibleLastName = source.lohnverantname.SecureTrim(),
                SalaryResponsibleFirstName = source.lohnverantvorname.SecureTrim()
            };
        }

        /// <summary>
        /// No null check on source; a null model throws when its Id is read.
        /// </summary>
        public IBurEmployment Convert(BurStelleModel source)
        {
            // Only Id is read. The full row is reloaded and converted by the sal_burstelle
            // overload, which returns null if ByPk returns null.
            return Convert(_burStelleDao.ByPk(source.Id));
        }

        public IBurEmployment Convert(sal_burstelle source)
        {
            if (source == null)
                return null;
            // Employment is converted through the sal_xxmitarbeiterstelle overload, which converts
            // the employee and opens its session. Bur goes through the sal_bur overload, which
            // loads its locality. From is copied from Von.
            return new BurEmployment
            {
                Employment = Convert(source.fk_Stelle_Key),
                Bur = Convert(source.fk_bur),
                From = source.Von
            };
        }

        public ICompany Convert(sal_firma source)
        {
            if (source == null) return null;
            ICompanyDelegate companyDelegate = null;
            // A trust company delegate is created only when a trust name is present; its other
            // fields are ignored when the name is empty.
            if (source.treuhandName.IsNotNullOrEmpty())
            {
                // The delegate's locality is built directly from its place and zip, with no canton
                // or country and without the dictionary.
                companyDelegate = new CompanyDelegate
                {
                    Address = new Address
                       {
                           Street = source.treuhandStrasse.SecureTrim(),
                           Locality = new Locality
                           {
                               Location = source.treuhandOrt.SecureTrim(),
                               Zip = source.treuhandPlz.SecureTrim()
                           }
                       },
                    AdditionaInfo = source.treuhandNameZusatz.SecureTrim(),
                    TrustOrFilial = source.treuhandAbteilung.SecureTrim(),
                    Name = source.treuhandName.SecureTrim(),
                    UID = source.treuhandUID.SecureTrim()
                };
            }

            // The company locality goes through the sal_ortschaften overload, so a company whose
            // locality has a country needs Init. PayAgreementType is cast without a range check,
            // and its ?? 0 is never reached because null is handled first.
            return new Company
            {
                UID = source.UID.SecureTrim(),
                Address = new Address
                {
                    Locality = Convert(source.fk_plzortnr),
                    Street = source.strasse.SecureTrim(),
                    AdditionalText = source.strassezusatz.SecureTrim()
                },
                Name = source.bezeichnung.SecureTrim(),
                Email = source.email.SecureTrim(),
                SalaryResponsibleLastName = source.lohnverantname.SecureTrim(),
                SalaryResponsibleFirstName = source.lohnverantvorname.SecureTrim(),
                Phone1 = source.telefon1.SecureTrim(),
                Phone2 = source.telefon2.SecureTrim(),
                CompanyDelegate = companyDelegate,
                PayAgreementType = source.Lohnvereinbarung == null
                                       ? (Lohnvereinbarung?)null
                                       : (Lohnvereinbarung)(source.Lohnvereinbarung ?? 0)
            };
        }

        public IEmployeeChild Convert(sal_mitarbeiterkinder source)
        {
            if (source == null) return null;

            // Id is kindnr, the child number inside the employee's key, so it is unique only
            // together with EmployeeId. Names are trimmed and the dates are copied.
            return new EmployeeChild
            {
                Id = source.key.kindnr,
                EmployeeId = source.key.fk_mitarbeiter.key_mitarbeiter,
                BirthDate = source.gebdatum,
                ChildAllowanceTill = source.kz_bis,
                LastName = source.name.SecureTrim(),
                FirstName = source.vorname.SecureTrim(),
                TasFrom = source.qst_von,
                TasTill = source.qst_bis
            };
        }

        /// <summary>
        /// History snapshot of an employee: the person fields come from the history row, while
        /// addresses are loaded from the current address table for FK_mitarbeiter, so they reflect
        /// today's addresses, not those at the time of the salary cycle.
        /// </summary>
        public IEmployeeHistory Convert(sal_mitarbeiter_h source)
        {
            if (source == null) return null;

            List <IEmployeeAddress> mergedAdresses = new List<IEmployeeAddress>();
            string qstCountry = null;
            // Addresses are read by FK_mitarbeiter, the employee the history row belongs to,
            // inside a session that is closed before the snapshot is built.
            using (var Uow = new Session())
            {
                mergedAdresses = _mitarbeiterAdressenDao.GetAdressen(Uow, source.FK_mitarbeiter)
                                                 .ConvertAll(Convert);
                qstCountry = source.QSTLand != null 
                    ? (_nationalitaetDao.ByPK(Uow, source.QSTLand)?.isocode.SecureTrim())
                    : null;

            }

            var primaryAddress = mergedAdresses.FirstOrDefault(x => x.Address.AdressType == Commons.AdressTyp.Primary);
            var secondaryAddress= mergedAdresses.FirstOrDefault(x => x.Address.AdressType == Commons.AdressTyp.Secondary);
            Commons.Konfession? konfessionType = null;
            if (source.FK_Konfession != null && Enum.IsDefined(typeof(Commons.Konfession), source.FK_Konfession))
            {
                konfessionType = (Commons.Konfession)source.FK_Konfession;
            }

            Language? language = null;
            if (source.FK_Sprache != null && Enum.IsDefined(typeof(Language), source.FK_Sprache.Key_Sprache))
            {
                language = (Language)source.FK_Sprache.Key_Sprache;
            }
            Zivilstand? civ = null;
            if (source.FK_Zivilstand != null && Enum.IsDefined(typeof(Zivilstand), source.FK_Zivilstand))
            {
                civ = (Zivilstand)source.FK_Zivilstand;
            }
            // SalaryCycle is the converted fk_lohnlauf and is null when none is set. The Employee
            // uses FK_mitarbeiter as Id, so it carries the same Id as the live employee. Its
            // fields follow the sal_mitarbeiter overload: SocialInsuranceNr from
            // Militaereinteilung, Gender from Mitarbeiter.GetGeschlecht, and the partner
            // localities from the row's own references.
            return new EmployeeHistory
            {
                SalaryCycle = Convert(source.fk_lohnlauf),
                Employee = new Employee
                {
                    LastName = source.Name.SecureTrim(),
                    EmploymentDomicileAddress = primaryAddress?.Address,
                    Certificate = source.FK_Ausweis == null ? (Certificate?)null : (Certificate)source.FK_Ausweis,
                    Email = source.persinfo5.SecureTrim(),
                    BirthDate = source.GebDatum,
                    HometownAddress = secondaryAddress?.Address,
                    Confession = konfessionType,
                    Language = language,
                    Nationality = Convert(source.FK_Nationalitaet),
                    PartnerBirthDate = source.PartnerGebDatum,
                    PartnerHomeTown = new Address
                    {
                        Locality = Convert(source.FK_PartnerOrt), 
                        AdressType = Commons.AdressTyp.Secondary,
                        Street =source.Partner_Strasse.SecureTrim()
                    },
                    PartnerWorkingAddress = new Address
                    {
                        Locality = Convert(source.FK_PartnerHeimatort), 
                    },
                    PartnerLastName = source.PartnerName.SecureTrim(),
                    PartnerFirstName = source.PartnerVorname.SecureTrim(),
                    PartnerSocialInsuranceNr = source.PartnerSozVersNr.SecureTrim(),
                    PartnerActivityTill = source.Partner_BeschBis,
                    PartnerActivityFrom = source.Partner_BeschVon,
                    PartnerWorking = source.Partner_Hauptbesch,
                    PartnerPensioned = source.Partner_RentenBezueger,
                    PersNr = source.PersNr.SecureTrim(),
                    SocialInsuranceNr = source.Militaereinteilung.SecureTrim(),
                    ShortName = source.Kuerzel.SecureTrim(),
                    FirstName = source.Vorname.SecureTrim(),
                    CivilStateValidFrom = source.ZivilStandGueltigAb,
                    CivilState = civ,
                    InConcubinage = source.KonkubinatsArt == 0,
                    ConcubinageCustody = source.KonkubinatsArt == null
                                                  ? (ConcubinageCustody?)null
                                                  : (ConcubinageCustody)(source.KonkubinatsArt ?? 0),
                    Gender = Mitarbeiter.GetGeschlecht(source),
                    Id = source.FK_mitarbeiter,
                    Fk_Fak = source.FK_FAK?.key_familienak,
                    KindOfResidence = source.QSTAufenthaltsTyp == null
                                              ? (Aufenthaltstyp?)null
                                              : (Aufenthaltstyp)(source.QSTAufenthaltsTyp ?? -1),
                    SpecialGrantTaxAtSourceCode = source.QSTSpezBewillCode,
                    IsTemplate = System.Convert.ToBoolean(source.template),
                    IsXBorder = source.XBorder,
                    QstCountry = qstCountry,
                    IsDomicileInCH = System.Convert.ToBoolean(source.QSTWohnsitzSchweiz),
                    ReportPwd = source.lohnblatt_pwd,
                    PartnerPensionTill = source.Partner_RenteBis,
                    PartnerPensionFrom = source.Partner_RenteVon,
                    MobilePhoneNumber = source.Natel.SecureTrim(),
                    PhoneNumber = source.persinfo1.SecureTrim().IsNotNullOrEmpty() ? source.persinfo1.SecureTrim() : source.persinfo4.SecureTrim(),
                }
            };
        }

        /// <summary>
        /// Converts a sal_firmaLohnlaeufe instance to an ISalaryCycle instance.
        /// </summary>
        /// <param name="source">The source sal_firmaLohnlaeufe instance.</param>
        /// <returns>The converted ISalaryCycle instance.</returns>
        public ISalaryCycle Convert(sal_firmaLohnlaeufe source)
        {
            if (source == null)
                return null;

            // Carries over only the accounting date, key and sort key; no other column of the
            // cycle row is part of the result.
            return new SalaryCycle
            {
                AccountingDate = source.abrechnungsdatum,
                Id = source.key_Lohnlauf,
                SortKey = source.sortkey
            };
        }

        /// <summary>
        /// The canton is cast directly from fk_kanton without Enum.IsDefined, so an unknown number
        /// yields an undefined Canton value; the -1 fallback is never reached.
        /// </summary>
        public IEmployeeTaxAtSourceHistory Convert(sal_mitarbQstCodeHist source)
        {
            if (source == null)
                return null;

            // EmployeeId requires FK_Mitarbeiter to be loaded, while the branch is optional and
            // gives a null TaxAtSourceBranch. The locality and the salary cycle go through their
            // overloads and are null when not set. The code is trimmed, but PlaceOfBirth and TaxID
            // are copied as stored.
            return new EmployeeTaxAtSourceHistory
            {
                EmployeeId = source.FK_Mitarbeiter.key_mitarbeiter,
                Id = source.Key_mitarbQst,
                Locality = Convert(source.fk_qstort),
                TaxAtSourceCode = source.QstCode.SecureTrim(),
                TayAtSourceType = source.FK_qst,
                TaxAtSourceBranch = source.FK_Filiale?.Id,
                ChildrenCount = source.Kinder,
                SalaryCycle = Convert(source.fk_lohnlauf),
                Canton = source.fk_kanton == null ? (Canton?)null : (Canton?)(source.fk_kanton ?? -1),
                CHDays = source.CHTage,
                CrossborderValidAsOf = source.CrossborderValidAsOf,
                IsSpecialCase = source.Sonderfall,
                IsSupplementaryPaymentAsCorrection = source.NachzahlungAlsKorr,
                PlaceOfBirth = source.PlaceOfBirth,
                SidelineBusiness = source.Nebenerwerb,
                TaxID = source.TaxID,
            };
        }

        public IEmploymentHistory Convert(sal_xxmitarbeiterstelle_h source)
        {
            if (source == null)
                return null;
            // Logged before the salary-status check, so the key of a skipped row appears in both
            // the debug line and the error line.
            Logger.Debug($"Converting sal_xxmitarbeiterstelle_h({source.key_xxmitarbeiterstelle_h})");

            // History rows without a salary status are skipped and logged as an error, so callers
            // must expect null for such rows as well as for a null source.
            if (source.FK_Lohnstatus == null)
            {
                Logger.Error($"sal_xxmitarbeiterstelle_h({source.key_xxmitarbeiterstelle_h}) hat kein Lohnstatus gesetzt");
                return null;
            }

            // Employment.Id is FK_MaStelle, the live employment this history row belongs to, not
            // the history row's own key. Type reads FK_Lohnstatus.Value directly because null was
            // returned above. The other fields follow the live employment overload, including
            // DateTime.MinValue for a missing entry date and a session opened by the employee
            // conversion.
            return new EmploymentHistory
            {
                SalaryCycle = Convert(source.fk_lohnlauf),
                Employment = new Employment
                {
                    LeaveDate = source.Stelle_Austritt,
                    EntryDate = source.Stelle_Eintritt == null ? DateTime.MinValue : source.Stelle_Eintritt.Value,
                    NrOfLessons = source.AnzahlLektionen,
                    Employee = Convert(source.fk_mitarbeiter),
                    IsActive = System.Convert.ToBoolean(source.Stelle_Aktiv),
                    IsLocked = System.Convert.ToBoolean(source.gesperrt),
                    IsSupplementaryPayment = System.Convert.ToBoolean(source.austrittaufheben),
                    Id = source.FK_MaStelle,
                    HoursPerWeek = source.Wochenstunden,
                    WorkingType = source.WorkingType == 0 ? WorkingType.Fixed : WorkingType.Flexible,
                    ActivityRate = source.Stelle_Pensum,
                    Description0 = source.FK_Stelle?.Bezeichnung0.SecureTrim(),
                    Description1 = source.FK_Stelle?.Bezeichnung1.SecureTrim(),
                    Description2 = source.FK_Stelle?.Bezeichnung2.SecureTrim(),
                    Description3 = source.FK_Stelle?.Bezeichnung3.SecureTrim(),
                    OASIFreeAmountRenounced = source.AhvFreeAmountRenounced,
                    Type = (EmploymentType)(source.FK_Lohnstatus.Value),
                    NoStatistics = source.VonStatistikAusschliessen
                }
            };
        }

        public IInsurance Convert(VersicherungModel source)
        {
            if (source == null) return null;
            LohncodePerson? type = null;

            // The insurance type is kept only when VersTyp is a defined LohncodePerson value;
            // otherwise VersType stays null.
            if (source.VersTyp.HasValue && Enum.IsDefined(typeof(LohncodePerson), source.VersTyp))
            {
                type = (LohncodePerson) source.VersTyp.Value;
            }

            // Canton comes from the canton service and Enabled from System.Convert.ToBoolean.
            // Every text field is trimmed, including the four labels and the four none-reason
            // texts.
            return new Insurance
            {
                Id = source.Id,
                Canton = _cantonService.GetCanton(source.fk_kanton),
                Enabled = System.Convert.ToBoolean(source.Enabled),
                Bezeichnung0 = source.Bezeichnung0.SecureTrim(),
                Bezeichnung1 = source.Bezeichnung1.SecureTrim(),
                Bezeichnung2 = source.Bezeichnung2.SecureTrim(),
                Bezeichnung3 = source.Bezeichnung3.SecureTrim(),
                NoneReason0  = source.NoneReason0.SecureTrim(),
                NoneReason1  = source.NoneReason1.SecureTrim(),
                NoneReason2  = source.NoneReason2.SecureTrim(),
                NoneReason3  = source.NoneReason3.SecureTrim(),
                InsuranceContractAccountingNr = source.policeabrnr.SecureTrim(),
                ShortName = source.Kuerzel.SecureTrim(),
                VersType = type,
                Company = source.gesellschaft.SecureTrim(),
                InsuranceContractNr = source.policenr.SecureTrim(),
                InsuranceNr1 = source.versNr1.SecureTrim(),
                InsuranceNr2 = source.versNr2.SecureTrim(),
                UID = source.UID.SecureTrim()
            };
        }

        /// <summary>
        /// Same mapping as the VersicherungModel overload; the short name is read from kuerzel
        /// here.
        /// </summary>
        public IInsurance Convert(sal_versicherungen source)
        {
            if (source == null) return null;
            LohncodePerson? type = null;

            if (source.VersTyp.HasValue && Enum.IsDefined(typeof(LohncodePerson), source.VersTyp))
            {
                type = (LohncodePerson) source.VersTyp.Value;
            }

            return new Insurance
            {
                Id = source.Id,
                Canton = _cantonService.GetCanton(source.fk_kanton),
                Enabled = System.Convert.ToBoolean(source.Enabled),
                Bezeichnung0 = source.Bezeichnung0.SecureTrim(),
                Bezeichnung1 = source.Bezeichnung1.SecureTrim(),
                Bezeichnung2 = source.Bezeichnung2.SecureTrim(),
                Bezeichnung3 = source.Bezeichnung3.SecureTrim(),
                NoneReason0  = source.NoneReason0.SecureTrim(),
                NoneReason1  = source.NoneReason1.SecureTrim(),
                NoneReason2  = source.NoneReason2.SecureTrim(),
                NoneReason3  = source.NoneReason3.SecureTrim(),
                InsuranceContractAccountingNr = source.policeabrnr.SecureTrim(),
                ShortName = source.kuerzel.SecureTrim(),
                VersType = type,
                Company = source.gesellschaft.SecureTrim(),
                InsuranceContractNr = source.policenr.SecureTrim(),
                InsuranceNr1 = source.versNr1.SecureTrim(),
                InsuranceNr2 = source.versNr2.SecureTrim(),
                UID = source.UID.SecureTrim()
            };
        }

        public ISalaryStatement Convert(sal_NLA2 source)
        {
            if (source == null) return null;

            LohnausweisTyp? lohnausweisTyp = null;
            // The statement type is set only for defined LohnausweisTyp values and stays null
            // otherwise.
            if (Enum.IsDefined(typeof(LohnausweisTyp), source.LohnausweisType))
            {
                lohnausweisTyp = (LohnausweisTyp) source.LohnausweisType;
            }

            // The four language variants map by suffix: the plain column goes to 0, FR to 1, IT to
            // 2 and EN to 3, for both the fringe-benefit texts and the remark texts. The flags and
            // the car-share fields are copied without change.
            var salaryStatement = new SalaryStatement
            {
                EmploymentId = source.FK_Stelle,
                GehaltNebenleistungen0 = source.GehaltNebenleistungen.SecureTrim(),
                GehaltNebenleistungen1 = source.GehaltNebenleistungenFR.SecureTrim(),
                GehaltNebenleistungen2 = source.GehaltNebenleistungenIT.SecureTrim(),
                GehaltNebenleistungen3 = source.GehaltNebenleistungenEN.SecureTrim(),
                Bemerkung0 = source.Bemerkungen.SecureTrim(),
                Bemerkung1 = source.BemerkungenFR.SecureTrim(),
                Bemerkung2 = source.BemerkungenIT.SecureTrim(),
                Bemerkung3 = source.BemerkungenEN.SecureTrim(),
                F_UnentBefoerderung = source.F_UnentBefoerderung,
                G_Kantinenverpflegung = source.G_Kantinenverpflegung,
                PrivateShareBusinessCarToBeChecked = source.PrivatAnteilGeschAutoAbzuklären,
                PrivateShareBusinessCarPaid = source.PrivatAnteilGeschAutoBezahlt,
                Rz52eingehalten = source.Rz52eingehalten,
                RelocationCostsByEmployer = source.UmzugsKostenDurchAG,
                ChildAllowanceCostsThroughCompensationFund = source.KiZuKostenDurchAusgleichkasse,

                Type = lohnausweisTyp
            };

            // A canton approval is built only when both the canton and the date are present; with
            // either missing, the approval stays null.
            if (source.FK_SpesenReglementGenehmigungKanton != null && source.SpesenReglementGenehmigungDate != null)
            {
                salaryStatement.ExpensesRegulationsApproval = new CantonApproval
                {
                    Date = source.SpesenReglementGenehmigungDate.Value,
                    Canton = _cantonService.GetCanton(source.FK_SpesenReglementGenehmigungKanton.Value)
                };
            }

            // Same rule for the expatriate approval: both date and canton are needed. They are
            // checked here in the other order, with the same result.
            if (source.ExpatriateGenehmigungDate != null && source.FK_ExpatriateGenehmigungKanton != null)
            {
                salaryStatement.ExpatriateApproval = new CantonApproval
                {
                    Date = source.ExpatriateGenehmigungDate.Value,
                    Canton = _cantonService.GetCanton(source.FK_ExpatriateGenehmigungKanton.Value)
                };
            }

            // Same rule for the employee-participation approval: it is built only when both canton
            // and date are set.
            if (source.FK_MitarbBeteilugungGenehmigungKanton != null && source.MitarbBeteilugungGenehmigungDate != null)
            {
                salaryStatement.EmployeeParticipationApproval = new CantonApproval
                                    {
                                        Date = source.MitarbBeteilugungGenehmigungDate.Value,
                                        Canton = _cantonService.GetCanton(source.FK_MitarbBeteilugungGenehmigungKanton.Value)
                                    };
            }

            // A null or empty list text leaves EmployeePartecipationWithoutIncome unassigned.
            // int.Parse accepts spaces around each number, so "1, 3" also gives 1 and 3.
            if (!string.IsNullOrEmpty(source.MitBeteiligungOhneStEinkommen))
            {
                // The stored value is a comma-separated list of integers, e.g. "1,3" gives two
                // entries with values 1 and 3. int.Parse throws on a blank item or non-numeric
                // text, and values are cast without a range check.
                var partecipationWithoutIncomeList = source.MitBeteiligungOhneStEinkommen.Split(',').ToList().ConvertAll(x=>(MitBeteiligungOhneStEinkommen)int.Parse(x));
                salaryStatement.EmployeePartecipationWithoutIncome = partecipationWithoutIncomeList;
            }

            // When a field-service share exists, its type must also be set, and for Pauschal the
            // approval date and canton must be set too; a missing value throws at .Value.
            if (source.AnteilAussendienst != null)
            {
                AnteilAussenDienstTyp typ = (AnteilAussenDienstTyp) source.AnteilAussenDienstTyp.Value;
                CantonApproval cantonApproval = null;
                // Only the Pauschal type gets a canton approval. Any other type leaves
                // CantonApproval null, and the Pauschal date and canton columns are then not read.
                if (typ == AnteilAussenDienstTyp.Pauschal)
                {
                    cantonApproval = new CantonApproval
                                     {
                                         Date = source.AnteilPauschalDate.Value,
                                         Canton = _cantonService.GetCanton(source.FK_AnteilPauschalKanton.Value)
                                     };
                }

                // Share is the stored AnteilAussendienst, read through .Value after the null check
                // above.
                salaryStatement.FieldServiceShare = new FieldServiceShare
                {
                    Share = source.AnteilAussendienst.Value,
                    Type = typ,
                    CantonApproval = cantonApproval
                };
            }

            // The continued-provision flag and the cps name and address fields are copied
            // untrimmed, after the optional parts have been set.
            salaryStatement.ContinuedProvisionOfSalary = source.ContinuedProvisionOfSalary;
            salaryStatement.CpsLastname = source.cpslastname;
            salaryStatement.CpsFirstname = source.cpsfirstname;
            salaryStatement.CpsStreet = source.cpsstreet;
            salaryStatement.CpsPostalcode = source.cpspostalcode;
            salaryStatement.CpsCity = source.cpscity;
            salaryStatement.CpsCountry = source.cpscountry;
            
            return salaryStatement;
        }

        /// <summary>
        /// Converts a sal_mitarbQstKorr instance to an ITaxAtSourceCorrection instance.
        /// </summary>
        /// <param name="source">The source sal_mitarbQstKorr instance.</param>
        /// <returns>The converted ITaxAtSourceCorrection instance.</returns>
        public ITaxAtSourceCorrection Convert(sal_mitarbQstKorr source)
        {
            // Two cycles are converted: fk_betrifftlohnlauf into ConcernsSalaryCycle and
            // fk_lohnlauf into SalaryCycle. QSTLohnTyp goes through the private int? overload
            // below. KorrekturTyp is cast without Enum.IsDefined, the canton comes from the canton
            // service, and EmployeeId requires FK_Mitarbeiter to be loaded.
            if (source == null)
                return null;

            // The tax amounts are cast to decimal without null checks, while the children counts
            // default to 0 when missing.
            return new TaxAtSourceCorrection
            {
                Settled = source.Abgerechnet,
                Deduction = new BaseValueChange<decimal>
                {
                    NewValue = (decimal) source.QSTAbzugNew,
                    OldValue = (decimal) source.QSTAbzugOld
                },
                ConcernsSalaryCycle = Convert(source.fk_betrifftlohnlauf),
                EmployeeId = source.FK_Mitarbeiter.key_mitarbeiter,
                Id = source.Key_mitarbQst,
                Income = new BaseValueChange<decimal>
                {
                    NewValue = (decimal) source.QSTLohnNew,
                    OldValue = (decimal) source.QSTLohnOld
                },
                SalaryCycle = Convert(source.fk_lohnlauf),
                Canton = _cantonService.GetCanton(source.fk_kanton),
                ChildrenCount = new BaseValueChange<int>
                {
                    NewValue = source.KinderNew??0,
                    OldValue = source.KinderOld??0
                },
                Percentage = new BaseValueChange<decimal>
                {
                    NewValue = (decimal) source.QSTPsatzNew,
                    OldValue = (decimal) source.QSTPsatzOld
                },
                TaxAtSourceCode = new BaseValueChange<string>
                {
                    NewValue = source.QSTCode,
                    OldValue = source.QSTCodeOld
                },
                VonKSTV = source.VonKSTV,
                Type =
                    source.KorrekturTyp == null
                        ? (QSTKorrekturTyp?) null
                        : (QSTKorrekturTyp?) (source.KorrekturTyp.Value),
                QstSalaryType = Convert(source.QSTLohnTyp)
            };
        }

        /// <summary>
        /// Maps the stored tax-at-source salary type to QSTTyp: 2 gives AnnualProRata, 3 gives
        /// Annual, and null, 1 or any other value falls back to Monthly, so an unknown code is
        /// never rejected here.
        /// </summary>
        private QSTTyp Convert(int? source)
        {
            // Private, and used in this class only by the sal_mitarbQstKorr overload for
            // QSTLohnTyp.
            if (source == null)
                return QSTTyp.Monthly;

            // Only the values 2 and 3 are matched explicitly; a new stored type must be added as a
            // case or it is silently reported as Monthly.
            switch (source.Value)
            {
                case 2:
                    return QSTTyp.AnnualProRata;
                case 3:
                    return QSTTyp.Annual;
                default:
                    return QSTTyp.Monthly;
            }
        }

        /// <summary>
        /// Converts a sal_mitarbQstELM instance to an ITaxAtSourceMutation instance.
        /// </summary>
        /// <param name="source">The source sal_mitarbQstELM instance.</param>
        /// <returns>The converted ITaxAtSourceMutation instance.</returns>
        public ITaxAtSourceMutation Convert(sal_mitarbQstELM source)
        {
            if (source == null)
                return null;

            // The mutation type and reason are kept only for defined enum values; otherwise
            // GetValueOrDefault below stores the enum's zero value, which cannot be told apart
            // from a stored zero.
            QSTMutationTyp? typ = null;
            if (source.Typ != null && Enum.IsDefined(typeof(QSTMutationTyp), source.Typ))
            {
                typ = (QSTMutationTyp) source.Typ;
            }

            QSTMutationsGrund? reason = null;
            if (source.Grund != null && Enum.IsDefined(typeof(QSTMutationsGrund), source.Grund))
            {
                reason = (QSTMutationsGrund) source.Grund;
            }

            // The locality is loaded by fk_qstort only when it is set, so a missing place gives
            // null without a DAO call. The canton comes from the Kanton column through the canton
            // service, and EmployeeId requires FK_Mitarbeiter to be loaded.
            return new TaxAtSourceMutation
            {
                Id = source.Key_mitarbQst,
                Locality = source.fk_qstort == null ? null : Convert(_plzOrtDao.ByPk(source.fk_qstort.Value)),
                ValidFrom = source.Gueltig_ab,
                SalaryCycle = Convert(source.fk_lohnlauf),
                Type = typ.GetValueOrDefault(),
                Reason = reason.GetValueOrDefault(),
                EmployeeId = source.FK_Mitarbeiter.key_mitarbeiter,
                Sent = source.Gesendet,
                Canton = _cantonService.GetCanton(source.Kanton),
            };
        }

        public IEmployeeSalary Convert(sal_mitarbeitersalaer source)
        {
            if (source == null) return null;

            // Sortkey and EmploymentId come from the composite key, so key.fk_mastelle must be
            // loaded; Value is copied as stored.
            return new EmployeeSalary
            {
                Value = source.Wert,
                Sortkey = source.key.Sortkey,
                EmploymentId = source.key.fk_mastelle.Key_MaStelle
            };
        }

        public TaxAtSourceBranch Convert(MIVORIO.BIZ.Mdo.sal_qstfiliale source)
        {
            if (source == null) return null;
            // The branch's locality is built from its own columns rather than through the
            // sal_ortschaften overload. Country is a new Nationality holding only the trimmed ISO
            // code, so this overload needs neither Init nor a locality lookup. The audit fields
            // are copied untrimmed.
            var result = new TaxAtSourceBranch
            {
                Id = source.Id,
                CompanyCode = source.Buchungskreis.SecureTrim(),
                Company = source.Gesellschaft.SecureTrim(),
                Address = new Address
                     {
                         AdditionalText = source.Adresszusatz.SecureTrim(),
                         Street = source.Strasse.SecureTrim(),
                         Locality = new Locality
                                  {
                                      Canton = _cantonService.GetCanton(source.Kt),
                                      Location = source.Ort.SecureTrim(),
                                      MunicipalityNr = source.Gdenr,
                                      Zip = source.Plz.SecureTrim(),
                                      Country = new Nationality{ IsoCode = source.Land.SecureTrim()}
                                  }
                     },
                SslNr = source.Ssl.SecureTrim(),
                FkInsuranceId = source.FkVersicherung,
                CreatedBy = source.Insertuser,
                CreatedOn = source.Insertdate,
                UpdatedBy = source.Updateuser,
                UpdatedOn = source.Updatedate
            };
            return result;
        }

        public IOtherActivities Convert(QstNebenbeschäftigung source)
        {
            if (source == null) return null;

            // Pensum and QstLohn become decimal? with null kept as null, and Typ is converted with
            // System.Convert.ToInt32. The cycle goes through the salary-cycle overload.
            return new OtherActivities()
            {
                EmployeeId = source.MitarbeiterId,
                SalaryCycle = Convert(source.FKLohnlauf),
                TotalActivityRate = source.Pensum == null ? (decimal?)null : (decimal?)source.Pensum,
                TotalSalaryValue = source.QstLohn == null ? (decimal?)null : (decimal?)source.QstLohn,
                Type = System.Convert.ToInt32(source.Typ)
            };
        }

        public ISalaryCodeHistory Convert(sal_lohncodeHist source)
        {
            if (source == null) return null;

            // EmployeeId requires fk_mitarbeiter to be loaded. The comment text is trimmed and the
            // validity dates are copied.
            return new SalaryCodeHistory
            {
                Id = source.Id,
                EmployeeId = source.fk_mitarbeiter.key_mitarbeiter,
                Comment = source.Bemerkung.SecureTrim(),
                From = source.Von,
                Till = source.Bis
            };
        }

        public IEmployeeTaxAtSourceHistory Convert(MitQstCodeHistoryModel source)
        {
            if (source == null) return null;

            // Unlike the sal_mitarbQstCodeHist overload, this one works from keys instead of
            // loaded references. The locality is loaded by FkQstort when set, the salary cycle
            // comes from Lohnlauf.DataClass, TaxAtSourceBranch is FkFiliale as stored, and the
            // code is not trimmed. Canton is cast from the stored number without Enum.IsDefined.
            return new EmployeeTaxAtSourceHistory
            {
                Id = source.Id,
                Canton = source.Canton == null ? (Canton?) null : (Canton?) source.Canton.Value,
                Locality = source.FkQstort == null ? null : Convert(_plzOrtDao.ByPk(source.FkQstort.Value, false)),
                CHDays = source.CHTage,
                ChildrenCount = source.Kinder,
                CrossborderValidAsOf = source.CrossborderValidAsOf,
                EmployeeId = source.FkMitarbeiter,
                IsSpecialCase = source.Sonderfall,
                IsSupplementaryPaymentAsCorrection = source.NachzahlungAlsKorr,
                PlaceOfBirth = source.PlaceOfBirth,
                SalaryCycle = Convert(Lohnlauf.DataClass(source.Fklohnlauf)),
                TaxAtSourceBranch = source.FkFiliale,
                TaxID = source.TaxID,
                SidelineBusiness = source.Nebenerwerb,
                TaxAtSourceCode = source.QstCode,
                TayAtSourceType = source.FK_qst,
            };
        }


        #region Statistik

        /// <summary>
        /// Converts a StelleStatisticModel instance to an IEmployeeStatistic instance.
        /// </summary>
        /// <param name="source">The source StelleStatisticModel instance.</param>
        /// <returns>The converted IEmployeeStatistic instance.</returns>
        public IEmployeeStatistic Convert(StelleStatisticModel source)
        {
            if (source == null)
                return null;

            // A one-to-one copy with no trimming, lookups or null defaults: nullable statistic
            // values stay null, and the labels and profiling texts keep their stored form.
            return new EmployeeStatistic
            {
                Id = source.Id,
                EmploymentId = source.EmploymentId,
                PayAgreementType = source.Lohnvereinbarung,
                KindOfWagePayment = source.Lohnart,
                Education = source.Ausbildung,
                PositionType = source.BeruflicheStellung,
                ContractType = source.Vertragsart,
                MonthlySalary = source.Monatslohn,
                _13MonthlySalary = source._13Monatslohn,
                _14MonthlySalary = source._14Monatslohn,
                HourlySalary = source.Stdlohn,
                PublicHolidayCompensation = source.FeiertagsEntsch,
                HolidayCompensation = source.FerienVergütung,
                OtherSalaryComponents = source.WeitereLohnbestandsteile,
                HiredPersonnel = source.VerliehenesPersonal,
                PermanentStaff = source.StammPersonal,
                Description0 = source.Bezeichnung0,
                Description1 = source.Bezeichnung1,
                Description2 = source.Bezeichnung2,
                Description3 = source.Bezeichnung3,
                Profiling0 = source.Profiling0,
                Profiling1 = source.Profiling1,
                Profiling2 = source.Profiling2,
                Profiling3 = source.Profiling3,
            };
        }

        #endregion

        #region ResLohncode

        /// <summary>
        /// Converts a sal_mitarbeiterreslohncode database entity to an IEmployeeSalaryCode object.
        /// </summary>
        /// <param name="source">The source sal_mitarbeiterreslohncode entity.</param>
        /// <returns>The converted IEmployeeSalaryCode object.</returns>
        public IEmployeeSalaryCode Convert(sal_mitarbeiterreslohncode source)
        {
            if (source == null) return null;

            // EmployeeId is read through key.fk_Mastelle.fk_mitarbeiter, so the employment and its
            // employee must both be loaded; Number is the ResLohncodeNr part of the key.
            return new EmployeeSalaryCode
            {
                Value = source.ResLohncodeWert,
                Number = source.key.ResLohncodeNr,
                EmployeeId = source.key.fk_Mastelle.fk_mitarbeiter.key_mitarbeiter,
                EmploymentId = source.key.fk_Mastelle.Key_MaStelle
            };
        }

        #endregion

    }
}
