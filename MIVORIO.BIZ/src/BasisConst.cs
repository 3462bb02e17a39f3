/*
 * Exposes the NO_ERROR return code publicly, with value 0.
 */
namespace MIVORIO.BIZ
{
    public class BasisConst
    {
        #region Defintion Services
        public const int NO_ERROR = 0;
        #endregion Definition Services
    }
}
