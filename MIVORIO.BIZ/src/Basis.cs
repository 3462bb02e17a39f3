/*
 * Abstract base for business classes that must supply GetUniqueKey, which takes an optional XPO
 * session, and that inherit the dispose pattern.
 */
namespace MIVORIO.BIZ
{
    public abstract class Basis : BasisIDisposable
    {
        #region Defintion Services
        protected const int NO_ERROR = 0;
        #endregion Definition Services

        #region Methods of Basis
        public abstract int GetUniqueKey(DevExpress.Xpo.Session session = null);
        #endregion Methods of Basis
    }
}
