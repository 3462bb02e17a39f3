/*
 * A client contract that exposes only a GUID, which may be null.
 */
namespace MIVORIO.BIZ
{
    public interface IClient
    {
        System.Guid? GUID { get; }
    }
}
