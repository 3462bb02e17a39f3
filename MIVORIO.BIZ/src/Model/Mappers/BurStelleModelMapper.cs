/*
 * Builds a BurStelleModel from a sal_burstelle: own fields are copied, the linked job and bur
 * records are reduced to their keys, and the nested Bur model comes from BurModelMapper with the
 * given sal_ortschaften.
 */
namespace MIVORIO.BIZ.Model.Mappers
{
    using Payroll.Model;

    internal static class BurStelleModelMapper
    {
        /// <summary>
        /// Map a sal_burstelle to BurStelleModel
        /// </summary>
        /// <param name="source">sal_burstelle</param>
        /// <param name="burOrtschaft">sal_ortschaft</param>
        /// <returns>BurStelleModel</returns>
        public static BurStelleModel Map(sal_burstelle source, sal_ortschaften burOrtschaft)
        {
            // fk_Stelle_Key and fk_bur are dereferenced without a null check, so both links must
            // be set.
            return new BurStelleModel
            {
                Id = source.BURStell_ID,
                Von = source.Von,
                FAKGemeldet = source.FAKGemeldet,
                FkStelleKey = source.fk_Stelle_Key.Key_MaStelle,
                BurKey = source.fk_bur.BUR_ID,
                Bur = BurModelMapper.Map(source.fk_bur, burOrtschaft)
            };
        }
    }
}
