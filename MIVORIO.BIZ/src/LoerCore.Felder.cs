using System;
using System.Collections.Generic;
using Commons;
using MIVORIO.BIZ.ioc;
using MIVORIO.BIZ.Model;

namespace MIVORIO.BIZ
{
    /// <summary>
    /// The field and code readers that formulas and the pipeline use, and the data check before a
    /// position is calculated.
    /// </summary>
    public partial class Loer
    {
        private readonly MitarbeiterResLohncodePers _resLohncodePersDao = Bootstrapper.GetInstance<MitarbeiterResLohncodePers>();
        private readonly MitarbeiterResLohncode _resLohncodeDao = Bootstrapper.GetInstance<MitarbeiterResLohncode>();

        /// <summary>
        /// A year-end run calculates only the wage types flagged Jahresabschluss; BerechData leaves
        /// out every other (salary-related or FAK) type, for which this returns true.
        /// </summary>
        private readonly Func<LoaStruct, bool> _isSalaerBezogenOrFAK = loa => !loa.Jahresabschluss;

        /// <summary>
        /// Salary field s of the current position (sal_mitarbeitersalaer); numbers below 5000 are
        /// read as 5000 + s, so DFeld 13 and SALAER 13 both read 5013. Salary fields belong to
        /// the position only, so bPers does not change the source. A missing field gives 0.
        /// </summary>
        public double GetDFeld(int s, bool bPers)
        {
            if (s < 5000) s += 5000;
            return LoerCache.Salaer(StellenKey, s);
        }

        /// <summary>
        /// The value of wage code nr: for the person (bPers) 5501-7000 are its reserve codes, 5010
        /// its withholding-tax code, the others the code number of its current mapping; for the
        /// position 7001 is the wage status, 7003 the employment status, higher numbers its
        /// reserve codes. A code without a value gives -1.
        /// </summary>
        public int LohnCode(int nr, bool bPers)
        {
            if (bPers)
            {
                if (nr > 5500 && nr <= 7000)
                    return _resLohncodePersDao.ResLCWert(PersKey, nr);
                if (nr == (int)LohncodePerson.QST)
                    return LoerCache.MitarbeiterStruct(PersKey).Fk_qst ?? -1;
                return LoerCache.GetLcMappings((LohncodePerson)nr)?.FkLohncodes?.key.lohncodenr ?? -1;
            }

            switch (nr)
            {
                case (int)LohncodePerson.LOHNSTATUS: return LoerCache.StelleStruct(StellenKey).FK_Lohnstatus ?? -1;
                case (int)LohncodePerson.ANSTELLUNGSSTATUS: return LoerCache.StelleStruct(StellenKey).FK_Anstellungsstatus ?? -1;
            }
            return _resLohncodeDao.ResLCWert(StellenKey, nr);
        }

        /// <summary>
        /// Checks that the position can be calculated in this run and returns the reasons it
        /// cannot (at most one), empty when it can. ohneBerechnung also refuses a position that
        /// already has a calculation in the run or a later one.
        /// </summary>
        private List<BerechnungErrors> BerechneData(Lohnlauf.LohnlaufTyp lohnlaufTyp, int stellenKey, int persKey, bool ohneBerechnung, int lohnlaufKey)
        {
            Logger.Debug($"Prüfe Daten ({lohnlaufTyp}): pers {persKey}, Stelle {stellenKey}");
            var result = ohneBerechnung ? IsBerechenbarOhneBerechnung(stellenKey, persKey, lohnlaufKey) : IsBerechenbarMitNetto(stellenKey, persKey, lohnlaufKey);
            return result.IsError ? new List<BerechnungErrors> { result.Error } : new List<BerechnungErrors>();
        }
    }
}
