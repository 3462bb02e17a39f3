/*
 * Holds one postal code and place row as auto-properties; unlike OrtModel, Deleted and Manuell
 * stay nullable here, so an unset value is null rather than false.
 */
using System;

namespace MIVORIO.BIZ.Model
{
    public class PlzOrtStruct
    {
        public int key { get; set; }

        public string land { get; set; }

        public string plz { get; set; }

        public string ort { get; set; }

        public string kt { get; set; }

        public int GDENr { get; set; }

        public Boolean? Deleted { get; set; }

        public Boolean? Manuell { get; set; }

        public string gemeinde { get; set; }

        public int? Zusatzziffer { get; set; }
    }
}
