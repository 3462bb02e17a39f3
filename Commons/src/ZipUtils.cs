/*
 * Reads and writes ZIP archives with SharpZipLib, walking entries in order and handing each chosen
 * entry's stream to a caller's delegate, and gzips strings in memory. Every archive method opens
 * the file itself, catches any exception, logs its message and reports failure as false, 0 or
 * default(T). The "first file" methods look only at the first entry; the name-based ones walk the
 * entries.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;
using Commons;
using ICSharpCode.SharpZipLib.Zip;
using NLog;
using Path = System.IO.Path;

namespace Commons;

public class ZipUtils
{
    private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
    
    /// <summary>
    /// Runs the processor whose key equals the entry name under the dictionary's own comparer;
    /// entry names keep their folder path, so "a.txt" does not match "data/a.txt". Directories,
    /// unknown names and null processors are skipped.
    /// </summary>
    public static bool ProcessFilesInZip(string zipFile, Dictionary<string, Action<ZipInputStream, string>> fileProcessors)
    {
        Logger.Debug("Start processing files in " + zipFile);
        bool result = true;
        try
        {
            using (FileStream fileStream = File.Open(zipFile, FileMode.Open, FileAccess.Read))
            using (ZipInputStream stream = new ZipInputStream(fileStream))
            {
                ZipEntry zipEntry;
                while ((zipEntry = stream.GetNextEntry()) != null)
                {
                    if (zipEntry.IsFile)
                    {
                        if (fileProcessors.TryGetValue(zipEntry.Name, out var fileProcessor) && fileProcessor != null)
                        {
                            fileProcessor.Invoke(stream, zipEntry.Name);
                        }
                    }
                }
            }
            Logger.Debug("Finished processing files in " + zipFile);
        }
        catch (Exception ex)
        {
            // An exception from the file, the archive or a processor ends the walk; processors
            // already run keep their effects.
            Logger.Error("Error processing files in " + zipFile + ": " + ex.Message);
            result = false;
        }
        return result;
    }

    /// <summary>
    /// One processor receives every file entry with its name and chooses what to read.
    /// </summary>
    public static bool ProcessFilesInZip(string zipFile, Action<ZipInputStream, string> fileProcessor)
    {
        Logger.Debug("Start processing files in " + zipFile);
        bool result = true;
        try
        {
            using (FileStream fileStream = File.Open(zipFile, FileMode.Open, FileAccess.Read))
            using (ZipInputStream stream = new ZipInputStream(fileStream))
            {
                ZipEntry zipEntry;
                while ((zipEntry = stream.GetNextEntry()) != null)
                {
                    if (zipEntry.IsFile)
                    {
                        fileProcessor.Invoke(stream, zipEntry.Name);
                    }
                }
            }
            Logger.Debug("Finished processing files in " + zipFile);
        }
        catch (Exception ex)
        {
            Logger.Error("Error processing files in " + zipFile + ": " + ex.Message);
            result = false;
        }
        return result;
    }

    /// <summary>
    /// Creates or overwrites zipFile with one entry per file, named by the file name alone and
    /// stamped with the current time. A file that cannot be read aborts the loop; the partly
    /// written archive stays on disk and false is returned.
    /// </summary>
    static public bool WriteZipArchiv(string zipFile, List<string> files)
    {
        Logger.Debug($"Start compressing {files.Count} files into {zipFile}");
        var result = true;
        try
        {
            using (var fileStream = File.Create(zipFile))
            using (var stream = new ZipOutputStream(fileStream))
            {
                // 9 is SharpZipLib's highest compression level.
                stream.SetLevel(9); 
                var buffer = new byte[4096];

                foreach (var file in files)
                {
                    var entry = new ZipEntry(Path.GetFileName(file))
                    {
                        DateTime = DateTime.Now
                    };
                    stream.PutNextEntry(entry);
                    using (var fs = File.OpenRead(file))
                    {
                        int bytesRead;
                        // A 10,000-byte file is copied as 4096, 4096 and 1808 bytes; the final
                        // read of 0 writes nothing and ends the loop.
                        do
                        {
                            bytesRead = fs.Read(buffer, 0, buffer.Length);
                            stream.Write(buffer, 0, bytesRead);
                        } while (bytesRead > 0);
                    }
                }
            }
            Logger.Debug("Archive " + zipFile + " sucessfully written");
        }
        catch (Exception ex)
        {
            Logger.Error("Error compressing files into " + zipFile + ": " + ex.Message);
            result = false;
        }

        return result;
    }

    /// <summary>
    /// Names are compared case-insensitively under the current culture, and scanning goes on after
    /// a match, so each matching entry reaches the processor. No match still returns true.
    /// </summary>
    public static bool ProcessFileInZip(string zipFile, string filename, Action<ZipInputStream> fileProcessor)
    {
        bool result = true;
        try
        {
            using (FileStream fileStream = File.Open(zipFile, FileMode.Open, FileAccess.Read))
            using (ZipInputStream stream = new ZipInputStream(fileStream))
            {
                ZipEntry zipEntry;
                while ((zipEntry = stream.GetNextEntry()) != null)
                {
                    if (zipEntry.IsFile && String.Equals(zipEntry.Name, filename, StringComparison.CurrentCultureIgnoreCase))
                    {
                        fileProcessor.Invoke(stream);
                    }
                }
            }
        }
        catch (Exception ex)
        {
            Logger.Error("Error processing " + filename + " in " + zipFile + ": " + ex.Message);
            result = false;
        }
        return result;
    }

    public static bool ProcessLinesInFirstZipFile(string zipFile, Action<string> lineProcessor)
    {
        bool result = true;
        try
        {
            // The reader reads nothing until ReadLine, by which time GetNextEntry has placed the
            // stream on the first entry's data; an empty archive or a directory first returns
            // false without logging.
            using (FileStream fileStream = File.Open(zipFile, FileMode.Open, FileAccess.Read))
            using (ZipInputStream stream = new ZipInputStream(fileStream))
            using (StreamReader reader = new StreamReader(stream, Encoding.Default))
            {
                ZipEntry zipEntry = stream.GetNextEntry();
                if (zipEntry == null || !zipEntry.IsFile)
                {
                    return false;
                }
                String line;
                while ((line = reader.ReadLine()) != null)
                {
                    lineProcessor.Invoke(line);
                }
            }
        }
        catch (Exception ex)
        {
            Logger.Error("Error processing " + zipFile + ": " + ex.Message);
            result = false;
        }
        return result;
    }

    /// <summary>
    /// Returns 0 for an empty archive, a directory first entry or an error alike, so 0 alone does
    /// not show which happened.
    /// </summary>
    public static int ExtractLinesCountInFirstFileInZip(string zipFile)
    {
        try
        {
            using (FileStream fileStream = File.Open(zipFile, FileMode.Open, FileAccess.Read))
            using (ZipInputStream stream = new ZipInputStream(fileStream))
            {
                ZipEntry zipEntry = stream.GetNextEntry();
                if (zipEntry == null || !zipEntry.IsFile)
                {
                    return 0;
                }
                return Utils.CountLines(stream);
            }
        }
        catch (Exception ex)
        {
            Logger.Error("Error processing  " + zipFile + ": " + ex.Message);
        }
        return 0;
    }

    /// <summary>
    /// On an empty archive, a directory first entry or any exception, including one from function,
    /// returns default(T), e.g. null for a reference type or 0 for int.
    /// </summary>
    public static T ExtractFirstFileInZip<T>(string zipFile, Func<ZipInputStream, T> function)
    {
        try
        {
            using (FileStream fileStream = File.Open(zipFile, FileMode.Open, FileAccess.Read))
            using (ZipInputStream stream = new ZipInputStream(fileStream))
            {
                ZipEntry zipEntry = stream.GetNextEntry();
                if (zipEntry == null || !zipEntry.IsFile)
                {
                    return default(T);
                }
                return function.Invoke(stream);
            }
        }
        catch (Exception ex)
        {
            Logger.Error("Error processing  " + zipFile + ": " + ex.Message);
        }
        return default(T);
    }

    public static T ExtractFromFileInZip<T>(string zipFile, string filename, Func<ZipInputStream, T> function)
    {
        try
        {
            using (FileStream fileStream = File.Open(zipFile, FileMode.Open, FileAccess.Read))
            using (ZipInputStream stream = new ZipInputStream(fileStream))
            {
                ZipEntry zipEntry;
                while ((zipEntry = stream.GetNextEntry()) != null)
                {
                    if (zipEntry.IsFile && String.Equals(zipEntry.Name, filename, StringComparison.CurrentCultureIgnoreCase))
                    {
                        // Only the first match is read. Returning here still disposes both
                        // streams, so function must finish reading before it returns.
                        return function.Invoke(stream);
                    }
                }
            }
        }
        catch (Exception ex)
        {
            Logger.Error("Error processing " + filename + " in " + zipFile + ": " + ex.Message);
        }
        return default(T);
    }

    public static byte[] Zip(string str)
    {
        using (var msi = new MemoryStream(Encoding.UTF8.GetBytes(str)))
        using (var mso = new MemoryStream())
        {
            // Disposing the GZipStream before ToArray writes its last block and trailer; it also
            // closes mso, but MemoryStream.ToArray still works on a closed stream.
            using (var gs = new GZipStream(mso, CompressionMode.Compress))
            {
                CopyTo(msi, gs);
            }

            return mso.ToArray();
        }
    }

    /// <summary>
    /// Reverses Zip; bytes that are not gzip data make the GZipStream throw, and nothing here
    /// catches it.
    /// </summary>
    public static string Unzip(byte[] bytes)
    {
        using (var msi = new MemoryStream(bytes))
        using (var mso = new MemoryStream())
        {
            using (var gs = new GZipStream(msi, CompressionMode.Decompress))
            {
                CopyTo(gs, mso);
            }

            return Encoding.UTF8.GetString(mso.ToArray());
        }
    }

    /// <summary>
    /// Copies until Read returns 0, the end of src; a read may return fewer than 4096 bytes, so
    /// only cnt bytes are written.
    /// </summary>
    private static void CopyTo(Stream src, Stream dest)
    {
        byte[] bytes = new byte[4096];

        int cnt;

        while ((cnt = src.Read(bytes, 0, bytes.Length)) != 0)
        {
            dest.Write(bytes, 0, cnt);
        }
    }
}
