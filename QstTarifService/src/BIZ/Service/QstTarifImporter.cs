/*
 * A caller sets the importer up through the chained setters Url, Year and ProgressAction, then
 * calls Import. Import loads the raw bytes, splits them into lines and parses them one by one
 * inside a single ADM transaction. The header from a 00 record is kept across lines until a 99
 * record completes and logs it. Each 06 record becomes a saved tariff row stamped with the
 * configured year and one shared creation time. Format errors are collected per line rather than
 * ending the loop, and the transaction is committed only when none were collected.
 */
using ADM.DAL.Mdo;
using Commons.API.DAL;
using DevExpress.Xpo;
using NLog;
using QstTarifService.API.Model;
using QstTarifService.BIZ.Model;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Text;

namespace QstTarifService.BIZ.Service
{
    /// <summary>
    /// Reads the federal withholding-tax tariff file (fixed-width text, one record per line; a zip archive
    /// of such files is read entry by entry) from a URL or a file path and stores its tariff records (06)
    /// as rows of the given year. Initial (00) and closing (99) records give the canton header; other
    /// record types are skipped. Nothing is stored when a line cannot be read.
    /// </summary>
    class QstTarifImporter
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Progress is reported at line indexes 0, 1000, 2000 and so on, so with 2500 lines the
        /// callback sees 0, 1000 and 2000, then 2500 of 2500.
        /// </summary>
        private const int ProgressStep = 1000;
        private readonly IConnectionProvider _connectionProvider;
        private string _url;
        /// <summary>
        /// Stays 0 unless Year is called, and every stored row gets this value.
        /// </summary>
        private int _year;
        private Action<string, int, int> _progressAction;

        public QstTarifImporter(IConnectionProvider connectionProvider)
        {
            _connectionProvider = connectionProvider;
        }

        public QstTarifImporter Url(string url)
        {
            _url = url;
            return this;
        }

        public QstTarifImporter Year(int year)
        {
            _year = year;
            return this;
        }

        public QstTarifImporter ProgressAction(Action<string, int, int> progressAction)
        {
            _progressAction = progressAction;
            return this;
        }

        public bool Import(out List<string> errors)
        {
            errors = new List<string>();
            // All lines, including those of every zip entry, are read before the session opens, so
            // a failed download or file read throws before any transaction starts.
            var lines = ReadLines(Load());
            var message = Commons.Properties.Resources.QstTarifImporter_Import_Daten_analysieren;
            using (Session session = _connectionProvider.GetSession(Database.ADM))
            {
                session.BeginTransaction();
                IQstHeader header = null;
                // One timestamp for the whole run, so all rows of one import share the same
                // CreatedOn.
                var now = DateTime.Now;
                for (int i = 0; i < lines.Count; i++)
                {
                    if (i % ProgressStep == 0)
                    {
                        _progressAction?.Invoke(message, i, lines.Count);
                    }
                    var line = lines[i];
                    try
                    {
                        // The record type is the first two characters, and a shorter line yields a
                        // shorter or empty type that matches no case.
                        switch (Field(line, 0, 2))
                        {
                            case "00":
                                header = new QstHeader
                                {
                                    Kanton = Field(line, 2, 2),
                                    SSL = Field(line, 4, 40),
                                    Erstellungsdatum = Date(line, 44)
                                };
                                break;
                            case "06":
                                // Amounts carry two implied decimals: the nine digits 000123450
                                // give 1234.50, and the five-digit rate 00750 gives 7.50.
                                new AdmQstTarif(session)
                                {
                                    Recordart = Field(line, 0, 2),
                                    Transaktionsart = Field(line, 2, 2),
                                    Kanton = Field(line, 4, 2),
                                    Qstcode = Field(line, 6, 10),
                                    Gültigab = Date(line, 16),
                                    Einkommenab = Number(line, 24, 9) / 100d,
                                    Schritt = Number(line, 33, 9) / 100d,
                                    Geschlecht = Field(line, 42, 1),
                                    Anzkinder = (int)Number(line, 43, 2),
                                    Steuerfr = Number(line, 45, 9) / 100d,
                                    Steuerpr = Number(line, 54, 5) / 100d,
                                    Status = Field(line, 59, 3),
                                    Year = _year,
                                    CreatedOn = now
                                }.Save();
                                break;
                            case "99":
                                if (header != null)
                                {
                                    header.NrOfRecords = (int)Number(line, 4, 8);
                                    Logger.Info($"QST-Tarife {header.Kanton} ({header.SSL}, {header.Erstellungsdatum:dd.MM.yyyy}): {header.NrOfRecords} Records");
                                }
                                // Cleared so the next canton block, for example from the next zip
                                // entry, does not reuse the previous header.
                                header = null;
                                break;
                        }
                    }
                    catch (FormatException e)
                    {
                        // Only FormatException is caught here. The line number is 1-based, so
                        // index 4 is reported as Zeile 5, and parsing goes on so that every bad
                        // line is listed.
                        errors.Add($"Zeile {i + 1}: {e.Message}");
                    }
                }

                _progressAction?.Invoke(message, lines.Count, lines.Count);
                // Saved rows belong to the open transaction, so rolling back discards every row of
                // this run, including rows from lines that parsed.
                if (errors.Count > 0)
                {
                    session.RollbackTransaction();
                    return false;
                }
                session.CommitTransaction();
                return true;
            }
        }

