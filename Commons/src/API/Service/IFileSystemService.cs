/*
 * Wraps two file-system queries: file existence and the current directory.
 */
namespace Commons.API.Service
{
    public interface IFileSystemService
    {
        bool FileExists(string fileName);
        string GetCurrentDirectory();
    }
}
