/*
 * Defines the one source that salary declaration building reads from: header values, company and
 * place data, employees, positions, salaries, insurers, withholding-tax data and cantons. Calls
 * tied to a period take an IRange<DateTime>. The employee lists from MitarbeiterZuMelden or
 * GetQstRelevantMitarbeiter give sal_mitarbeiter records whose keys feed the per-employee position
 * and salary lookups. The provider also holds validation errors: AddValidationError records them
 * and GetValidationErrors returns them.
 */
using System;
using System.Collections.Generic;
using Commons;
using MIVORIO.BIZ.Model;
using MIVORIO.BIZ.SwissDecXml.Models;

namespace MIVORIO.BIZ.SwissDecXml
{
    public interface ISwissdecDataProvider
    {
        SwissdecXmlInputParams InputParams { get; }

        DateTime CreationDate { get; }

        string Producer { get; }

        string Name { get; }

        string Version { get; }

        string Certificate { get; }

        string ELMSalaryStandardVersion { get; }

        string MonitoringID { get; }

        bool HasFakVerband();

        List<sal_versicherungen> GetVersicherungen();

        FirmaStruct Company();

        /// <summary>
        /// The key is nullable, so callers can pass an unset place key straight through; Land and
        /// LandBezeichnung take int? the same way.
        /// </summary>
        PlzOrtStruct PlzOrtStruct(int? key);

        string Land(int? key);

        List<Burstruct> BURList();

        /// <summary>
        /// Returns int?, so a canton with no matching entry can give null instead of a key, and
        /// callers must check before using it.
        /// </summary>
        int? BurId(int cantonId);

        List<sal_mitarbeiter> MitarbeiterZuMelden( IRange<DateTime> date );

        sal_mitarbeiteradressen LohnblattAdresse(sal_mitarbeiter key);

        sal_mitarbeiteradressen Adresse( sal_mitarbeiter key, Commons.AdressTyp typ );

        string LandBezeichnung(int? plz);
        
        sal_xxmitarbeiterstelle GetLetzteStelle( int mitarbeiterKey, IRange<DateTime> date );

        sal_mitarbeitersalaer GetSalaer(int stelle);
        
        /// <summary>
        /// The two overloads resolve the reference string either from a sal_versicherungen record
        /// or from a nullable id.
        /// </summary>
        string GetInstitutionIDRef(sal_versicherungen v);
        string GetInstitutionIDRef(int? versId);
        List<SalaryExtended> Salaries(IRange<DateTime> date);

        List<sal_xxmitarbeiterstelle> GetStellen(int mitarbeiterKey);

        sal_xxmitarbeiterstelle GetLetzteStelleBisJahr(int keyMitarbeiter, IRange<DateTime> date);

        sal_kantone GetKanton(int kantonId);

       
        List<FirmaLSEStelleMapping> GetFirmaLSEMappings( int mitKey, int stelleKey, IRange<DateTime> date );

        List<IXmlError> GetValidationErrors();

        void AddValidationError(IXmlError error);

        sal_mitarbeiter GetMitarbeiter(int key);

        List<sal_mitarbeiter> GetMitarbeiter(List<sal_mitarbeiterExport> keys);

        string GetStelleBezeichnung(int? mitarbeiterStelle);

        /// <summary>
        /// Takes ids in the same HashSet&lt;int&gt; form that GetFakVersicherungen and
        /// GetQstVersicherungen return, so their results can be passed straight in.
        /// </summary>
        List<sal_versicherungen> GetVersicherungen(HashSet<int> versicherungenIds);

        HashSet<int> GetFakVersicherungen();

        HashSet<int> GetQstVersicherungen();

        List<SalaryExtended> GetSalariesFromLastYear(int mitarbeiterKey, IRange<DateTime> date);

        BurstelleMapping FindFAKMapping(SalaryExtended salary, IRange<DateTime> date);

        sal_burstelle GetBURstelle(int stelleKey, IRange<DateTime> date);

        sal_burstelle FindBurStelle(int mitarbeiter, DateTime date);

        LohnausweisModel GetNLAByStelleOrDefault(int stellKey);

        QstData GetQstData(int mitarbeiter);

        List<sal_ortschaften> GetOrtschaften(List<int> keys);

        List<sal_kantone> GetKantonen(IEnumerable<int> keys);

        string GetQstCountry(sal_mitarbeiter mitarbeiter);

        List<QstSalaryExtended> GetQstSalaries(int mitarbeiterKey, IRange<DateTime> date);

        List<QstSalaryExtended> GetQstSalariesFromLastYear(int mitarbeiterKey, IRange<DateTime> date);

        /// <summary>
        /// Versicherungen aus dem Mutations Log
        /// </summary>
        List<int> GetVersIdsAusMutationen();

        List<QstCorrection> GetCorrections(IRange<DateTime> date);

        /// <summary>
        /// Overload of GetKanton that looks up by a string kürzel instead of an int id.
        /// </summary>
        sal_kantone GetKanton(string kürzel);

        double GetAnsatzCommission(int cantonId);

        List<sal_mitarbeiter> GetQstRelevantMitarbeiter(IRange<DateTime> date);

        /// <summary>
        /// Takes a single DateTime rather than a range, so it answers for one day, as FindBurStelle
        /// does.
        /// </summary>
        AHVMitarbeiterHistory GetAHV(int mitarbKey, DateTime date);

        List<sal_versicherungen> GetAhvEARelevanteVersicherungen(List<int> mitSelection);

        sal_versicherungen GetMainFakVersicherung();
    }
}
