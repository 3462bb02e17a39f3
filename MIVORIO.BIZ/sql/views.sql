-- The report views (sal_vr*) that the report data providers read, in MariaDB's form. No file of the repository
-- defines them: each is written from the columns its queries read (the properties of its ReportDaten record that
-- the query's report type selects, and the columns its conditions name), each column taken from the table that
-- holds it; a column that no table of this schema holds is NULL. A column that the queries take from a table they
-- join themselves (sal_firma, sal_mitarbeiter, sal_lohnarten, sal_bur) stays out of the view, so that the
-- unqualified names of the queries stay unambiguous. Run once in each company database.

-- The firm as the report headers show it (joined on key_firma).
CREATE OR REPLACE VIEW sal_vrcCLI00100 AS
SELECT f.key_firma AS key_firma, f.bezeichnung AS ClientCaption, f.strasse AS ClientStreet, o.plz AS ClientZip, o.ort AS ClientCity
FROM sal_firma f
LEFT JOIN sal_ortschaften o ON o.key_plzortnr = f.fk_plzortnr;

-- The employee columns (Empl*) that the report views share: master data, title, salutation, languages and the
-- payslip address.
CREATE OR REPLACE VIEW sal_vrEmpl AS
SELECT m.key_mitarbeiter AS EmplKey, m.PersNr AS EmplNo, m.PersNr2 AS EmplNo2, m.PersNr3 AS EmplNo3,
       m.FK_Titel AS EmplTitleKey, t.kuerzel AS EmplTitleShort,
       t.Bezeichnung0 AS EmplTitleL1, t.Bezeichnung1 AS EmplTitleL2, t.Bezeichnung2 AS EmplTitleL3, t.Bezeichnung3 AS EmplTitleL4,
       m.FK_Anrede AS EmplSalutationKey, an.kuerzel AS EmplSalutationShort,
       an.bezeichnung0 AS EmplSalutationL1, an.bezeichnung1 AS EmplSalutationL2, an.bezeichnung2 AS EmplSalutationL3, an.bezeichnung3 AS EmplSalutationL4,
       m.Name AS EmplName, m.Vorname AS EmplFirstName, m.Kuerzel AS EmplShortName, m.GebDatum AS EmplBirthdate,
       COALESCE(NULLIF(m.Militaereinteilung, ''), m.AHVNr) AS EmplNationalID,
       m.bescheintritt AS EmplEntranceDate, m.beschaustritt AS EmplLeaveDate,
       m.FK_Sprache AS EmplLanguageKey, sp.kuerzel AS EmplLanguageShort,
       sp.Bezeichnung0 AS EmplLanguageL1, sp.Bezeichnung1 AS EmplLanguageL2, sp.Bezeichnung2 AS EmplLanguageL3, sp.Bezeichnung3 AS EmplLanguageL4,
       m.ErfasstAm AS EmplRegisteredAt, m.ErfasstVon AS EmplRegisteredFrom, m.ModifiziertAm AS EmplModifiedAt, m.ModifiziertVon AS EmplModifiedFrom,
       m.Bemerkungen AS EmplMemo, m.EMail AS EmplEMail, m.Natel AS EmplMobilePhoneNo,
       m.fk_muttersprache AS EmplNativeLanguageKey, ms.kuerzel AS EmplNativeLanguageShort,
       ms.Bezeichnung0 AS EmplNativeLanguageL1, ms.Bezeichnung1 AS EmplNativeLanguageL2, ms.Bezeichnung2 AS EmplNativeLanguageL3, ms.Bezeichnung3 AS EmplNativeLanguageL4,
       m.persinfo1 AS EmplInfoField1, m.persinfo2 AS EmplInfoField2, m.persinfo3 AS EmplInfoField3,
       m.persinfo4 AS EmplInfoField4, m.persinfo5 AS EmplInfoField5, m.persinfo6 AS EmplInfoField6,
       CONCAT_WS(' ', ad.strasse, ad.HouseNr) AS EmplAddress, ad.zusatzbezeichnung AS EmplAddressLine2, ad.telefon1 AS EmplPhone1, ad.telefon2 AS EmplPhone2,
       ad.fk_plzort AS EmplCityKey, ao.plz AS EmplZIP, ao.ort AS EmplCity, ao.kt AS EmplState, ao.land AS EmplCountry,
       m.TechEintritt AS EmplTechnicalEntrance
FROM sal_mitarbeiter m
LEFT JOIN sal_Titel t ON t.Key_Titel = m.FK_Titel
LEFT JOIN sal_anreden an ON an.key_anrede = m.FK_Anrede
LEFT JOIN sal_Sprachen sp ON sp.Key_Sprache = m.FK_Sprache
LEFT JOIN sal_Sprachen ms ON ms.Key_Sprache = m.fk_muttersprache
LEFT JOIN sal_mitarbeiteradressen ad ON ad.fk_mitarbeiter = m.key_mitarbeiter AND ad.lohnblattadresse = 1
LEFT JOIN sal_ortschaften ao ON ao.key_plzortnr = ad.fk_plzort;

-- Withholding tax: each wage-type row of a run (sal_jahr) of an employee who has a withholding-tax code in that run,
-- with the code (tariff), children, special case and the tax place. The queries take FK_Konfession from
-- sal_mitarbeiter and the firm's data from sal_firma and sal_vrcCLI00100.
CREATE OR REPLACE VIEW sal_vrPER01000 AS
SELECT h.QstCode AS QstTarif, h.fk_qstort AS QstCityKey, qo.plz AS QstZip, qo.ort AS QstCity, qo.kt AS QstState, qo.land AS QstCountry,
       h.Kinder AS QstChildren, j.FK_Lohnart AS SalCodeKey, j.Betrag AS Amount, j.datum AS ParRunDate, j.FK_LohnLauf AS ParRunKey,
       j.FK_Firma AS FK_Firma, NULL AS QstStatePoliceNo, h.Sonderfall AS Sonderfall, e.*
FROM sal_jahr j
INNER JOIN sal_mitarbQstCodeHist h ON h.FK_Mitarbeiter = j.FK_Pers AND h.fk_lohnlauf = j.FK_LohnLauf
LEFT JOIN sal_ortschaften qo ON qo.key_plzortnr = h.fk_qstort
INNER JOIN sal_vrEmpl e ON e.EmplKey = j.FK_Pers
WHERE h.QstCode IS NOT NULL AND h.QstCode <> '';

-- Ledger detail: each row of a run's account assignment (sal_jahrfibu) with its accounts, cost centres and views 3
-- and 4 (all kept per run), the employee, the position, the run and the wage type. The queries take the firm's data
-- from sal_vrcCLI00100.
CREATE OR REPLACE VIEW sal_vrACC00200 AS
SELECT jf.FK_Firma AS FK_Firma, jf.FK_FibuSoll AS FibuSollKey, jf.FK_FibuHaben AS FibuHabenKey, jf.Betrag AS Amount,
       jf.fk_kstnrsoll AS KstSollKey, jf.fk_kstnrhaben AS KstHabenKey,
       fs.fibukontonr AS FibuSollNo, fs.bezeichnung0 AS FibuSollL1, fs.bezeichnung1 AS FibuSollL2, fs.bezeichnung2 AS FibuSollL3, fs.bezeichnung3 AS FibuSollL4,
       fh.fibukontonr AS FibuHabenNo, fh.bezeichnung0 AS FibuHabenL1, fh.bezeichnung1 AS FibuHabenL2, fh.bezeichnung2 AS FibuHabenL3, fh.bezeichnung3 AS FibuHabenL4,
       ks.kstnr AS KstSollNo, ks.bezeichnung0 AS KstSollL1, ks.bezeichnung1 AS KstSollL2, ks.bezeichnung2 AS KstSollL3, ks.bezeichnung3 AS KstSollL4,
       kh.kstnr AS KstHabenNo, kh.bezeichnung0 AS KstHabenL1, kh.bezeichnung1 AS KstHabenL2, kh.bezeichnung2 AS KstHabenL3, kh.bezeichnung3 AS KstHabenL4,
       e.*,
       s.Key_MaStelle AS JobKey, st.kuerzel AS JobShort, st.Bezeichnung0 AS JobL1, st.Bezeichnung1 AS JobL2, st.Bezeichnung2 AS JobL3, st.Bezeichnung3 AS JobL4,
       s.Vorgabe_Stelle AS JobIsDefault, s.Stelle_Aktiv AS JobActive,
       s.FK_Funktion AS JobPositionKey, fu.kuerzel AS JobPositionShort,
       fu.Bezeichnung0 AS JobPositionL1, fu.Bezeichnung1 AS JobPositionL2, fu.Bezeichnung2 AS JobPositionL3, fu.Bezeichnung3 AS JobPositionL4,
       s.FK_FFunktion AS JobHeadPositionKey, ff.kuerzel AS JobHeadPositionShort,
       ff.Bezeichnung0 AS JobHeadPositionL1, ff.Bezeichnung1 AS JobHeadPositionL2, ff.Bezeichnung2 AS JobHeadPositionL3, ff.Bezeichnung3 AS JobHeadPositionL4,
       s.FK_Abteilung AS JobDepartmentKey, ab.kuerzel AS JobDepartmentNr,
       ab.Bezeichnung0 AS JobDepartmentL1, ab.Bezeichnung1 AS JobDepartmentL2, ab.Bezeichnung2 AS JobDepartmentL3, ab.Bezeichnung3 AS JobDepartmentL4,
       NULL AS JobWorkCityKey, NULL AS JobWorkZip, NULL AS JobWorkCity, NULL AS JobWorkState, NULL AS JobWorkZipCountry, NULL AS JobWorkAddress,
       s.ArbeitsortZusatz AS JobWorkAddition,
       s.Stelle_Eintritt AS JobEntranceDate, s.Stelle_Austritt AS JobLeaveDate, s.Stelle_Pensum AS JobWorkload,
       s.Info1 AS JobInfoField1, s.Info2 AS JobInfoField2, s.Info3 AS JobInfoField3, s.Info4 AS JobInfoField4, s.Info5 AS JobInfoField5,
       s.Info6 AS JobInfoField6, s.Info7 AS JobInfoField7, s.Info8 AS JobInfoField8, s.Info9 AS JobInfoField9, s.Info10 AS JobInfoField10,
       s.ErfasstAm AS JobRegisteredAt, s.ErfasstVon AS JobRegisteredFrom, s.ModifiziertAm AS JobModifiedAt, s.ModifiziertVon AS JobModifiedFrom,
       s.nettoberechnung AS JobNetCalculation, s.nettoschluessel AS JobNetKey, s.nettobetrag AS JobNetAmount,
       s.fk_einstufung AS JobClassificationKey, es.kuerzel AS JobClassificationShortName,
       es.bezeichnung0 AS JobClassificationL1, es.bezeichnung1 AS JobClassificationL2, es.bezeichnung2 AS JobClassificationL3, es.bezeichnung3 AS JobClassificationL4,
       es.jahreslohn AS JobClassificationYearSalary, CASE WHEN s.StelleSortierung = 1 THEN 1 ELSE 0 END AS JobMajorJob, s.StelleSortierung AS JobSort, s.Jahreslohn AS JobYearSalary,
       ll.key_Lohnlauf AS ParRunKey, ll.erfasstVon AS ParRunCreateUserName, ll.erfasstAm AS ParRunCreateDate, ll.abrechnungsdatum AS ParRunDate,
       ll.betrifftdatum AS ParRunCorrDate, ll.unterschriftsdatum AS ParRunSignDate, ll.valutadatum AS ParRunChargeDate, ll.fibudatum AS ParRunAccountingDate,
       NULL AS PersonMutationDefaultDate, ll.berechnet_von AS ParRunUserName, ll.berechnet_am AS ParRunSystemDate,
       NULL AS ParRunAffixUserName, NULL AS ParRunAffixDate, NULL AS ParYearAffixUserName, NULL AS ParYearAffixDate,
       ll.aktiv AS ParRunIsActiv, ll.gesperrt AS ParRunIsLocked, NULL AS ParRunDiffCode,
       la.Key_Lohnart AS SalCodeKey, la.Loa_Nr AS SalCodeNo,
       la.bezeichnung0 AS SalCodeCaptionL1, la.bezeichnung1 AS SalCodeCaptionL2, la.bezeichnung2 AS SalCodeCaptionL3, la.bezeichnung3 AS SalCodeCaptionL4,
       la.loblasummierung AS SalCodeSalaryStatementSum, NULL AS SalCodeSalaryStatementUnit, NULL AS SalCodeSalaryStatementRate, la.b_unsichtbar AS SalCodeInvisible,
       jf.datum AS AccDate, jf.Fixiert AS AccFixed, jf.Exportiert AS AccExported, jf.errorcode AS AccErrorCode, jf.buchungstext AS AccDescription,
       jf.FK_Sicht3Haben AS View3HabenKey, v3h.kstnr AS View3HabenNo,
       v3h.bezeichnung0 AS View3HabenL1, v3h.bezeichnung1 AS View3HabenL2, v3h.bezeichnung2 AS View3HabenL3, v3h.bezeichnung3 AS View3HabenL4,
       jf.FK_Sicht3Soll AS View3SollKey, v3s.kstnr AS View3SollNo,
       v3s.bezeichnung0 AS View3SollL1, v3s.bezeichnung1 AS View3SollL2, v3s.bezeichnung2 AS View3SollL3, v3s.bezeichnung3 AS View3SollL4,
       jf.FK_Sicht4Haben AS View4HabenKey, v4h.kstnr AS View4HabenNo,
       v4h.bezeichnung0 AS View4HabenL1, v4h.bezeichnung1 AS View4HabenL2, v4h.bezeichnung2 AS View4HabenL3, v4h.bezeichnung3 AS View4HabenL4,
       jf.FK_Sicht4Soll AS View4SollKey, v4s.kstnr AS View4SollNo,
       v4s.bezeichnung0 AS View4SollL1, v4s.bezeichnung1 AS View4SollL2, v4s.bezeichnung2 AS View4SollL3, v4s.bezeichnung3 AS View4SollL4,
       jf.Sicht3WertSoll AS View3SollValue, jf.Sicht3WertHaben AS View3HabenValue, jf.Sicht4WertSoll AS View4SollValue, jf.Sicht4WertHaben AS View4HabenValue,
       jf.SHFaktor AS SHFaktor, fs.s3aktiv AS FibuSollView3Active, fs.s4aktiv AS FibuSollView4Active, fh.s3aktiv AS FibuHabenView3Active, fh.s4aktiv AS FibuHabenView4Active
FROM sal_jahrfibu jf
INNER JOIN sal_jahr j ON j.Key_Jahr = jf.FK_Jahr
INNER JOIN sal_firmaLohnlaeufe ll ON ll.key_Lohnlauf = j.FK_LohnLauf
INNER JOIN sal_vrEmpl e ON e.EmplKey = j.FK_Pers
LEFT JOIN sal_xxmitarbeiterstelle s ON s.Key_MaStelle = jf.FK_PersStelle
LEFT JOIN sal_Stellen st ON st.Key_Stelle = s.FK_Stelle
LEFT JOIN sal_funktionen fu ON fu.Key_Funktion = s.FK_Funktion
LEFT JOIN sal_fuehrungsfunktionen ff ON ff.Key_FFunktion = s.FK_FFunktion
LEFT JOIN sal_abteilungen ab ON ab.key_abteilung = s.FK_Abteilung
LEFT JOIN sal_einstufungen es ON es.key_einstufung = s.fk_einstufung
LEFT JOIN sal_lohnarten la ON la.Key_Lohnart = jf.FK_Lohnart AND la.FK_Firma = jf.FK_Firma
LEFT JOIN sal_fibukonto fs ON fs.key_konto = jf.FK_FibuSoll AND fs.fk_lohnlauf = j.FK_LohnLauf
LEFT JOIN sal_fibukonto fh ON fh.key_konto = jf.FK_FibuHaben AND fh.fk_lohnlauf = j.FK_LohnLauf
LEFT JOIN sal_kostenstellen ks ON ks.key_kst = jf.fk_kstnrsoll AND ks.fk_lohnlauf = j.FK_LohnLauf
LEFT JOIN sal_kostenstellen kh ON kh.key_kst = jf.fk_kstnrhaben AND kh.fk_lohnlauf = j.FK_LohnLauf
LEFT JOIN sal_kstsichtweisen v3s ON v3s.key_kst = jf.FK_Sicht3Soll AND v3s.fk_lohnlauf = j.FK_LohnLauf
LEFT JOIN sal_kstsichtweisen v3h ON v3h.key_kst = jf.FK_Sicht3Haben AND v3h.fk_lohnlauf = j.FK_LohnLauf
LEFT JOIN sal_kstsichtweisen v4s ON v4s.key_kst = jf.FK_Sicht4Soll AND v4s.fk_lohnlauf = j.FK_LohnLauf
LEFT JOIN sal_kstsichtweisen v4h ON v4h.key_kst = jf.FK_Sicht4Haben AND v4h.fk_lohnlauf = j.FK_LohnLauf;

-- The position columns (Job*) that the report views share: position, function, leading function, department,
-- classification, entry and exit, workload and the position's own fields. No table of this schema holds a
-- workplace per position (the BUR workplace is linked by sal_burstelle, which the payslip query joins itself):
-- JobWorkCityKey, JobWorkZip, JobWorkCity, JobWorkState, JobWorkZipCountry and JobWorkAddress are NULL.
CREATE OR REPLACE VIEW sal_vrJob AS
SELECT s.Key_MaStelle AS JobKey, st.kuerzel AS JobShort, st.Bezeichnung0 AS JobL1, st.Bezeichnung1 AS JobL2, st.Bezeichnung2 AS JobL3, st.Bezeichnung3 AS JobL4,
       s.Vorgabe_Stelle AS JobIsDefault, s.Stelle_Aktiv AS JobActive,
       s.FK_Funktion AS JobPositionKey, fu.kuerzel AS JobPositionShort,
       fu.Bezeichnung0 AS JobPositionL1, fu.Bezeichnung1 AS JobPositionL2, fu.Bezeichnung2 AS JobPositionL3, fu.Bezeichnung3 AS JobPositionL4,
       s.FK_FFunktion AS JobHeadPositionKey, ff.kuerzel AS JobHeadPositionShort,
       ff.Bezeichnung0 AS JobHeadPositionL1, ff.Bezeichnung1 AS JobHeadPositionL2, ff.Bezeichnung2 AS JobHeadPositionL3, ff.Bezeichnung3 AS JobHeadPositionL4,
       s.FK_Abteilung AS JobDepartmentKey, ab.kuerzel AS JobDepartmentNr,
       ab.Bezeichnung0 AS JobDepartmentL1, ab.Bezeichnung1 AS JobDepartmentL2, ab.Bezeichnung2 AS JobDepartmentL3, ab.Bezeichnung3 AS JobDepartmentL4,
       NULL AS JobWorkCityKey, NULL AS JobWorkZip, NULL AS JobWorkCity, NULL AS JobWorkState, NULL AS JobWorkZipCountry, NULL AS JobWorkAddress,
       s.ArbeitsortZusatz AS JobWorkAddition,
       s.Stelle_Eintritt AS JobEntranceDate, s.Stelle_Austritt AS JobLeaveDate, s.Stelle_Pensum AS JobWorkload,
       s.Info1 AS JobInfoField1, s.Info2 AS JobInfoField2, s.Info3 AS JobInfoField3, s.Info4 AS JobInfoField4, s.Info5 AS JobInfoField5,
       s.Info6 AS JobInfoField6, s.Info7 AS JobInfoField7, s.Info8 AS JobInfoField8, s.Info9 AS JobInfoField9, s.Info10 AS JobInfoField10,
       s.ErfasstAm AS JobRegisteredAt, s.ErfasstVon AS JobRegisteredFrom, s.ModifiziertAm AS JobModifiedAt, s.ModifiziertVon AS JobModifiedFrom,
       s.nettoberechnung AS JobNetCalculation, s.nettoschluessel AS JobNetKey, s.nettobetrag AS JobNetAmount,
       s.fk_einstufung AS JobClassificationKey, es.kuerzel AS JobClassificationShortName,
       es.bezeichnung0 AS JobClassificationL1, es.bezeichnung1 AS JobClassificationL2, es.bezeichnung2 AS JobClassificationL3, es.bezeichnung3 AS JobClassificationL4,
       es.jahreslohn AS JobClassificationYearSalary, CASE WHEN s.StelleSortierung = 1 THEN 1 ELSE 0 END AS JobMajorJob, s.StelleSortierung AS JobSort, s.Jahreslohn AS JobYearSalary
FROM sal_xxmitarbeiterstelle s
LEFT JOIN sal_Stellen st ON st.Key_Stelle = s.FK_Stelle
LEFT JOIN sal_funktionen fu ON fu.Key_Funktion = s.FK_Funktion
LEFT JOIN sal_fuehrungsfunktionen ff ON ff.Key_FFunktion = s.FK_FFunktion
LEFT JOIN sal_abteilungen ab ON ab.key_abteilung = s.FK_Abteilung
LEFT JOIN sal_einstufungen es ON es.key_einstufung = s.fk_einstufung;

-- The run columns (ParRun*) that the report views share. The fixing of a run or a year by a user, the mutation
-- default date and a difference code are held by no column of sal_firmaLohnlaeufe: PersonMutationDefaultDate,
-- ParRunAffixUserName, ParRunAffixDate, ParYearAffixUserName, ParYearAffixDate and ParRunDiffCode are NULL.
CREATE OR REPLACE VIEW sal_vrRun AS
SELECT ll.key_Lohnlauf AS ParRunKey, ll.erfasstVon AS ParRunCreateUserName, ll.erfasstAm AS ParRunCreateDate, ll.abrechnungsdatum AS ParRunDate,
       ll.betrifftdatum AS ParRunCorrDate, ll.unterschriftsdatum AS ParRunSignDate, ll.valutadatum AS ParRunChargeDate, ll.fibudatum AS ParRunAccountingDate,
       NULL AS PersonMutationDefaultDate, ll.berechnet_von AS ParRunUserName, ll.berechnet_am AS ParRunSystemDate,
       NULL AS ParRunAffixUserName, NULL AS ParRunAffixDate, NULL AS ParYearAffixUserName, NULL AS ParYearAffixDate,
       ll.aktiv AS ParRunIsActiv, ll.gesperrt AS ParRunIsLocked, NULL AS ParRunDiffCode
FROM sal_firmaLohnlaeufe ll;

-- Payouts: each payout of a run (sal_jahrauszahlung), which keeps the employee's, the beneficiary's, the bank's and
-- the firm account's data as they were when the payout was prepared, with the run. The queries take FK_Sprache
-- from sal_mitarbeiter.
CREATE OR REPLACE VIEW sal_vrPAO00100 AS
SELECT z.fk_firma AS FK_Firma, z.fk_lohnlauf AS PayrollRunKey, z.fk_mitarbeiter AS PayoffEmplKey, z.auszahlungsprioritaet AS PayOffPriority,
       z.auszahlungstyp AS PayOffType, z.dtaart AS PayOffDta, z.gutschriftsanzeige AS PayOffDtaCreditReport,
       z.kontonr AS PayOffAccountNo, z.clearingnr AS PayOffClearingNo, z.bankname AS PayOffBankname, z.bankort AS PayOffBankCity, z.bankplz AS PayOffBankZip,
       z.betrag AS PayOffAmount, z.auszahlungsart AS PayOffSort, z.fixbetrag AS PayOffFixAmount, z.vondatum AS PayOffValidFrom, z.bisdatum AS PayOffValidTo,
       z.firma_auszahlungstyp AS ClientPayoffType, z.firma_kontonr AS ClientPayoffAccountNo, z.firma_clearingnr AS ClientPayoffClearingNo,
       z.firma_bankname AS ClientPayoffBankname, z.firma_waehrung1 AS ClientPayoffCurrencyL1, z.firma_waehrung2 AS ClientPayoffCurrencyL2,
       z.firma_waehrung3 AS ClientPayoffCurrencyL3, z.firma_waehrung4 AS ClientPayoffCurrencyL4, z.firma_kurzwaehrung AS ClientPayoffShortCurrency,
       z.firma_bezeichnung AS ClientCaption, z.firma_strasse AS ClientStreet, z.firma_plz AS ClientZip, z.firma_ort AS ClientCity,
       z.beguenstigter AS PayoffBeneficiary, z.beguenstigter_anrede1 AS PayoffBeneficiarySalutationL1, z.beguenstigter_anrede2 AS PayoffBeneficiarySalutationL2,
       z.beguenstigter_anrede3 AS PayoffBeneficiarySalutationL3, z.beguenstigter_anrede4 AS PayoffBeneficiarySalutationL4,
       z.beguenstigter_name AS PayoffBeneficiaryName, z.beguenstigter_vorname AS PayoffBeneficiaryFirstName, z.beguenstigter_zusatz AS PayoffBeneficiaryAddition,
       CONCAT_WS(' ', z.beguenstigter_strasse, z.beguenstigter_houseNr) AS PayoffBeneficiaryAddress, z.beguenstigter_dtatext AS PayoffBeneficiaryDtaText,
       z.beguenstigter_plz AS PayoffBeneficiaryZip, z.beguenstigter_ort AS PayoffBeneficiaryCity,
       r.*,
       z.bezahlt AS PayoffPayed, z.zahlungsdatum AS PayoffDate, z.mitarbeiter_name AS PayoffEmplName, z.mitarbeiter_vorname AS PayoffEmplFirstName,
       CONCAT_WS(' ', z.mitarbeiter_strasse, z.mitarbeiter_houseNr) AS PayoffAddress, z.mitarbeiter_plz AS PayoffEmplZip, z.mitarbeiter_ort AS PayoffEmplCity,
       z.mitarbeiter_land AS PayoffEmplCountry, z.mitarbeiter_persnr AS PayoffEmplNo,
       z.firma_prioritaet AS ClientPayoffPriority, z.firma_bankplz AS ClientPayoffBankZip, z.firma_bankort AS ClientPayoffBankCity,
       z.auszahlungs_nr AS ClientPayoffPaymentNo, z.valutadatum AS ClientPayoffValutaDate, z.unterschriftsdatum AS ClientPayoffSignDate,
       z.zahlungs_status AS PayOffPayRollState, z.fixier_status AS PayOffPayRollFixed, z.bankstrasse AS PayoffBankAddress, z.firma_bankstrasse AS ClientPayoffBankAddress
FROM sal_jahrauszahlung z
INNER JOIN sal_vrRun r ON r.ParRunKey = z.fk_lohnlauf;

-- Paid child allowances: each wage-type row of a run (sal_jahr) of a wage type whose yearly evaluation type is the
-- family income supplement (TypJahresAuswertung.FAKEK = 56, the paid family allowances that the salary declaration
-- reports as FAK_CAF_FamilyIncomeSupplement), with the employee's AHV number and the child-allowance canton (the
-- family compensation fund, sal_familienak, as the employee's FAK). The queries take the social insurance number
-- (Militaereinteilung) from sal_mitarbeiter and the firm's data from sal_vrcCLI00100.
CREATE OR REPLACE VIEW sal_vrPER01200 AS
SELECT j.FK_Firma AS FK_Firma, e.EmplKey, e.EmplNo, e.EmplName, e.EmplFirstName, m.AHVNr AS AHVNr, e.EmplEntranceDate, e.EmplLeaveDate,
       j.Betrag AS Amount, fak.bezeichnung AS EmplChildBonusState, j.FK_LohnLauf AS ParRunKey, j.datum AS ParRunDate
FROM sal_jahr j
INNER JOIN sal_lohnarten la ON la.Key_Lohnart = j.FK_Lohnart AND la.FK_Firma = j.FK_Firma
INNER JOIN sal_mitarbeiter m ON m.key_mitarbeiter = j.FK_Pers
INNER JOIN sal_vrEmpl e ON e.EmplKey = j.FK_Pers
LEFT JOIN sal_familienak fak ON fak.key_familienak = m.FK_FAK
WHERE la.TypJahresAuswertung = 56;

-- Anniversaries: each employee with the entry date, the years of service that the entry's anniversary in the current
-- year completes and the month of that anniversary, and the payslip address. The queries take the firm's data from
-- sal_vrcCLI00100.
CREATE OR REPLACE VIEW sal_vrcPER00400 AS
SELECT e.EmplKey, m.FK_Firma AS FK_Firma, e.EmplNo, e.EmplShortName, e.EmplName, e.EmplFirstName, e.EmplAddress AS EmplStreet, e.EmplZIP, e.EmplCity,
       e.EmplEMail, e.EmplEntranceDate, YEAR(CURDATE()) - YEAR(e.EmplEntranceDate) AS EmplYearsOfService, MONTH(e.EmplEntranceDate) AS EmplAnniversaryMonth,
       e.EmplLeaveDate, e.EmplTechnicalEntrance
FROM sal_mitarbeiter m
INNER JOIN sal_vrEmpl e ON e.EmplKey = m.key_mitarbeiter;

-- Wage types: the master data of each wage type (sal_lohnarten). The queries join sal_lohnarten themselves and take
-- b_pflichtuvgz, b_BVGRueck, FaktorBVG, QSTKorr, StatistikKuerzel, b_basislohnart and Standard from it, and the
-- firm's data from sal_vrcCLI00100. A wage type's own bases (sal_lohnartenindividuellebasen) are any number of rows,
-- none of them numbered 1 to 3, and no column holds the payslip's unit and rate flags as text:
-- SalCodeSalBase1, SalCodeSalBase2, SalCodeSalBase3, SalCodeSalaryStatementUnit and SalCodeSalaryStatementRate are NULL.
CREATE OR REPLACE VIEW sal_vrcSAL00400 AS
SELECT la.FK_Firma AS FK_Firma, la.Key_Lohnart AS SalCodeKey, la.Loa_Nr AS SalCodeNo,
       la.bezeichnung0 AS SalCodeCaptionL1, la.bezeichnung1 AS SalCodeCaptionL2, la.bezeichnung2 AS SalCodeCaptionL3, la.bezeichnung3 AS SalCodeCaptionL4,
       la.loastatus AS SalCodeStatus, la.b_pflichtahv AS SalCodeRequiringAHV, la.b_pflichtalv AS SalCodeRequiringALV, la.b_pflichtsuva AS SalCodeRequiringSUVA,
       la.b_pflichtsteuer AS SalCodeRequiringTax, la.b_pflichtktg AS SalCodeRequiringKTG, la.b_pflichtkk AS SalCodeRequiringKK,
       la.b_pflichtbvg AS SalCodeRequiringBVG, la.b_pflichtpk AS SalCodeRequiringPK,
       NULL AS SalCodeSalBase1, NULL AS SalCodeSalBase2, NULL AS SalCodeSalBase3,
       la.rundung AS SalCodeRounding, la.b_mehrfacheingabe AS SalCodeMultipleInput, la.aufabrundungsdelta AS SalCodeRoundingValue,
       la.b_betrag AS SalCodeAmount, la.b_abzug AS SalCodeDeduction, la.b_kumulativ AS SalCodeCumulatively, la.b_nichtrechnen AS SalCodeNotCalculate,
       la.b_leistdritter AS SalCodeBenefitThird, la.b_hilfslohnart AS SalCodeHelpSalCode, la.b_unsichtbar AS SalCodeInvisible,
       la.b_immersichtbar AS SalCodeAlwaysVisible, la.b_vorgabe AS SalCodeDefault, la.b_netto AS SalCodeNetUpCount, la.fk_aufrechloa AS SalCodeNetUpCountSalCode,
       la.d_genauigkeit AS SalCodeNetUpCountExactness, la.d_anzrep AS SalCodeNetUpCountRepetitions,
       la.b_einheitenable AS SalCodeUnitCorrectable, la.b_ansatzenable AS SalCodeRateCorrectable,
       la.memo0 AS SalCodeDescription, la.einheit AS SalCodeUnit, la.verbuchungsformel AS SalCodePostingFormula, la.ansatz AS SalCodeRate,
       la.loblaeinheitbezeichnung0 AS SalCodeUnitSalaryStatement, la.loblaansatzbezeichnung0 AS SalCodeRateSalaryStatement,
       la.lc_individuell AS SalCodeLcIndividually,
       la.lc_feld1 AS SalCodeLcField1, la.lc_operator1 AS SalCodeLcOperator1, la.lc_sollwert1 AS SalCodeLcValue1, la.lcverknuepfung1u2 AS SalCodeLcRelationship1u2,
       la.lc_feld2 AS SalCodeLcField2, la.lc_operator2 AS SalCodeLcOperator2, la.lc_sollwert2 AS SalCodeLcValue2,
       la.lc_feld3 AS SalCodeLcField3, la.lc_operator3 AS SalCodeLcOperator3, la.lc_sollwert3 AS SalCodeLcValue3, la.lcverknuepfung3u4 AS SalCodeLcRelationship3u4,
       la.lc_feld4 AS SalCodeLcField4, la.lc_operator4 AS SalCodeLcOperator4, la.lc_sollwert4 AS SalCodeLcValue4,
       la.lcverknuepfungstelle AS SalCodeRelationshipJob, la.lcverknuepfungindividuell AS SalCodeRelationshipIndividual,
       la.lc_verbuchen_pers AS SalCodePostingInEmpl, la.loblasummierung AS SalCodeSalaryStatementSum,
       NULL AS SalCodeSalaryStatementUnit, NULL AS SalCodeSalaryStatementRate
FROM sal_lohnarten la;

-- Ledger balances: each row of a run's account assignment (sal_jahrfibu) once on its debit side (SHTyp 'S': the
-- debit account, cost centre and views 3 and 4) and once on its credit side ('H'), each with the row's amount, with
-- the employee, the position, the run and the wage type. The queries take the firm's data from sal_vrcCLI00100.
CREATE OR REPLACE VIEW sal_vrACC01500 AS
SELECT jf.FK_Firma AS FK_Firma, CASE sh.SHTyp WHEN 'S' THEN jf.FK_FibuSoll ELSE jf.FK_FibuHaben END AS FibuKey, jf.Betrag AS Amount,
       CASE sh.SHTyp WHEN 'S' THEN jf.fk_kstnrsoll ELSE jf.fk_kstnrhaben END AS KstKey,
       f.fibukontonr AS FibuNo, f.bezeichnung0 AS FibuL1, f.bezeichnung1 AS FibuL2, f.bezeichnung2 AS FibuL3, f.bezeichnung3 AS FibuL4,
       k.kstnr AS KstNo, k.bezeichnung0 AS KstL1, k.bezeichnung1 AS KstL2, k.bezeichnung2 AS KstL3, k.bezeichnung3 AS KstL4,
       e.*, jb.*, r.*,
       la.Key_Lohnart AS SalCodeKey, la.Loa_Nr AS SalCodeNo,
       la.bezeichnung0 AS SalCodeCaptionL1, la.bezeichnung1 AS SalCodeCaptionL2, la.bezeichnung2 AS SalCodeCaptionL3, la.bezeichnung3 AS SalCodeCaptionL4,
       la.loblasummierung AS SalCodeSalaryStatementSum, NULL AS SalCodeSalaryStatementUnit, NULL AS SalCodeSalaryStatementRate, la.b_unsichtbar AS SalCodeInvisible,
       jf.datum AS AccDate, jf.Fixiert AS AccFixed, jf.Exportiert AS AccExported, jf.errorcode AS AccErrorCode, jf.buchungstext AS AccDescription,
       CASE sh.SHTyp WHEN 'S' THEN jf.FK_Sicht3Soll ELSE jf.FK_Sicht3Haben END AS View3Key, v3.kstnr AS View3No,
       v3.bezeichnung0 AS View3L1, v3.bezeichnung1 AS View3L2, v3.bezeichnung2 AS View3L3, v3.bezeichnung3 AS View3L4,
       CASE sh.SHTyp WHEN 'S' THEN jf.FK_Sicht4Soll ELSE jf.FK_Sicht4Haben END AS View4Key, v4.kstnr AS View4No,
       v4.bezeichnung0 AS View4L1, v4.bezeichnung1 AS View4L2, v4.bezeichnung2 AS View4L3, v4.bezeichnung3 AS View4L4,
       CASE sh.SHTyp WHEN 'S' THEN jf.Sicht3WertSoll ELSE jf.Sicht3WertHaben END AS View3Value,
       CASE sh.SHTyp WHEN 'S' THEN jf.Sicht4WertSoll ELSE jf.Sicht4WertHaben END AS View4Value,
       jf.SHFaktor AS SHFaktor, f.s3aktiv AS FibuView3Active, f.s4aktiv AS FibuView4Active, sh.SHTyp AS SHTyp
