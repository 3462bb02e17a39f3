/*
 * Converts a T to a string and a string back to T.
 */
namespace MIVORIO.BIZ.DeSerializer
{
    public interface IStringDeSerializer<T>
    {
        string Serialize(T toBeSerialized);

        T Deserialize(string toBeDeserialized);
    }
}
