/*
 * Stores one object of type T as an XML entry inside a zip archive and reads it back. The entry
 * name comes from the description of the ZipFileType given at construction. Both directions go
 * through DataImportExportService with the XML serializer. Any serialization error it reports is
 * turned into a ManagedException whose message joins the error texts with newlines.
 */
using Commons;
using NLog;
using Payroll.Serializers.Enums;
using System;
using System.IO;
using System.Linq;
using Commons.Exceptions;
using ICSharpCode.SharpZipLib.Zip;

namespace MIVORIO.BIZ.Service
{
    /// <summary>
    /// Exports / Imports the data in zip files
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class ZipService<T>
    {
        private readonly string _zipFileName;

        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
        private readonly DataImportExportService<T> _importExportService = new DataImportExportService<T>(SerializerType.Xml);
        internal ZipService(ZipFileType zipType)
        {
            _zipFileName = zipType.GetDescription();
        }

        /// <summary>
        /// Reads entries in order and returns the result for the first file entry whose name equals
        /// the expected name, skipping other entries and directories. If nothing matches,
        /// default(T) is returned.
        /// </summary>
        public T ImportZip(string zipFile)
        {
            using (var zipStream = new ZipInputStream(File.OpenRead(zipFile)))
            {
                ZipEntry entry;
                while ((entry = zipStream.GetNextEntry()) != null)
                {
                    Logger.Debug($"Start importing data {typeof(T)} from zip..");
                    if (!entry.IsFile || entry.Name != _zipFileName)
                    {
                        Logger.Debug($"Expecting file '{_zipFileName}' but got {entry.Name}");
                        continue;
                    }

                    Logger.Debug("Importing Entry {0}", entry.Name);
                    var entryData = new MemoryStream();
                    // The zip stream is positioned at the current entry, so CopyTo reads only that
                    // entry's decompressed bytes.
                    zipStream.CopyTo(entryData);
                    var buffer = entryData.ToArray();
                    string content = Helper.ByteArrayToString(buffer);
                    var lohnarten = _importExportService.Import(content, out var errors);
                    if (errors.IsNotNullOrEmpty())
                    {
                        throw new ManagedException(string.Join(Environment.NewLine, errors.Select(x => x.Error)));
                    }

                    return lohnarten;
                }
            }

            return default(T);
        }

        /// <summary>
        /// Creates or overwrites zipFile with a single entry stamped with the current time.
        /// Disposing the stream completes the archive.
        /// </summary>
        public void ExportZip(T model, string zipFile)
        {
            using (var zipStream = new ZipOutputStream(File.Create(zipFile)))
            {
                var entry = new ZipEntry(_zipFileName) { DateTime = DateTime.Now };
                zipStream.PutNextEntry(entry);
                // Export returns null together with errors on failure, so the check has to come
                // before the content is converted to bytes.
                var content = _importExportService.Export(model, out var errors);
                if (errors.IsNotNullOrEmpty())
                {
                    throw new ManagedException(string.Join(Environment.NewLine, errors.Select(x => x.Error)));
                }

                var buffer = Helper.StringToByteArray(content);
                zipStream.Write(buffer, 0, buffer.Length);
            }
        }
    }
}