FROM sal_jahrfibu jf
CROSS JOIN (SELECT 'S' AS SHTyp UNION ALL SELECT 'H') sh
INNER JOIN sal_jahr j ON j.Key_Jahr = jf.FK_Jahr
INNER JOIN sal_vrRun r ON r.ParRunKey = j.FK_LohnLauf
INNER JOIN sal_vrEmpl e ON e.EmplKey = j.FK_Pers
LEFT JOIN sal_vrJob jb ON jb.JobKey = jf.FK_PersStelle
LEFT JOIN sal_lohnarten la ON la.Key_Lohnart = jf.FK_Lohnart AND la.FK_Firma = jf.FK_Firma
LEFT JOIN sal_fibukonto f ON f.key_konto = CASE sh.SHTyp WHEN 'S' THEN jf.FK_FibuSoll ELSE jf.FK_FibuHaben END AND f.fk_lohnlauf = j.FK_LohnLauf
LEFT JOIN sal_kostenstellen k ON k.key_kst = CASE sh.SHTyp WHEN 'S' THEN jf.fk_kstnrsoll ELSE jf.fk_kstnrhaben END AND k.fk_lohnlauf = j.FK_LohnLauf
LEFT JOIN sal_kstsichtweisen v3 ON v3.key_kst = CASE sh.SHTyp WHEN 'S' THEN jf.FK_Sicht3Soll ELSE jf.FK_Sicht3Haben END AND v3.fk_lohnlauf = j.FK_LohnLauf
LEFT JOIN sal_kstsichtweisen v4 ON v4.key_kst = CASE sh.SHTyp WHEN 'S' THEN jf.FK_Sicht4Soll ELSE jf.FK_Sicht4Haben END AND v4.fk_lohnlauf = j.FK_LohnLauf;

