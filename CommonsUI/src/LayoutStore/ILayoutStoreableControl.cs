/*
 * Saves to and restores from a location given as a path string.
 */
namespace CommonsUI.LayoutStore
{
    public interface ILayoutStoreableControl
    {
        void Save(string path);
        void Restore(string path);
    }
}
