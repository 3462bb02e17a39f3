namespace Commons
{
    /// <summary>
    /// The data source of a report (sal_reports.reportDataSource, mail texts, exported report XML), stored as a
    /// number. The code gives no member's number (ReportDao only says that v2 reports start at 100000 and List &amp;
    /// Label reports at 200000): Keine (None) is 0 and the others are numbered in the order the code first names them.
    /// </summary>
    public enum ReportDataType
    {
        Keine = 0,
        None = Keine,
        Landesvorlage,
        PE03_Lohndifferenzen,
        PE03_AuswertungMonatI,
        PE03_Grundlohnjournal,
        PE03_AuswertungMonatII,
        PE03_Lohnblatt,
        PE03_Arbeitsverhaeltnis,
        Adressliste,
        PE03_Lohnblatt_Indi,
        MelritiaLBA,
        Vp_Pk,
        LG_AG_ORgKG_MO_ER,
        MD_QuellenSteuer,
        LG_AG_LOhnbaenderuUFALGRUECKERSTATTUNG,
        LG_AG_Lohnjournal,
        Vorerfassungsliste,
        Vorerfassungsliste_KST,
        VerarbeitungsProtokoll,
        Geschlecht,
        LSE,
        Jubilaeum,
        PersAdress,
        Geburtstag,
        Differenzen,
        LohnBlatt,
        LSP,
        LohnBlattOhneBilanz,
        PK,
        BVG,
        QST,
        Vorerfassung,
        VorerfassungLohnart,
        Auszahlungsliste,
        FibuDetail,
        LA_Kostenstelle_Miti,
        LA_Kostenstelle_MiKst,
        FibuMitarbeiterKst,
        FibuSaldo,
        FibuLoaFibuKst,
        Lohnarten,
        Auszahlung,
        Invoices,
        GENERELLE_LOHNDATEN,
        SalaryReceipt,
        Letter,
        OverviewPerEmployee,
        QstBestaetigung,
        ReportEmployeeCurrentPensionInformation,
        ReportSumEmployeeCurrentPensionInformation,
        ReportEmployeePensionInformation,
        ReportPayrollListPensionInformation,
        ReportEmployerControlListIncomeStatement,
        KurzarbeitEntschädigung,
        rptPkAbrechnung,
        PdfBatch,
        PdfMail,
        PdfPartialMail,
        PdfSingle,
        DevExpress,

        // The report data providers read every column of their view with these two: no record property is marked
        // Notwendig for them, so they select and copy as Keine does.
        rptxxx = Keine,
        LDAllMA = Keine,
        // GenerelleLohndaten reads FK_Zivilstand, which no record property marks for any type, from the rows it
        // copies with LEAllMA: it too selects and copies every column.
        LEAllMA = Keine,

        // The names that a provider selects its record's columns with, for the type the record's columns are marked
        // with: each of these records is read by that one provider alone, and no other type marks its columns (the
        // processing log's firm column is marked for the cost-centre pre-entry list as well; the payslip record marks
        // sal_bur's postcode, which only the payslip query joins).
        LOHNBLATT = Landesvorlage,
        rptvrclxPAR00200 = PE03_Lohndifferenzen,
        rptVerarbeitungsprotokoll = VerarbeitungsProtokoll,
        rptVorerfassungDaten = Vorerfassungsliste_KST,
        rptVorerfassung = Vorerfassungsliste
    }
}
