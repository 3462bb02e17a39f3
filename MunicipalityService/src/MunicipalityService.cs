/*
 * Loads locality records from the third worksheet of an Excel workbook and caches them in memory.
 * A source is set with the chainable Url and File methods. Get reads the first source set, in the
 * order URL, path, byte array, and passes its stream to ReadExcel, which appends one Municipality
 * per data row to the shared list. Later Get calls return that list until Reset empties it.
 */
namespace MunicipalityService
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.IO;
    using System.Net;
    using API;
    using ExcelDataReader;
    using NLog;
    using Properties;

    internal class MunicipalityService : IMunicipalityService
    {
        /// <summary>
        /// Zero-based column positions in each data row; cells are read by position, so a reordered
        /// sheet shifts fields even when the headers still match.
        /// </summary>
        private const int PLZ_Index = 0;
        private const int Zusatzziffer_Index = 1;
        private const int Ortschaft_Index = 2;
        private const int Kantonskürzel_Index = 4;
        private const int BFSNr_Index = 5;
        private const int Gemeindename_Index = 6;
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
        private string                  _url;
        private string                  _localPath;
        private byte[]                  _localFile;
        /// <summary>
        /// Get returns this field itself, so every caller holds the same cached list.
        /// </summary>
        private readonly List<IMunicipality> _municipalities;

        public MunicipalityService()
        {
            _municipalities = new List<IMunicipality>();
        }

        /// <summary>
        /// Returns the same instance for chaining; several sources may be set, and Get decides
        /// which one is used.
        /// </summary>
        public MunicipalityService File(byte[] file)
        {
            _localFile = file;
            return this;
        }

        public MunicipalityService File(string path)
        {
            _localPath = path;
            return this;
        }

        public MunicipalityService Url(string url)
        {
            _url = url;
            return this;
        }

        /// <summary>
        /// Empties the cache so the next Get reloads from the configured source.
        /// </summary>
        public void Reset()
        {
            _municipalities.Clear();
        }

        public List<IMunicipality> Get()
        {
            Logger.Debug("Get municipalities called");
            // A non-empty list means an earlier load succeeded; ReadExcel throws on a sheet with
            // no rows, so an empty result is never cached.
            if (_municipalities != null && _municipalities.Count > 0)
            {
                Logger.Debug("Municipalities already loaded, get them back");
                return _municipalities;
            }

            if (!string.IsNullOrEmpty(_url))
            {
                Logger.Debug("Opening url:" + _url);
                using (var wr = (HttpWebResponse)WebRequest.Create(_url).GetResponse())
                {
                    using (var source = wr.GetResponseStream())
                    {
                        using (var target = new MemoryStream())
                        {
                            // The response is buffered in memory so the Excel reader gets a
                            // seekable stream.
                            source.CopyTo(target);
                            ReadExcel(target);
                        }
                    }
                }

            }
            else if (!string.IsNullOrEmpty(_localPath))
            {
                Logger.Debug("Opening file:" + _localPath);
                using (var fs = new FileStream(_localPath, FileMode.Open, FileAccess.Read))
                {
                    ReadExcel(fs);
                }

            }
            else if (_localFile != null)
            {
                Logger.Debug("Opening file from byte[]");
                using (var fs = new MemoryStream(_localFile))
                {
                    ReadExcel(fs);
                }
            }
            else
            {
                throw new Exception("Neither URL or local path were defined");
            }
            Logger.Debug($"Converted {_municipalities?.Count} Municipalities");
            return _municipalities;
        }

        private void ReadExcel(Stream stream)
        {
            using (var reader = ExcelReaderFactory.CreateReader(stream))
            {
                // The filter passes only the sheet at zero-based index 2, so Tables[0] is that
                // sheet; its first row becomes column names, not data.
                var result = reader.AsDataSet(new ExcelDataSetConfiguration
                {
                    FilterSheet = (tableReader, sheetIndex) => sheetIndex == 2,
                    ConfigureDataTable =
                        _ => new ExcelDataTableConfiguration
                        {
                            UseHeaderRow = true
                        }
                }).Tables[0];
                if (result == null || result.Rows.Count == 0) throw new Exception(Resources.MunicipalityService_Get_Keine_Daten_gefunden_im_Excel_sheet);
                Logger.Debug($"Excel rows count: {result.Rows.Count}");
                // Rows are collected locally first, so a failed cast or conversion aborts the load
                // before anything is added to the cache.
                var loaded = new List<IMunicipality>();
                foreach (DataRow row in result.Rows)
                {
                    // Text cells are cast directly and numeric ones converted, e.g. a row 3000, 0,
                    // Bern, …, BE, 351, Bern gives PLZ 3000, Zusatzziffer 0, BFSNr 351.
                    loaded.Add(new Municipality
                    {
                        Gemeindename = (string)row[Gemeindename_Index],
                        BFSNr = Convert.ToInt32(row[BFSNr_Index]),
                        PLZ = Convert.ToInt32(row[PLZ_Index]),
                        Ortschaftsname = (string)row[Ortschaft_Index],
                        Zusatzziffer = Convert.ToInt32(row[Zusatzziffer_Index]),
                        Kantonskürzel = (string)row[Kantonskürzel_Index]
                    });
                }
                _municipalities?.AddRange(loaded);
            }
        }
    }
}
