/*
 * Puts file-existence checks and current-directory lookup behind an interface.
 */
namespace MIVORIO.BIZ.TemplateEngine
{
    public interface IFileSystemService
    {
        bool FileExists(string fileName);
        string GetCurrentDirectory();
    }
}
