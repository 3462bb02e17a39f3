/*
 * Carries one history entry from a sal_lohncodeHist record: its id, the employee key read through
 * the linked employee record, the start date and a trimmed remark. ToString prints the date in
 * dd.MM.yyyy form, e.g. LcHistory[Id:5, FkMitarbeiter:12, Von:01.03.2020].
 */
using System;
using Commons;

namespace MIVORIO.BIZ.Model
{
    public class LcHistory
    {
        public LcHistory() {}

        public LcHistory(sal_lohncodeHist source)
        {
            Id = source.Id;
            FkMitarbeiter = source.fk_mitarbeiter.key_mitarbeiter;
            Von = source.Von;
            Bemerkung = source.Bemerkung.SecureTrim();
        }

        public int Id { get; set; }
        public int FkMitarbeiter { get; set; }
        public DateTime Von { get; set; }
        public string Bemerkung { get; set; }

        public override string ToString()
        {
            return string.Format("LcHistory[Id:{0}, FkMitarbeiter:{1}, Von:{2:dd.MM.yyyy}]", Id, FkMitarbeiter, Von);
        }
    }
}
