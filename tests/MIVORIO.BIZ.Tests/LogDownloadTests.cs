/*
 * Zips the program's log files for download and checks what lands in the archive. The constructor
 * points XDG_CONFIG_HOME and the current directory into a fresh temporary folder, so no log folder
 * exists yet. Dispose restores both and then deletes that folder. The test expects zipping to fail
 * first, then writes two logs where the service reads them and expects both in the archive.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using ICSharpCode.SharpZipLib.Zip;
using MIVORIO.BIZ.ioc;
using MIVORIO.BIZ.Service;
using Xunit;

namespace MIVORIO.BIZ.Tests
{
    /// <summary>
    /// The log files zipped for download through <see cref="LogService"/> as <see cref="Bootstrapper"/> hands it out.
    /// The user's application data (XDG_CONFIG_HOME under Mono) and the current folder (where the save dialog leaves
    /// the program) point at a folder of the test's own.
    /// </summary>
    public class LogDownloadTests : IDisposable
    {
        /// <summary>
        /// A new GUID per instance gives each test its own folder.
        /// </summary>
        readonly string _root = Path.Combine(Path.GetTempPath(), "payroll_logs_" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Both process-wide settings are captured before the constructor changes them, so Dispose
        /// can put them back.
        /// </summary>
        readonly string _configHome = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
        readonly string _currentDirectory = Environment.CurrentDirectory;

        public LogDownloadTests()
        {
            Directory.CreateDirectory(Path.Combine(_root, "out"));
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", _root);
            Environment.CurrentDirectory = Path.Combine(_root, "out");
        }

        public void Dispose()
        {
            // The current directory is restored before the delete, so the process no longer sits
            // inside the folder being removed.
            Environment.CurrentDirectory = _currentDirectory;
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", _configHome);
            Directory.Delete(_root, true);
        }

        [Fact]
        public void LogFilesAreZippedUnderTheChosenName()
        {
            var logs = Bootstrapper.GetInstance<LogService>();
            Assert.False(logs.TryZipLogs(Path.Combine(_root, "out", "logs.zip"), out var errors));
            Assert.Single(errors);

            // The private static LogFolder is read by reflection. Its backslashes become slashes
            // for Unix, and it is appended to _root by plain concatenation.
            var logFolder = _root + ((string)typeof(LogService).GetField("LogFolder", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Replace('\\', '/');
            Directory.CreateDirectory(logFolder);
            File.WriteAllText(Path.Combine(logFolder, "logfile.txt"), "start");
            File.WriteAllText(Path.Combine(logFolder, "logfile.1.txt"), "older");

            Assert.True(logs.TryZipLogs(Path.Combine(_root, "out", "logs.zip"), out errors));
            Assert.Empty(errors);
            // GetLogFile is expected to pick the current log, logfile.txt, not the rotated
            // logfile.1.txt.
            Assert.Equal("start", File.ReadAllText(logs.GetLogFile(out errors)));
            using (var zip = new ZipFile(Path.Combine(_root, "out", "logs.zip")))
            {
                // The entry names are sorted, so the check doesn't depend on the order the entries
                // were written in.
                Assert.Equal(new[] { "logfile.1.txt", "logfile.txt" }, zip.Cast<ZipEntry>().Select(x => x.Name).OrderBy(x => x));
            }
        }
    }
}
