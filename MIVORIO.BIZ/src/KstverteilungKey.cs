/*
 * Bundles five column-mapped values into one struct, two of them references to persistent objects
 * and three plain ints, so they can be passed and stored as one composite value; the constructor
 * only copies its arguments into the fields.
 */
using DevExpress.Xpo;
using MIVORIO.BIZ;
using Payroll.DataAccess;


namespace MIVORIO.BIZ
{
    #region Key_Struct
    public struct KstverteilungKey
    {
        [Persistent("fk_lohnlauf")]
        public sal_firmaLohnlaeufe fk_lohnlauf;
        [Persistent("fk_stelle")]
        public sal_xxmitarbeiterstelle fk_stelle;
        [Persistent("fk_kst")]
        public int fk_kst;
        [Persistent("fk_sicht3")]
        public int fk_sicht3;
        [Persistent("fk_sicht4")]
        public int fk_sicht4;

        public KstverteilungKey(sal_firmaLohnlaeufe fk_lohnlauf, sal_xxmitarbeiterstelle fk_stelle, int fk_kst, int fk_sicht3, int fk_sicht4)
        {
            this.fk_lohnlauf = fk_lohnlauf;
            this.fk_stelle = fk_stelle;
            this.fk_kst = fk_kst;
            this.fk_sicht3 = fk_sicht3;
            this.fk_sicht4 = fk_sicht4;
        }
    }
    #endregion
}
