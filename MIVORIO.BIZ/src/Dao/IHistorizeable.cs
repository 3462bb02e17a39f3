/*
 * Marks a persistent class that holds one copy of a live row per payroll run.
 */
namespace MIVORIO.BIZ.Dao
{
    public interface IHistorizeable
    {
    }
}
