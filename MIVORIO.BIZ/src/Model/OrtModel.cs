/*
 * Turns a sal_ortschaften row into a place model: the constructor copies the keys, passes each
 * text column through Helper.SecureTrim and converts the Manuell and deleted columns to bool. Both
 * the parameterless constructor and a null source leave every property at its default.
 */
using Commons;
using Commons.API.i18n;
using System;

namespace MIVORIO.BIZ.Model
{
    public class OrtModel
    {
        public OrtModel()
        {
        }

        public OrtModel(sal_ortschaften source)
        {
            // A null source is not an error: the object stays empty, with Id 0, null strings and
            // both flags false.
            if (source == null)
                return;

            Id = source.key_plzortnr;
            Plz = Helper.SecureTrim(source.plz);
            Ort = Helper.SecureTrim(source.ort);
            GDENr = source.GDENr;
            Gemeinde = Helper.SecureTrim(source.gemeinde);
            Kt = Helper.SecureTrim(source.kt);
            Land = Helper.SecureTrim(source.land);
            Zusatzziffer = source.zusatzZiffer;
            FK_Kanton = source.fk_kanton;
            // Convert.ToBoolean turns the source columns into plain bools, so callers see only
            // true or false here.
            Manuell = Convert.ToBoolean(source.Manuell);
            Deleted = Convert.ToBoolean(source.deleted);
        }

        public int Id { get; set; }

        public string Plz { get; set; }

        public string Ort { get; set; }

        public int GDENr { get; set; }

        public string Gemeinde { get; set; }

        public string Kt { get; set; }

        public string Land { get; set; }

        public int? FK_Kanton { get; set; }

        public int? Zusatzziffer { get; set; }

        public bool Manuell { get; set; }

        public bool Deleted { get; set; }

        public override string ToString()
        {
            // Only Id, Plz and Ort are printed, e.g. "OrtModel[Id:7, Plz:8000, Ort:X]".
            return $"OrtModel[Id:{Id}, Plz:{Plz}, Ort:{Ort}]";
        }
    }
}