-- Wage types by account and cost centre: each row of a run's account assignment (sal_jahrfibu) with the amount of
-- its wage-type row (sal_jahr) on the positive or the negative side, the totals of the run's rows of that wage type
-- on each side, the posted amount, the accounts, cost centres and views 3 and 4, the employee's main cost centre in
-- the run (sal_kstverteilung.stammkst, as the pre-entry query joins it) and the wage type's accounting setup of the
-- run (sal_fibuconfigloa). The queries take the firm's data from sal_vrcCLI00100. What a wage type's "departure"
-- is, no column says: SalCodeDeparture is NULL.
CREATE OR REPLACE VIEW sal_vrACC00300 AS
SELECT jf.FK_Firma AS FK_Firma, j.FK_LohnLauf AS ParRunKey, j.FK_LohnPeriode AS ParPeriodeKey, jf.FK_PersStelle AS JobKey, j.FK_Pers AS EmplKey,
       jf.FK_Lohnart AS SalCodeKey, jf.fk_kstnrsoll AS KstSollKey, jf.fk_kstnrhaben AS KstHabenKey, jf.FK_FibuSoll AS FibuSollKey, jf.FK_FibuHaben AS FibuHabenKey,
       CASE WHEN j.Betrag > 0 THEN j.Betrag ELSE 0 END AS AmountYearPositiv, CASE WHEN j.Betrag < 0 THEN j.Betrag ELSE 0 END AS AmountYearNegativ,
       jf.Betrag AS AmountAcc, m.Name AS EmplName, m.Vorname AS EmplFirstName, m.PersNr AS EmplNo, s.StelleSortierung AS JobSortKey,
       mk.kstnr AS EmplMasterKstNo, mk.bezeichnung0 AS EmplMasterKstL1, mk.bezeichnung1 AS EmplMasterKstL2, mk.bezeichnung2 AS EmplMasterKstL3, mk.bezeichnung3 AS EmplMasterKstL4,
       la.bezeichnung0 AS SalCodeL1, la.bezeichnung1 AS SalCodeL2, la.bezeichnung2 AS SalCodeL3, la.bezeichnung3 AS SalCodeL4,
       fs.fibukontonr AS FibuSollNo, fs.bezeichnung0 AS FibuSollL1, fs.bezeichnung1 AS FibuSollL2, fs.bezeichnung2 AS FibuSollL3, fs.bezeichnung3 AS FibuSollL4,
       fh.fibukontonr AS FibuHabenNo, fh.bezeichnung0 AS FibuHabenL1, fh.bezeichnung1 AS FibuHabenL2, fh.bezeichnung2 AS FibuHabenL3, fh.bezeichnung3 AS FibuHabenL4,
       ks.kstnr AS KstSollNo, ks.bezeichnung0 AS KstSollL1, ks.bezeichnung1 AS KstSollL2, ks.bezeichnung2 AS KstSollL3, ks.bezeichnung3 AS KstSollL4,
       fu.Bezeichnung0 AS JobPositionL1, fu.Bezeichnung1 AS JobPositionL2, fu.Bezeichnung2 AS JobPositionL3, fu.Bezeichnung3 AS JobPositionL4,
       fs.kstaktiv AS FibuSollKstActive, fh.kstaktiv AS FibuHabenKstActive,
       kh.kstnr AS KstHabenNo, kh.bezeichnung0 AS KstHabenL1, kh.bezeichnung1 AS KstHabenL2, kh.bezeichnung2 AS KstHabenL3, kh.bezeichnung3 AS KstHabenL4,
       NULL AS SalCodeDeparture, cl.kontierung AS SalCodeAccounted, cl.fk_fibusoll AS SalCodeDefaultSoll, cl.fk_fibuhaben AS SalCodeDefaultHaben,
       cl.verteil_typ AS SalCodeSplitType, cl.fix_auf_kst AS SalCodeConstCostCenter,
       t.AmountYearTotalPositiv, t.AmountYearTotalNegativ,
       jf.datum AS AccDate, jf.Fixiert AS AccFixed, jf.Exportiert AS AccExported, jf.errorcode AS AccErrorCode, jf.buchungstext AS AccDescription,
       jf.FK_Sicht3Haben AS View3HabenKey, v3h.kstnr AS View3HabenNo,
       v3h.bezeichnung0 AS View3HabenL1, v3h.bezeichnung1 AS View3HabenL2, v3h.bezeichnung2 AS View3HabenL3, v3h.bezeichnung3 AS View3HabenL4,
       jf.FK_Sicht3Soll AS View3SollKey, v3s.kstnr AS View3SollNo,
       v3s.bezeichnung0 AS View3SollL1, v3s.bezeichnung1 AS View3SollL2, v3s.bezeichnung2 AS View3SollL3, v3s.bezeichnung3 AS View3SollL4,
       jf.FK_Sicht4Haben AS View4HabenKey, v4h.kstnr AS View4HabenNo,
       v4h.bezeichnung0 AS View4HabenL1, v4h.bezeichnung1 AS View4HabenL2, v4h.bezeichnung2 AS View4HabenL3, v4h.bezeichnung3 AS View4HabenL4,
       jf.FK_Sicht4Soll AS View4SollKey, v4s.kstnr AS View4SollNo,
       v4s.bezeichnung0 AS View4SollL1, v4s.bezeichnung1 AS View4SollL2, v4s.bezeichnung2 AS View4SollL3, v4s.bezeichnung3 AS View4SollL4,
       jf.Sicht3WertSoll AS View3SollValue, jf.Sicht3WertHaben AS View3HabenValue, jf.Sicht4WertSoll AS View4SollValue, jf.Sicht4WertHaben AS View4HabenValue,
       jf.SHFaktor AS SHFaktor, fs.s3aktiv AS FibuSollView3Active, fs.s4aktiv AS FibuSollView4Active, fh.s3aktiv AS FibuHabenView3Active, fh.s4aktiv AS FibuHabenView4Active
