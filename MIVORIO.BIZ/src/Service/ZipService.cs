/*
 * Reads and writes a zip archive holding one XML entry of type T, whose entry name comes from the
 * description of the zip file type. ImportZip deserializes the first entry with that name, and
 * ExportZip serializes the model into a new archive. Both go through an XML
 * DataImportExportService and turn its error list into a ManagedException.
 */
using System;
using System.IO;
using System.Linq;
using Commons;
using Commons.Exceptions;
using ICSharpCode.SharpZipLib.Zip;
using NLog;
using Payroll.Serializers.Enums;

namespace MIVORIO.BIZ.Service;

public class ZipService<T>
{
    private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

    private readonly string _zipFileName;

    private readonly DataImportExportService<T> _importExportService = new(SerializerType.Xml);

    internal ZipService(ZipFileType zipType)
    {
        _zipFileName = zipType.GetDescription();
    }

    public T? ImportZip(string zipFile)
    {
        using var zStream = new ZipInputStream(File.OpenRead(zipFile));

        ZipEntry entry;

        while ((entry = zStream.GetNextEntry()) is not null)
        {
            Logger.Debug($"Start importing data {typeof(T)} from zip..");


            // Folders and entries with any other name are passed over, so an archive without a
            // matching entry gives default.
            if (!entry.IsFile || entry.Name != _zipFileName)
            {
                Logger.Debug($"Expecting file '{_zipFileName}' but got {entry.Name}");
                continue;
            }

            Logger.Debug("Importing Entry {0}", entry.Name);

            var entryData = new MemoryStream();
            zStream.CopyTo(entryData);
            var buffer = entryData.ToArray();

            var xml = Helper.ByteArrayToString(buffer);

            // Only the first matching entry is imported; later entries are never read.
            var model = _importExportService.Import(xml, out var errors);

            if (errors.IsNotNullOrEmpty())
            {
                throw new ManagedException(string.Join(Environment.NewLine, errors.Select(x => x.Error)));
            }

            return model;
        }

        return default;
    }

    public void ExportZip(T model, string zipFile)
    {
        using var zStream = new ZipOutputStream(File.Create(zipFile));

        // The archive always gets exactly one entry, stamped with the local time of export.
        var zipEntry = new ZipEntry(_zipFileName)
                       {
                           DateTime = DateTime.Now 
                       };

        zStream.PutNextEntry(zipEntry);

        var xml = _importExportService.Export(model, out var errors);

        // Serialization errors throw after the entry has been opened but before any bytes are
        // written to it.
        if (errors.IsNotNullOrEmpty())
        {
            throw new ManagedException(string.Join(Environment.NewLine, errors.Select(x => x.Error)));
        }

        var bufferXml = Helper.StringToByteArray(xml);
        
        zStream.Write(bufferXml, 0, bufferXml.Length);
    }
}
