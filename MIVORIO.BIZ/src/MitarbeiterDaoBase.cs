namespace MIVORIO.BIZ
{
    /// <summary>
    /// Base of the employee DAO (the partial class Mitarbeiter); its callers use no member of it.
    /// </summary>
    public abstract class MitarbeiterDaoBase
    {
    }
}