FROM sal_jahrfibu jf
INNER JOIN sal_jahr j ON j.Key_Jahr = jf.FK_Jahr
INNER JOIN sal_mitarbeiter m ON m.key_mitarbeiter = j.FK_Pers
INNER JOIN (SELECT FK_LohnLauf, FK_Lohnart, SUM(CASE WHEN Betrag > 0 THEN Betrag ELSE 0 END) AS AmountYearTotalPositiv,
                   SUM(CASE WHEN Betrag < 0 THEN Betrag ELSE 0 END) AS AmountYearTotalNegativ
            FROM sal_jahr GROUP BY FK_LohnLauf, FK_Lohnart) t ON t.FK_LohnLauf = j.FK_LohnLauf AND t.FK_Lohnart = j.FK_Lohnart
LEFT JOIN sal_xxmitarbeiterstelle s ON s.Key_MaStelle = jf.FK_PersStelle
LEFT JOIN sal_funktionen fu ON fu.Key_Funktion = s.FK_Funktion
LEFT JOIN sal_kstverteilung kv ON kv.fk_stelle = jf.FK_PersStelle AND kv.stammkst = 1 AND kv.fk_lohnlauf = j.FK_LohnLauf
LEFT JOIN sal_kostenstellen mk ON mk.key_kst = kv.fk_kst AND mk.fk_lohnlauf = j.FK_LohnLauf
LEFT JOIN sal_lohnarten la ON la.Key_Lohnart = jf.FK_Lohnart AND la.FK_Firma = jf.FK_Firma
LEFT JOIN sal_fibuconfigloa cl ON cl.fk_config = jf.FK_KonfigFibu AND cl.fk_loa = jf.FK_Lohnart
LEFT JOIN sal_fibukonto fs ON fs.key_konto = jf.FK_FibuSoll AND fs.fk_lohnlauf = j.FK_LohnLauf
LEFT JOIN sal_fibukonto fh ON fh.key_konto = jf.FK_FibuHaben AND fh.fk_lohnlauf = j.FK_LohnLauf
LEFT JOIN sal_kostenstellen ks ON ks.key_kst = jf.fk_kstnrsoll AND ks.fk_lohnlauf = j.FK_LohnLauf
LEFT JOIN sal_kostenstellen kh ON kh.key_kst = jf.fk_kstnrhaben AND kh.fk_lohnlauf = j.FK_LohnLauf
LEFT JOIN sal_kstsichtweisen v3s ON v3s.key_kst = jf.FK_Sicht3Soll AND v3s.fk_lohnlauf = j.FK_LohnLauf
LEFT JOIN sal_kstsichtweisen v3h ON v3h.key_kst = jf.FK_Sicht3Haben AND v3h.fk_lohnlauf = j.FK_LohnLauf
LEFT JOIN sal_kstsichtweisen v4s ON v4s.key_kst = jf.FK_Sicht4Soll AND v4s.fk_lohnlauf = j.FK_LohnLauf
LEFT JOIN sal_kstsichtweisen v4h ON v4h.key_kst = jf.FK_Sicht4Haben AND v4h.fk_lohnlauf = j.FK_LohnLauf;

