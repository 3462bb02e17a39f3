/*
 * Marks a model that only stands in a list (e.g. a title row) and is never stored.
 */
namespace MIVORIO.BIZ.Dao
{
    public interface INonPersistent
    {
    }
}
