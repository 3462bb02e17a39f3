/*
 * Plain data holder for licence details with no logic of its own: a demo flag, two strings, a
 * DateTime, an int and five further boolean flags, all freely settable.
 */
using System;
using System.Linq.Expressions;
using DevExpress.Xpo;

namespace MIVORIO.BIZ.Model
{
    public class LicenseModel
    {
        public bool Demo { get; set; }
        public string SerienNr { get; set; }
        public string LizenzNehmer { get; set; }
        public DateTime GueltigBis { get; set; }
        public int AnzahlPersonen { get; set; }
        public bool ProgrammierbareLoa { get; set; }
        public bool Gehaltssystemtabellen { get; set; }
        public bool Kostenstelle { get; set; }
        public bool Sichten { get; set; }
        public bool Statistik { get; set; }
    }

}
