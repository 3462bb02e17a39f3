/*
 * Answers whether a file exists and which directory holds the assembly containing this code.
 */
using System.IO;
using System.Reflection;
using Commons.API.Service;

namespace Commons.Service;

public class FileSystemService : IFileSystemService
{
    public bool FileExists(string fileName)
    {
        return File.Exists(fileName);
    }
    
    public string GetCurrentDirectory()
    {
        return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)!;
    }
}