-- Payslip: each wage-type row of a run (sal_jahr) with unit, rate and amount, the wage type's payslip texts, blanks,
-- factors and decimals, the employee, the run, the run's payslip remarks for the firm, the employee and the position
-- (sal_lohnblattbemerkungen, by the key that each row sets, as LohnblattBemerkungen reads them; the text of the
-- first language, Bemerkung0; "fix" is immeranzeigen) and the additional
-- line of the pre-entry the row was calculated from. The query takes the workplace from sal_bur, the position's exit
-- date from sal_xxmitarbeiterstelle and the firm's data from sal_vrcCLI00100.
CREATE OR REPLACE VIEW sal_vrPAR00800 AS
SELECT j.FK_Firma AS FK_Firma, j.Key_Jahr AS SalaryStatementKey, j.Einheit AS SalaryStatementUnit, j.Ansatz AS SalaryStatementRate, j.Betrag AS SalaryStatementAmount,
       j.datum AS SalaryStatementInvoiceDate, j.FK_Lohnart AS SalCodeKey, la.Loa_Nr AS SalCodeNo,
       la.bezeichnung0 AS SalCodeCaptionL1, la.bezeichnung1 AS SalCodeCaptionL2, la.bezeichnung2 AS SalCodeCaptionL3, la.bezeichnung3 AS SalCodeCaptionL4,
       la.loblaeinheitbezeichnung0 AS SalCodeSalStatUnitL1, la.loblaeinheitbezeichnung1 AS SalCodeSalStatUnitL2,
       la.loblaeinheitbezeichnung2 AS SalCodeSalStatUnitL3, la.loblaeinheitbezeichnung3 AS SalCodeSalStatUnitL4,
       la.loblaeinheitblank AS SalCodeSalStatUnitEmpty, la.loblaeinheitfaktor AS SalCodeSalStatUnitFactor, la.loblaeinheitanzkomma AS SalCodeSalStatUnitComma,
       la.loblaansatzbezeichnung0 AS SalCodeSalStatRateL1, la.loblaansatzbezeichnung1 AS SalCodeSalStatRateL2,
       la.loblaansatzbezeichnung2 AS SalCodeSalStatRateL3, la.loblaansatzbezeichnung3 AS SalCodeSalStatRateL4,
       la.loblaansatzblank AS SalCodeSalStatRateEmpty, la.loblaansatzfaktor AS SalCodeSalStatRateFactor, la.loblaansatzanzkomma AS SalCodeSalStatRateComma,
       la.loblabetragbezeichnung0 AS SalCodeSalStatAmountL1, la.loblabetragbezeichnung1 AS SalCodeSalStatAmountL2,
       la.loblabetragbezeichnung2 AS SalCodeSalStatAmountL3, la.loblabetragbezeichnung3 AS SalCodeSalStatAmountL4,
       la.loblabetragblank AS SalCodeSalStatAmountEmpty, la.loblabetragfaktor AS SalCodeSalStatAmountFactor, la.loblabetraganzkomma AS SalCodeSalStatAmountComma,
       la.b_unsichtbar AS SalCodeInvisible,
       j.FK_LohnLauf AS ParRunKey, ll.valutadatum AS ParRunChargeDate, j.FK_PersStelle AS JobKey,
       e.EmplKey, e.EmplNo, e.EmplTitleL1, e.EmplTitleL2, e.EmplTitleL3, e.EmplTitleL4,
       e.EmplSalutationL1, e.EmplSalutationL2, e.EmplSalutationL3, e.EmplSalutationL4, e.EmplName, e.EmplFirstName, e.EmplShortName,
       e.EmplBirthdate, e.EmplNationalID, e.EmplLanguageKey, e.EmplAddress, e.EmplAddressLine2, e.EmplZIP, e.EmplCity, e.EmplCountry, e.EmplEntranceDate,
       bf.Bemerkung0 AS SalaryStatementMemoClient, bf.immeranzeigen AS SalaryStatementMemoClientFix,
       bm.Bemerkung0 AS SalaryStatementMemoEmpl, bm.immeranzeigen AS SalaryStatementMemoEmplFix,
       bs.Bemerkung0 AS SalaryStatementMemoJob, bs.immeranzeigen AS SalaryStatementMemoJobFix,
       v.Zusatzzeile AS Zusatzzeile
