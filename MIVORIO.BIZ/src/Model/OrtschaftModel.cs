/*
 * Wraps one sal_ortschaften record: the constructor copies its fields, passing plz, ort, gemeinde
 * and kt through SecureTrim while land is copied as is, and ToString shows plz and ort.
 */
using Commons;

namespace MIVORIO.BIZ.Model
{
    public class OrtschaftModel
    {
        /// <summary>
        /// There is no null check, so a null source throws on the first read.
        /// </summary>
        public OrtschaftModel(sal_ortschaften source)
        {
            key_plzortnr = source.key_plzortnr;
            plz = source.plz.SecureTrim();
            ort = source.ort.SecureTrim();
            GDENr = source.GDENr;
            gemeinde = source.gemeinde.SecureTrim();
            kt = source.kt.SecureTrim();
            land = source.land;
        }

        public int key_plzortnr { get; set; }
        public string plz { get; set; }
        public string ort { get; set; }
        public int GDENr { get; set; }
        public string gemeinde { get; set; }
        public string kt { get; set; }
        public string land { get; set; }

        public override string ToString()
        {
            // For example, plz "1234" and ort "X" give "1234 - X".
            return plz + " - " + ort;
        }
    }
}
