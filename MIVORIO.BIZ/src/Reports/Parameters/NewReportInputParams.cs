/*
 * Holds two ways of carrying report inputs. NewReportInputParams is a settable record behind
 * IReportParams. ReportParams reads a DevExpress ParameterCollection once, in its constructor,
 * matching each parameter by its exact name. Unknown names are ignored, and if a name appears
 * twice the later value wins. Its getters then turn unset, zero or negative numbers and sentinel
 * dates into null, so callers only need to test for null.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using Commons;
using Commons.API;
using DevExpress.XtraReports.Parameters;
using MIVORIO.BIZ.Reports.Parameters;

namespace MIVORIO.BIZ.Reports.Parameters
{
    /// <summary>
    /// Every member is a plain auto-property. LohnartenSelection and MitarbeiterSelection stay null
    /// until they are assigned.
    /// </summary>
    public class NewReportInputParams : IReportParams
    {
        public int Lohnlauf { get; set; }
        public int Jahr { get; set; }
        public int VonMonat { get; set; }
        public int BisMonat { get; set; }
        public List<int> LohnartenSelection { get; set; }
        public bool SeitenvorschubProPerson { get; set; }
        public bool MitRekap { get; set; }
        public List<int> MitarbeiterSelection { get; set; }
        public bool HilfslohnartAnzeigen { get; set; }
        public int? LohnstatusNr { get; set; }
        public int? PlzOrtKey { get; set; }
        public int? AbteilungKey { get; set; }
        public Language Language { get; set; }
    }

    /// <summary>
    /// Immutable after construction, except PeriodFrom and PeriodTo. Raw numbers are kept in
    /// private fields, and the public getters filter them.
    /// </summary>
    public class ReportParams
    {
        private readonly int? _keyPers;
        private readonly int? _lohnLauf;
        private readonly int? _lohnLauf2;
        private readonly int? _bisLoa;
        private readonly int? _vonLoa;
        private readonly int? _jahr;
        private readonly int? _vonMonat;
        private readonly int? _bisMonat;
        private readonly double? _vonBetrag;
        private readonly double? _bisBetrag;
        private readonly DateTime? _vonDatum;
        private readonly DateTime? _bisDatum;
        private readonly int? _zahlungsArt;
        private readonly int? _zahlungsGruppe;
        private readonly int? _lohnstatusNr;
        private readonly int? _plzOrtKey;
        private readonly int? _abteilungKey;

        internal ReportParams(ParameterCollection par)
        {
            // A null collection leaves every field at its default, so all nullable getters return
            // null and the flags are false.
            if (par == null)
            {
                return;
            }

            foreach (Parameter parameter in par)
            {
                switch (parameter.Name)
                {
                    case "Language":
                        // The direct casts require the value to already be of the target type. A
                        // mismatch throws here instead of being converted.
                        Language = (Language)parameter.Value;
                        break;

                    case "MitarbeiterList":
                        MitarbeiterList = (List<int>)parameter.Value;
                        break;

                    case "FibuKontoList":
                        FibuKontoList = (List<string>)parameter.Value;
                        break;

                    case "FibuKstList":
                        FibuKstList = (List<string>)parameter.Value;
                        break;
                    case "PeriodFrom":
                        PeriodFrom = (DateTime?)parameter.Value;
                        break;
                        
                    case "PeriodTo":
                        PeriodTo = (DateTime?)parameter.Value;
                        break;

                    case "LohnLaufDate":
                        LohnlaufDate = (DateTime?)parameter.Value;
                        break;

                    // Both spellings of the name fill the same field.
                    case "LohnLauf":
                    case "Lohnlauf":
                        // Convert.ToInt32 of a null value gives 0, which LohnLauf later reports as
                        // null.
                        _lohnLauf = Convert.ToInt32(parameter.Value);
                        break;

                    case "BisLoa":
                        _bisLoa = Convert.ToInt32(parameter.Value);
                        break;

                    case "VonLoa":
                        _vonLoa = Convert.ToInt32(parameter.Value);
                        break;

                    case "Jahr":
                        _jahr = Convert.ToInt32(parameter.Value);
                        break;

                    case "VonMonat":
                        _vonMonat = Convert.ToInt32(parameter.Value);
                        break;

                    case "BisMonat":
                        _bisMonat = Convert.ToInt32(parameter.Value);
                        break;

                    case "LoaOhneBetragAnzeigen":
                        LoaOhneBetragAnzeigen = Convert.ToBoolean(parameter.Value);
                        break;

                    case "MitRekap":
                        MitRekap = Convert.ToBoolean(parameter.Value);
                        break;

                    case "VonBetrag":
                        // Invariant culture parses string input with a decimal point, so "12.5"
                        // gives 12.5.
                        _vonBetrag = Convert.ToDouble(parameter.Value, System.Globalization.CultureInfo.InvariantCulture);
                        break;

                    case "BisBetrag":
                        _bisBetrag = Convert.ToDouble(parameter.Value, System.Globalization.CultureInfo.InvariantCulture);
                        break;

                    case "KeyPers":
                        _keyPers = Convert.ToInt32(parameter.Value);
                        break;

                    case "LohnLauf2":
                    case "Lohnlauf2":
                        _lohnLauf2 = Convert.ToInt32(parameter.Value);
                        break;

                    case "VonFibu":
                        VonFibu = Convert.ToString(parameter.Value);
                        break;

                    case "BisFibu":
                        BisFibu = Convert.ToString(parameter.Value);
                        break;

                    case "VonKst":
                        VonKst = Convert.ToString(parameter.Value);
                        break;

                    case "BisKst":
                        BisKst = Convert.ToString(parameter.Value);
                        break;

                    case "VonDatum":
                        // A null value stores SqlDateTime.MinValue instead, so the field is set
                        // whenever the parameter is present.
                        _vonDatum = parameter.Value != null ? Convert.ToDateTime(parameter.Value) : (DateTime)SqlDateTime.MinValue;
                        break;

                    case "BisDatum":
                        // A null value stores SqlDateTime.MaxValue.
                        _bisDatum = parameter.Value != null ? Convert.ToDateTime(parameter.Value) : (DateTime)SqlDateTime.MaxValue;
                        break;

                    case "VormonatBeachten":
                        VormonatBeachten = Convert.ToBoolean(parameter.Value);
                        break;

                    case "Firmakonto":
                        Firmakonto = Convert.ToString(parameter.Value);
                        break;

                    case "ZahlungsArt":
                        _zahlungsArt = Convert.ToInt32(parameter.Value);
                        break;

                    case "ZahlungsGruppe":
                        _zahlungsGruppe = Convert.ToInt32(parameter.Value);
                        break;

                    case "LohnstatusNr":
                        _lohnstatusNr = Convert.ToInt32(parameter.Value);
                        break;

                    case "PlzOrtKey":
                        _plzOrtKey = Convert.ToInt32(parameter.Value);
                        break;

                    case "AbteilungKey":
                        _abteilungKey = Convert.ToInt32(parameter.Value);
                        break;

                    case "Kanton":
                        Kanton = Convert.ToString(parameter.Value);
                        break;

                    case "NurMitAuszahlung":
                        NurMitAuszahlung = Convert.ToBoolean(parameter.Value);
                        break;

                    case "NichtKontierteLoaAusblenden":
                        NichtKontierteLoaAusblenden = Convert.ToBoolean(parameter.Value);
                        break;
                }
            }
        }

        public Language Language { get; }

        /// <summary>
        /// For the list 12 and 40 this returns "12,40". For an empty or missing list it returns
        /// null.
        /// </summary>
        public string MitarbeiterKeys =>
            !MitarbeiterList.IsNullOrEmpty() ? string.Join(",", MitarbeiterList) : null;

        public List<int> MitarbeiterList { get; }
        public List<string> FibuKontoList { get; }
        public List<string> FibuKstList { get; }
        public string Kanton { get; }

        /// <summary>
        /// A null, 0 or negative field gives null, and 7 gives 7. The lifted comparison null &gt; 0
        /// is false. All the int? and double? getters below follow this rule.
        /// </summary>
        public int? LohnLauf => _lohnLauf > 0 ? (int?)_lohnLauf : null;

        /// <summary>
        /// Alternate spelling that returns the same value as LohnLauf.
        /// </summary>
        public int? Lohnlauf => LohnLauf;

        public DateTime? LohnlaufDate { get; }

        /// <summary>
        /// Settable after construction, unlike the other values read from the collection.
        /// </summary>
        public DateTime? PeriodFrom { get; set; }
        public DateTime? PeriodTo { get; set; }

        public int? LohnLauf2 => _lohnLauf2 > 0 ? (int?)_lohnLauf2 : null;

        public int? Lohnlauf2 => LohnLauf2;

        public int? BisLoa => _bisLoa > 0 ? (int?)_bisLoa : null;

        public int? VonLoa => _vonLoa > 0 ? (int?)_vonLoa : null;

        public int? Jahr => _jahr > 0 ? (int?)_jahr : null;

        public int? VonMonat => _vonMonat > 0 ? (int?)_vonMonat : null;

        public int? BisMonat => _bisMonat > 0 ? (int?)_bisMonat : null;

        public bool LoaOhneBetragAnzeigen { get; }

        public bool MitRekap { get; }

        public double? VonBetrag => _vonBetrag > 0 ? (double?)_vonBetrag : null;

        /// <summary>
        /// A BisBetrag of 0 also reads as null, so an upper bound of zero cannot be expressed.
        /// </summary>
        public double? BisBetrag => (_bisBetrag > 0 ? (double?)_bisBetrag : null);

        public string VonFibu { get; }

        public string BisFibu { get; }

        public string VonKst { get; }

        public string BisKst { get; }

        public bool NichtKontierteLoaAusblenden { get; }

        /// <summary>
        /// Null when the field is unset or equals DateTime.MinValue, and otherwise the stored date.
        /// </summary>
        public DateTime? VonDatum => (_vonDatum == null || _vonDatum == DateTime.MinValue) ? null : (DateTime?)_vonDatum;

        /// <summary>
        /// Null when the field is unset or equals DateTime.MaxValue.
        /// </summary>
        public DateTime? BisDatum => (_bisDatum == null || _bisDatum == DateTime.MaxValue) ? null : (DateTime?)_bisDatum;

        public bool VormonatBeachten { get; }
        public bool NurMitAuszahlung { get; }
        public string Firmakonto { get; }

        public int? ZahlungsArt => _zahlungsArt > 0 ? (int?)_zahlungsArt : null;

        public int? ZahlungsGruppe => _zahlungsGruppe > 0 ? (int?)_zahlungsGruppe : null;

        public int? LohnstatusNr => _lohnstatusNr > 0 ? (int?)_lohnstatusNr : null;

        public int? PlzOrtKey => _plzOrtKey > 0 ? (int?)_plzOrtKey : null;

        public int? AbteilungKey => _abteilungKey > 0 ? (int?)_abteilungKey : null;
    }
}
