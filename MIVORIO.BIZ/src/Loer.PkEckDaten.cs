/*
 * Reads a company's pension fund settings from records keyed by code number into nullable yearly
 * amounts and a workload flag, and formats the amounts as text for display. It also declares the
 * callback signatures that payroll runs use to report progress per person and as
 * position-out-of-maximum values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Commons;
using Payroll.Model;
using MIVORIO.BIZ.Model;
using Payroll.DataAccess;

namespace MIVORIO.BIZ
{
    public partial class Loer
    {

        private partial class PkEckDaten
        {

            internal PkEckDaten(List<sal_firmaversicherungen> data)
            {
                // A null or empty list returns early, leaving every amount null and
                // PensumBerücksichtigen false.
                if (data.IsNullOrEmpty())
                    return;
                // SingleOrDefault yields null when no record carries the code and throws when two
                // records share it, so each code must appear at most once.
                BeginnBeitragsPflicht = data.SingleOrDefault(x => x.key.codenummer == BeginnBeitragsPflicht_Code)?.wert;
                EintrittSchwelleJahr = data.SingleOrDefault(x => x.key.codenummer == EintrittSchwelleJahr_Code)?.wert;
                MinKoordLohnJahr = data.SingleOrDefault(x => x.key.codenummer == MinKoordLohnJahr_Code)?.wert;
                KoordAbzugJahr = data.SingleOrDefault(x => x.key.codenummer == KoordAbzugJahr_Code)?.wert;
                ObereLimiteJLohn = data.SingleOrDefault(x => x.key.codenummer == ObereLimiteJLohn_Code)?.wert;
                // A missing record gives a null value, which Convert.ToBoolean turns into false; a
                // stored 0 gives false and any non-zero value, such as 1, gives true.
                PensumBerücksichtigen = Convert.ToBoolean(data.SingleOrDefault(x => x.key.codenummer == Pensum_Berücksichtigen)?.wert);
            }

            /// <summary>
            ///     Versicherungsbeginn ab der Beitragspflicht obligatorisch ist
            /// </summary>
            public double? BeginnBeitragsPflicht { get; }

            /// <summary>
            ///     Eintrittsschwelle, jährlicher AHV-Lohn
            /// </summary>
            public double? EintrittSchwelleJahr { get; }

            /// <summary>
            ///     mini. koordinierter Lohn, jährlich
            /// </summary>
            public double? MinKoordLohnJahr { get; }

            /// <summary>
            ///     Koordinationsabzug, jährlich
            /// </summary>
            public double? KoordAbzugJahr { get; }

            /// <summary>
            ///     Obere Limite des AHV-Lohns, jährlich. Wird für die Berechnung des Koordinierten Lohns verwendet
            /// </summary>
            public double? ObereLimiteJLohn { get; }

            /// <summary>
            ///     Formelle Parameter PK
            /// </summary>
            public bool PensumBerücksichtigen { get; }



            public override string ToString()
            {
                // Only the four salary amounts are printed; a null amount appears as an empty
                // slot, for example "EintrittSchwelleJahr:,".
                return String.Format(
                    "PkEckDaten[EintrittSchwelleJahr:{0},MinKoordLohnJahr:{1},KoordAbzugJahr:{2}, ObereLimiteJLohn:{3} ]",
                    EintrittSchwelleJahr, MinKoordLohnJahr, KoordAbzugJahr, ObereLimiteJLohn);
            }

        }


        public delegate void ProgressPerson(PersStruct pers);

        public delegate void ProgressPersBrowserStart(PersBrowserStruct pers);

        public delegate void ProgressPersBrowserEnd(PersBrowserStruct pers);

        /// <summary>
        /// Both value callbacks take the maximum first and the current position second.
        /// </summary>
        public delegate void ProgressValue(int max, int pos);

        public delegate void ProgressValueAll(int max, int pos);


    }
}
