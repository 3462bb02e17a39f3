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
        // The payroll's names for the employer and employee contribution.
        Arbeitgeberbeitrag = AG,
        Arbeitnehmerbeitrag = AN,
    }
}
