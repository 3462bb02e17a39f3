namespace MIVORIO.BIZ.Qst2021.API
{
    /// <summary>
    /// The wage types (Lohnart ids) whose stored results of a payroll run the withholding-tax model
    /// reads back. QST_Ansatz_Prozent is the QSt rate line 100730; the others are numbered in the
    /// order the code reads them (see README).
    /// </summary>
    public enum QstLohnarten
    {
        QST_Lohn,
        QST_LohnPeriodisch,
        QST_LohnAperiodisch,
        QST_SatzbestimmendesEinkommen,
        QST_LohnKumByCode,
        SBPeriodischLohnKum,
        SBAperiodischLohnKum,
        AndereBeschäftigung,
        AHV_Tage,
        QST_Tage,
        QST_TageCH,
        QST_BeschäftigungsgradAndere,
        Beschäftigungsgrad,
        QST_TageKumuliert,
        QST_SvTageKumuliert,
        QST_ArbeitsTageEffKum,
        QST_Korrektur,
        QST_Ansatz_Prozent_QST,
        QST_NetBrutto_Prozent,
        QST_NetBrutto_Prozent_QST,
        QST_Vordefiniert,
        QST_Ansatz_Prozent = 100730,
        Qst_satzbestimmendeseinkommen = QST_SatzbestimmendesEinkommen
    }
}
