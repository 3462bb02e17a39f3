-- The report views (sal_vr*) that the report data providers read, in MariaDB's form. No file of the repository
-- defines them: each is written from the columns its queries read (the properties of its ReportDaten record),
-- each column taken from the table that holds it; a column that no table of this schema holds is NULL. A column
-- that the queries take from a table they join themselves (sal_firma, sal_mitarbeiter) stays out of the view, so
-- that the unqualified names of the queries stay unambiguous. Run once in each company database.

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
