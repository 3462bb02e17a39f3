namespace MIVORIO.BIZ {
    /// <summary>
    /// Transction thats wraps other Transactions and enables
    /// autocommitting the Changes. Used when interfacing with Stuff like
    /// ADO.NET to achieve consitency.
    /// </summary>
    public interface IAutoCommittable {
        /// <summary>
        /// Whether the Transaction should automatically commit its data
        /// </summary>
        /// <returns></returns>
        bool IsAutoCommit();
        /// <summary>
        /// Turns automatic committing of the wrapped transactions on or off.
        /// </summary>
        void SetAutoCommit(bool autocommit);
    }
}
