using System.Windows.Forms;

namespace MIVORIO.BIZ.Model
{
    #region Nested type: TreeNodeActionHandler

    /// <typeparam name="TN">The type of the n.</typeparam>
    /// <typeparam name="T">The type of the t.</typeparam>
    public abstract class TreeNodeActionHandler<TN, T> : IActionHandler<TN, T>
    {
        #region IActionHandler<TreeNodeItem,int> Members

        /// <param name="node">The node item.</param>
        /// <param name="args">The arguments.</param>
        public abstract void Handle(TN node, T args);

        #endregion
    }

    #endregion
}