FROM sal_jahr j
INNER JOIN sal_firmaLohnlaeufe ll ON ll.key_Lohnlauf = j.FK_LohnLauf
INNER JOIN sal_vrEmpl e ON e.EmplKey = j.FK_Pers
LEFT JOIN sal_lohnarten la ON la.Key_Lohnart = j.FK_Lohnart AND la.FK_Firma = j.FK_Firma
LEFT JOIN sal_vorerfassung v ON v.key_vorerfassung = j.fk_vorerfassung
LEFT JOIN sal_lohnblattbemerkungen bf ON bf.key_bemerkung = (SELECT MIN(b.key_bemerkung) FROM sal_lohnblattbemerkungen b
          WHERE b.fk_lohnlauf = j.FK_LohnLauf AND b.fk_firma = j.FK_Firma)
LEFT JOIN sal_lohnblattbemerkungen bm ON bm.key_bemerkung = (SELECT MIN(b.key_bemerkung) FROM sal_lohnblattbemerkungen b
          WHERE b.fk_lohnlauf = j.FK_LohnLauf AND b.fk_mitarbeiter = j.FK_Pers)
LEFT JOIN sal_lohnblattbemerkungen bs ON bs.key_bemerkung = (SELECT MIN(b.key_bemerkung) FROM sal_lohnblattbemerkungen b
          WHERE b.fk_lohnlauf = j.FK_LohnLauf AND b.fk_mastelle = j.FK_PersStelle);

