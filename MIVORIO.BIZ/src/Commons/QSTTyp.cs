namespace Commons
{
    /// <summary>
    /// Withholding-tax type of a wage type (sal_lohnarten.QSTTyp) or of a correction (QSTLohnTyp), stored as a
    /// number: 2 periodic (lump sum), 3 aperiodic (one-off compensation), as the code reads them; ordinary wage
    /// is every other value. The code gives no number for Ordentlicher_Lohn and Quellensteuer: they are numbered
    /// in the order the code names them.
    /// </summary>
    public enum QSTTyp
    {
        Ordentlicher_Lohn = 0,
        Quellensteuer = 1,
        Periodisch = 2,
        Aperiodisch = 3,
        PERIODISCH = Periodisch,
        APERIODISCH = Aperiodisch,
        Pauschale = Periodisch,
        Einmalentschädigung = Aperiodisch,
        // the names of the tax-at-source salary type that ModelConverter gives the same numbers
        Monthly = Ordentlicher_Lohn,
        AnnualProRata = Periodisch,
        Annual = Aperiodisch
    }
}
