/*
 * Holds a shared zero error constant and an abstract base whose subclasses supply a unique int
 * key, taking an XPO session that defaults to null.
 */
namespace MIVORIO.BIZ.Model
{
    public class BasisConst
    {
        #region Constructors

        public BasisConst()
        {
        }

        #endregion

        #region Methods

        public const int NO_ERROR = 0;

        #endregion Methods
    }

    public abstract class Basis
    {
        protected const int NO_ERROR = 0;

        #region Methods

        public abstract int GetUniqueKey(DevExpress.Xpo.Session session = null);

        #endregion Methods
    }
}