-- Differences between two runs: for each pair of runs (A, B) and each employee, position and wage type with a row
-- in either run (sal_jahr), the amounts in A and in B and their difference A - B (the code gives no direction).
-- The queries take the firm's data from sal_vrcCLI00100.
CREATE OR REPLACE VIEW sal_vrPAR00200 AS
SELECT d.FK_Firma, d.ParRunKey_A, d.ParRunKey_B, ra.abrechnungsdatum AS ParRunDate_A, rb.abrechnungsdatum AS ParRunDate_B,
       d.JobAmount_A, d.JobAmount_B, d.JobAmount_A - d.JobAmount_B AS JobAmount_Diff, d.JobKey,
       e.EmplKey, e.EmplNo, e.EmplName, e.EmplFirstName, e.EmplBirthdate,
       d.SalCodeKey, la.Loa_Nr AS SalCodeNo, la.bezeichnung0 AS SalCodeCaptionL1
FROM (SELECT j.FK_Firma, a.key_Lohnlauf AS ParRunKey_A, b.key_Lohnlauf AS ParRunKey_B, j.FK_Pers, j.FK_PersStelle AS JobKey, j.FK_Lohnart AS SalCodeKey,
             SUM(CASE WHEN j.FK_LohnLauf = a.key_Lohnlauf THEN j.Betrag ELSE 0 END) AS JobAmount_A,
             SUM(CASE WHEN j.FK_LohnLauf = b.key_Lohnlauf THEN j.Betrag ELSE 0 END) AS JobAmount_B
      FROM sal_firmaLohnlaeufe a
      CROSS JOIN sal_firmaLohnlaeufe b
      INNER JOIN sal_jahr j ON j.FK_LohnLauf = a.key_Lohnlauf OR j.FK_LohnLauf = b.key_Lohnlauf
      GROUP BY j.FK_Firma, a.key_Lohnlauf, b.key_Lohnlauf, j.FK_Pers, j.FK_PersStelle, j.FK_Lohnart) d
INNER JOIN sal_firmaLohnlaeufe ra ON ra.key_Lohnlauf = d.ParRunKey_A
INNER JOIN sal_firmaLohnlaeufe rb ON rb.key_Lohnlauf = d.ParRunKey_B
INNER JOIN sal_vrEmpl e ON e.EmplKey = d.FK_Pers
LEFT JOIN sal_lohnarten la ON la.Key_Lohnart = d.SalCodeKey AND la.FK_Firma = d.FK_Firma;

-- Wage-type rows of runs for the monthly evaluations and the pension statements: each row of sal_jahr with its
-- amount and date, the wage type (number, names, yearly evaluation type; bezeichnung0 is its first name), the
-- employee, the position and the run date. The queries take the firm's data from sal_vrcCLI00100.
CREATE OR REPLACE VIEW sal_vrcPAR00300 AS
SELECT j.FK_Firma AS FK_Firma, j.Key_Jahr AS SalaryStatementKey, j.Betrag AS SalaryStatementAmount, j.datum AS SalaryStatementInvoiceDate,
       j.FK_Lohnart AS SalCodeKey, la.Loa_Nr AS SalCodeNo,
       la.bezeichnung0 AS SalCodeCaptionL1, la.bezeichnung1 AS SalCodeCaptionL2, la.bezeichnung2 AS SalCodeCaptionL3, la.bezeichnung3 AS SalCodeCaptionL4,
       la.bezeichnung0 AS bezeichnung0, la.TypJahresAuswertung AS TypJahresAuswertung,
       e.EmplKey, e.EmplNo, e.EmplName, e.EmplFirstName, e.EmplBirthdate, e.EmplNationalID, e.EmplEntranceDate, e.EmplLeaveDate,
       j.FK_PersStelle AS JobKey, j.FK_LohnLauf AS ParRunKey, ll.abrechnungsdatum AS ParRunDate
