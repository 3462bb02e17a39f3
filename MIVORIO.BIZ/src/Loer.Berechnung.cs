/*
 * Yearly sums of stored payroll rows (JahresGesLohn, the JL/VJL/XJL formulas and the pensioner
* allowance models), the position's boolean fields by number (GetBFeld), the gross and net wage
 * types of the main definition (through GetBruttoLohn/GetNettoLohn) and the code numbers of the global AHV parameters.
 */
using System.Linq;
using Commons;
using DevExpress.Xpo;

namespace MIVORIO.BIZ
{
    public partial class Loer
    {
        /// <summary>
        /// Sums the stored rows (sal_jahr) of a wage type over the months vonMonat..bisMonat of one
        /// year, for the person (bPers) or for the position (lStellenKey, -1 the current one). The
        /// year is lJahr, else the position's exit year for a back payment after exit
        /// (bNachzahlungNachAustritt), else the billing year minus lVorjahr (1 the previous year,
        /// -1 the next). bOhneAktuell leaves out the current run, bNurFixiert takes fixed rows only,
        /// and bEinheit / bAnsatz sum Einheit / Ansatz instead of Betrag.
        /// </summary>
        public double JahresGesLohn(int lohnart, int vonMonat, int bisMonat, bool bPers = true, int lVorjahr = 0,
                                    bool bOhneAktuell = true, bool bEinheit = false, int lJahr = -1,
                                    bool bNurFixiert = false, bool bNachzahlungNachAustritt = false,
                                    int lStellenKey = -1, bool bAnsatz = false)
        {
            var stelle = lStellenKey != -1 ? lStellenKey : StellenKey;
            var austritt = bNachzahlungNachAustritt ? LoerCache.StellenData(stelle)?.Stelle_Austritt : null;
            var jahr = lJahr != -1 ? lJahr : austritt?.Year ?? Lohnlauf.Abrechnungsdatum.Year - lVorjahr;
            var persKey = PersKey;
            var aktuellerLauf = Lohnlauf.AktuellerKey;

            var rows = new XPQuery<sal_jahr>(XpoDefault.Session).Where(t => t.FK_Lohnart == lohnart
                && t.datum.Year == jahr && t.datum.Month >= vonMonat && t.datum.Month <= bisMonat);
            rows = bPers ? rows.Where(t => t.FK_Pers.key_mitarbeiter == persKey)
                         : rows.Where(t => t.FK_PersStelle.Key_MaStelle == stelle);
            if (bOhneAktuell) rows = rows.Where(t => t.FK_LohnLauf.key_Lohnlauf != aktuellerLauf);
            if (bNurFixiert) rows = rows.Where(t => t.Fixiert == '1');

            return bEinheit ? rows.Sum(t => t.Einheit) : bAnsatz ? rows.Sum(t => t.Ansatz) : rows.Sum(t => t.Betrag);
        }

        /// <summary>
        /// Boolean field of the current position by number (PersBFelder); other numbers, and a
        /// Loer with no position yet (the booking asks before it sets one), give false.
        /// </summary>
        public bool GetBFeld(int iIndex)
        {
            switch ((PersBFelder)iIndex)
            {
                case PersBFelder.Austritt_aufheben:
                    return System.Convert.ToBoolean(LoerCache.StellenData(StellenKey)?.austrittaufheben);
            }

            return false;
        }

        /// <summary>
        /// The main gross and net wage types, as GetBruttoLohn and GetNettoLohn look them up once per run.
        /// </summary>
        private (int LcColBrutto, int LcColNetto) VersLColsCalcContext => (GetBruttoLohn(), GetNettoLohn());
    }

    /// <summary>
    /// Numbers of the position's boolean fields read by GetBFeld (formula PNETTO).
    /// </summary>
    public enum PersBFelder
    {
        Austritt_aufheben = 3
    }

    /// <summary>
    /// Gross and net wage types of the main wage type definition (SwissdecDef).
    /// </summary>
    public enum VersCodes
    {
        /// <summary>Age (in calendar years) from which AHV contributions are due.</summary>
        Volljaerhrig = 101,
        Deckungsgrad = Volljaerhrig,
        MannRentAlter = 102,
        FrauRentAlter = 103
    }

    public static class NumberExtensions
    {
        /// <summary>
        /// The value as int, cut toward zero; null when it is NaN or outside the int range.
        /// </summary>
        public static int? ToInt32(this double value) =>
            value >= int.MinValue && value <= int.MaxValue ? (int)value : (int?)null;

        /// <summary>
        /// As above; null stays null.
        /// </summary>
        public static int? ToInt32(this double? value) => value?.ToInt32();
    }
}
