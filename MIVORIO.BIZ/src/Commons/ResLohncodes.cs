namespace Commons
{
    /// <summary>
    /// The reserve wage codes of a position that the personnel master data shows (sal_mitarbeiterreslohncode.
    /// ResLohncodeNr, stored as a number). The code gives no numbers: they are numbered from 0 in the order
    /// PersonalstammDevExpressModelBuilder names them; the older PersonalstammModelBuilder's names are aliases.
    /// </summary>
    public enum ResLohncodes
    {
        FARBeitrag,
        Parifond,
        Feriengeld,
        Geberfeiertag,
        Monatslohn13,
        Monatslohn13Auszahlung,
        Monatslohn13Rueckstellung,
        AutomatischeLohnfortzahlung,

        Parifonds = Parifond,
        Feiertagentschädigung = Geberfeiertag,
        Auszahlung13 = Monatslohn13Auszahlung,
        Rückstellung13 = Monatslohn13Rueckstellung,
        AutomLohnfortzahlung = AutomatischeLohnfortzahlung
    }
}
