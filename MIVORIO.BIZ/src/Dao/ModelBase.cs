/*
 * Abstract base that leaves the typed Id key to each model.
 */
namespace MIVORIO.BIZ.Dao {
    public abstract class ModelBase<T> : IModel<T> {
        #region IModel<T> Members

        public abstract T Id {
            get;
            set;
        }

        #endregion
    }
}
