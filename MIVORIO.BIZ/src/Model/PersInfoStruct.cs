/*
 * Plain record of a person's number, names, position, entry and exit data and an ErrorBez text;
 * only Stelle_Austritt is nullable among the dates.
 */
using System;

namespace MIVORIO.BIZ.Model
{
    public class PersInfoStruct
    {
        public String pnr { get; set; }
        public String namen { get; set; }
        public String vorname { get; set; }
        public DateTime Stelle_Eintritt { get; set; }
        public Nullable<DateTime> Stelle_Austritt { get; set; }
        public bool Stelle_Aktiv { get; set; }
        public bool austrittaufheben { get; set; }
        public String stelle { get; set; }
        public String ErrorBez { get; set; }
    }
}
