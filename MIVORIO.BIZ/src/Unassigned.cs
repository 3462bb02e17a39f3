/*
 * Static shared values: -1 for double and int, and a default FirmaversicherungenKey.
 */
using MIVORIO.BIZ.Model;

namespace MIVORIO.BIZ
{
    public static class Unassigned
    {
        public static double Double = -1;
        public static int Int = -1;
        public static FirmaversicherungenKey FirmaversicherungenKey = new FirmaversicherungenKey();
    }
}