        private byte[] Load()
        {
            // A relative path such as tarif.txt fails TryCreate, and a Windows drive path parses
            // as a file URI, so both are read with File.ReadAllBytes; only non-file absolute URIs
            // are downloaded.
            if (Uri.TryCreate(_url, UriKind.Absolute, out var uri) && !uri.IsFile)
            {
                using (var client = new WebClient())
                {
                    return client.DownloadData(uri);
                }
            }
            return File.ReadAllBytes(_url);
        }

        private static List<string> ReadLines(byte[] data)
        {
            var lines = new List<string>();
            // Zip archives begin with the bytes PK, and any other content, including an empty
            // array, is read as a single text file.
            var isZip = data.Length > 1 && data[0] == 'P' && data[1] == 'K';
            using (var stream = new MemoryStream(data))
            {
                if (!isZip)
                {
                    AddLines(stream, lines);
                    return lines;
                }
                using (var zip = new ZipArchive(stream, ZipArchiveMode.Read))
                {
                    foreach (var entry in zip.Entries)
                    {
                        using (var entryStream = entry.Open())
                        {
                            AddLines(entryStream, lines);
                        }
                    }
                }
            }
            return lines;
        }

        private static void AddLines(Stream stream, List<string> lines)
        {
            // ISO-8859-1 maps each byte to one character, so the column offsets used by Field
            // match byte positions in the file.
            using (var reader = new StreamReader(stream, Encoding.GetEncoding("iso-8859-1")))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    lines.Add(line);
                }
            }
        }

        private static string Field(string line, int start, int length)
        {
            // A field that starts past the end of a short line is empty rather than an exception;
            // for example, start 44 on a 40-character line gives an empty string.
            if (start >= line.Length)
            {
                return string.Empty;
            }
            // The length is cut to what remains, so start 44 with length 8 on a 50-character line
            // takes 6 characters; blanks around the value are trimmed.
            return line.Substring(start, Math.Min(length, line.Length - start)).Trim();
        }

        /// <summary>
        /// Digits only; a blank field counts as 0.
        /// </summary>
        private static long Number(string line, int start, int length)
        {
            var field = Field(line, start, length);
            // The trimmed field must be plain digits with no sign or separator: 00012 gives 12,
            // while 1.5 or -3 throws FormatException.
            return field.Length == 0 ? 0 : long.Parse(field, NumberStyles.None, CultureInfo.InvariantCulture);
        }

        private static DateTime Date(string line, int start)
        {
            // The field must be exactly eight digits in year, month, day order; a blank or shorter
            // field throws FormatException, which Import records as a line error.
            return DateTime.ParseExact(Field(line, start, 8), "yyyyMMdd", CultureInfo.InvariantCulture);
        }
    }
}
