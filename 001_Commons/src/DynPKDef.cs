using Commons.Properties;

namespace Commons
{
    /// <summary>
    /// DynPK Typ
    /// </summary>
    public enum DynPKDef
    {
        /// <summary>
        /// No display text is attached, so the names themselves show in any UI.
        /// </summary>
        AG = 0,
        AN = 1,
    }
}
