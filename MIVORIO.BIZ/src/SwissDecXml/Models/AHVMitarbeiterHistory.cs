/*
 * Pairs VersKey and MitarbeiterKey with a Period whose bounds are nullable dates.
 */
using Commons;
using System;

namespace MIVORIO.BIZ.SwissDecXml.Models
{
    public class AHVMitarbeiterHistory
    {
        public int VersKey { get; set; }

        public int MitarbeiterKey { get; set; }

        public IRange<DateTime?> Period { get; set; }

    }
}
