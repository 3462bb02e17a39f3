/*
 * Flattens one employee-position record into a view object. It copies the sort order and key, the
 * four labels of the linked position, the entry and exit dates of the linked entry/exit record,
 * the months employed, and the key and four labels of the linked exit reason. Every linked record
 * is read with null-conditional access, so a missing link leaves its fields null instead of
 * failing.
 */
using System;
using Commons;

namespace MIVORIO.BIZ.Model
{
    public class MitStelle
    {
        public MitStelle() {}
        public MitStelle(sal_xxmitarbeiterstelle source)
        {
            // A null record leaves every field at its default: Dauer 0, Key_MaStelle 0 and all
            // nullable and string fields null.
            if (source == null)
                return;

            StelleSortierung = source.StelleSortierung;
            Key_MaStelle = source.Key_MaStelle;
            // When no position is linked, all four position labels stay null; otherwise each label
            // is trimmed through SecureTrim.
            StelleBezeichnung0 = source.FK_Stelle?.Bezeichnung0.SecureTrim();
            StelleBezeichnung1 = source.FK_Stelle?.Bezeichnung1.SecureTrim();
            StelleBezeichnung2 = source.FK_Stelle?.Bezeichnung2.SecureTrim();
            StelleBezeichnung3 = source.FK_Stelle?.Bezeichnung3.SecureTrim();
            // Entry and exit dates both come from the same linked entry/exit record and stay null
            // without it.
            Eintritt = source.FK_EinAustritt?.eintritt;
            Austritt = source.FK_EinAustritt?.austritt;
            // Missing employment months become 0, so Dauer holds a number even when the source has
            // none.
            Dauer = source.Beschaeftigungsmonate ?? 0;
            // The exit reason key and its four labels stay null together when no exit reason is
            // linked.
            Autrittsgrund = source.FK_Austrittsgrund?.key_austrittsgrund;
            AustrittBezeichnung0 = source.FK_Austrittsgrund?.bezeichnung0.SecureTrim();
            AustrittBezeichnung1 = source.FK_Austrittsgrund?.bezeichnung1.SecureTrim();
            AustrittBezeichnung2 = source.FK_Austrittsgrund?.bezeichnung2.SecureTrim();
            AustrittBezeichnung3 = source.FK_Austrittsgrund?.bezeichnung3.SecureTrim();
        }

        public int? StelleSortierung { get; set; }
        public int Key_MaStelle { get; set; }
        public string StelleBezeichnung0 { get; set; }
        public string StelleBezeichnung1 { get; set; }
        public string StelleBezeichnung2 { get; set; }
        public string StelleBezeichnung3 { get; set; }
        public DateTime? Eintritt { get; set; }
        public DateTime? Austritt { get; set; }
        public int Dauer { get; set; }
        public int? Autrittsgrund { get; set; }
        public string AustrittBezeichnung0 { get; set; }
        public string AustrittBezeichnung1 { get; set; }
        public string AustrittBezeichnung2 { get; set; }
        public string AustrittBezeichnung3 { get; set; }
    }
}
