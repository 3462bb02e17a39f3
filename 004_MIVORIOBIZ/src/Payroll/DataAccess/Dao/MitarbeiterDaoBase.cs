namespace Payroll.DataAccess.Dao
{
    /// <summary>
    /// Base of the employee DAO (MitarbeiterDaoBase, partial class Mitarbeiter); its callers use no member of it.
    /// </summary>
    public abstract class MitarbeiterDaoBase
    {
    }
}