FROM sal_jahr j
INNER JOIN sal_firmaLohnlaeufe ll ON ll.key_Lohnlauf = j.FK_LohnLauf
INNER JOIN sal_vrEmpl e ON e.EmplKey = j.FK_Pers
LEFT JOIN sal_lohnarten la ON la.Key_Lohnart = j.FK_Lohnart AND la.FK_Firma = j.FK_Firma;

-- Processing log: each error or notice of a run (sal_lohnlauferrors) with its type, the type's text in the four
-- languages (sal_lohnlauferrorsbez), the details, the employee, the position and the run. The queries take the
-- firm's data from sal_vrcCLI00100.
CREATE OR REPLACE VIEW sal_vrPAR00100 AS
SELECT er.FK_Firma AS FK_Firma, er.Key_Errors AS ParRunErrorKey, er.ErrorTyp AS ParRunErrorType,
       eb.bezeichnung0 AS ParRunErrorDescriptionL1, eb.bezeichnung1 AS ParRunErrorDescriptionL2,
       eb.bezeichnung2 AS ParRunErrorDescriptionL3, eb.bezeichnung3 AS ParRunErrorDescriptionL4, er.Details AS ParRunErrorAdditionText,
       er.FK_Pers AS EmplKey, e.EmplNo, e.EmplName, e.EmplFirstName, er.FK_PersStelle AS JobKey,
       er.FK_Lohnlauf AS ParRunKey, ll.erfasstVon AS ParRunCreateUserName, ll.abrechnungsdatum AS ParRunDate
FROM sal_lohnlauferrors er
INNER JOIN sal_firmaLohnlaeufe ll ON ll.key_Lohnlauf = er.FK_Lohnlauf
LEFT JOIN sal_vrEmpl e ON e.EmplKey = er.FK_Pers
LEFT JOIN sal_lohnlauferrorsbez eb ON eb.key_error = er.ErrorTyp;

-- Pre-entries with their accounting: each pre-entry of a run (sal_vorerfassung) with its wage type, unit, rate, the
-- flags for an empty unit or rate and the date it is carried forward to, the employee, the position, the run date,
-- and each of its accounting rows (sal_fibuvorerfassung: split type, amount, debit and credit account, cost centre,
-- views 3 and 4). The query takes the main cost centre from sal_kostenstellen and the firm's data from
-- sal_vrcCLI00100.
CREATE OR REPLACE VIEW sal_vrPAR01000 AS
SELECT v.FK_Firma AS FK_Firma, v.key_vorerfassung AS BeforeCollectionKey, v.fk_lohnart AS BeforeCollectionPayCodeKey, la.Loa_Nr AS BeforeCollectionPayCodeNo,
       la.bezeichnung0 AS BeforeCollectionPayCodeCaption, v.einheit AS BeforeCollectionUnit, v.ansatz AS BeforeCollectionRate,
       v.einheitnull AS BeforeCollectionUnitNull, v.ansatznull AS BeforeCollectionRateNull, v.vortragen_bis AS BeforeCollectionForwardTo,
       e.EmplKey, e.EmplNo, e.EmplName, e.EmplFirstName, e.EmplBirthdate, v.fk_mastelle AS JobKey, jb.JobL1, jb.JobSort,
       v.FK_LohnLauf AS ParRunKey, ll.abrechnungsdatum AS ParRunDate,
       fv.verteiltyp AS FinBCDistributeType, fv.betrag AS FinBCAmount, fs.fibukontonr AS FinBCFinDebitNo, fh.fibukontonr AS FinBCFinCreditNo,
       k.kstnr AS FinBCCostCentreNo, k.bezeichnung0 AS FinBCCostCentreL1,
       v3.kstnr AS FinBCAspect3No, v3.bezeichnung0 AS FinBCAspect3L1, v3.bezeichnung1 AS FinBCAspect3L2, v3.bezeichnung2 AS FinBCAspect3L3, v3.bezeichnung3 AS FinBCAspect3L4,
       v4.kstnr AS FinBCAspect4No, v4.bezeichnung0 AS FinBCAspect4L1, v4.bezeichnung1 AS FinBCAspect4L2, v4.bezeichnung2 AS FinBCAspect4L3, v4.bezeichnung3 AS FinBCAspect4L4
FROM sal_vorerfassung v
INNER JOIN sal_firmaLohnlaeufe ll ON ll.key_Lohnlauf = v.FK_LohnLauf
INNER JOIN sal_xxmitarbeiterstelle s ON s.Key_MaStelle = v.fk_mastelle
INNER JOIN sal_vrEmpl e ON e.EmplKey = s.fk_mitarbeiter
INNER JOIN sal_vrJob jb ON jb.JobKey = v.fk_mastelle
LEFT JOIN sal_lohnarten la ON la.Key_Lohnart = v.fk_lohnart AND la.FK_Firma = v.FK_Firma
LEFT JOIN sal_fibuvorerfassung fv ON fv.fk_vorerfassung = v.key_vorerfassung
LEFT JOIN sal_fibukonto fs ON fs.key_konto = fv.fk_fibusoll AND fs.fk_lohnlauf = v.FK_LohnLauf
LEFT JOIN sal_fibukonto fh ON fh.key_konto = fv.fk_fibuhaben AND fh.fk_lohnlauf = v.FK_LohnLauf
LEFT JOIN sal_kostenstellen k ON k.key_kst = fv.fk_kst AND k.fk_lohnlauf = v.FK_LohnLauf
LEFT JOIN sal_kstsichtweisen v3 ON v3.key_kst = fv.fk_sicht3 AND v3.fk_lohnlauf = v.FK_LohnLauf
LEFT JOIN sal_kstsichtweisen v4 ON v4.key_kst = fv.fk_sicht4 AND v4.fk_lohnlauf = v.FK_LohnLauf;

-- Pre-entries by wage type: each pre-entry of a run (sal_vorerfassung) with its wage type, unit, rate, when it was
-- processed, the flags for an empty unit or rate and the date it is carried forward to, the employee, the position
-- and the run date. The queries take the firm's data from sal_vrcCLI00100.
CREATE OR REPLACE VIEW sal_vrPAR00700 AS
SELECT v.FK_Firma AS FK_Firma, v.key_vorerfassung AS BeforeCollectionKey, v.fk_lohnart AS BeforeCollectionPayCodeKey, la.Loa_Nr AS BeforeCollectionPayCodeNo,
       la.bezeichnung0 AS BeforeCollectionPayCodeCaption, v.einheit AS BeforeCollectionUnit, v.ansatz AS BeforeCollectionRate,
       v.bearbeitetamEff AS BeforeCollectionProcessedAt, v.einheitnull AS BeforeCollectionUnitNull, v.ansatznull AS BeforeCollectionRateNull,
       v.vortragen_bis AS BeforeCollectionForwardTo,
       e.EmplKey, e.EmplNo, e.EmplName, e.EmplFirstName, e.EmplBirthdate, v.fk_mastelle AS JobKey, jb.JobL1, jb.JobSort,
       v.FK_LohnLauf AS ParRunKey, ll.abrechnungsdatum AS ParRunDate
FROM sal_vorerfassung v
INNER JOIN sal_firmaLohnlaeufe ll ON ll.key_Lohnlauf = v.FK_LohnLauf
INNER JOIN sal_xxmitarbeiterstelle s ON s.Key_MaStelle = v.fk_mastelle
INNER JOIN sal_vrEmpl e ON e.EmplKey = s.fk_mitarbeiter
INNER JOIN sal_vrJob jb ON jb.JobKey = v.fk_mastelle
LEFT JOIN sal_lohnarten la ON la.Key_Lohnart = v.fk_lohnart AND la.FK_Firma = v.FK_Firma;

-- Employment: each position of an employee (sal_xxmitarbeiterstelle) with the employee's and the position's columns.
-- The queries take the firm's data from sal_vrcCLI00100 and the employee's further data from sal_mitarbeiter.
CREATE OR REPLACE VIEW sal_vrJOB00200 AS
SELECT m.FK_Firma AS FK_Firma, e.*, jb.*
FROM sal_xxmitarbeiterstelle s
INNER JOIN sal_mitarbeiter m ON m.key_mitarbeiter = s.fk_mitarbeiter
INNER JOIN sal_vrEmpl e ON e.EmplKey = s.fk_mitarbeiter
INNER JOIN sal_vrJob jb ON jb.JobKey = s.Key_MaStelle;
