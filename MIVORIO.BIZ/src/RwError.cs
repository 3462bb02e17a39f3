/*
 * Data holder with Mitarbeiter and Error text plus an integer Lohnart.
 */
using System;

namespace MIVORIO.BIZ
{
    public class RwError
    {
        public String Mitarbeiter { get; set; }
        public String Error { get; set; }
        public int Lohnart { get; set; }
    }
}
