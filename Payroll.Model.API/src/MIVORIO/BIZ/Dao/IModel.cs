/*
 * Contract for models that expose a settable Id of type T.
 */
namespace MIVORIO.BIZ.Dao
{
    public interface IModel<T>
    {
        T Id { get; set; }
    }
}
