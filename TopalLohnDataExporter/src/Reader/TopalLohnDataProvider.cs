/*
 * Fetches the export rows in three steps: connect through the ConnectionService, load all
 * employees' browser rows through the Mitarbeiter instance from the container, and turn them into
 * export items with PersDataModelBuilder. Progress and log messages go to callbacks that the
 * caller may replace through the chained setters. The builder's error list is passed out
 * unchanged, and items it could not build may be null.
 */
using System;
using System.Collections.Generic;
using Commons;
using ImportExportService.API.Model;
using ImportExportService.PersonenData;
using MIVORIO.BIZ;
using MIVORIO.BIZ.ioc;
using TopalLohnDataExporter.Connections;

namespace TopalLohnDataExporter.Reader
{
    /// <summary>
    /// Connects to the payroll database, loads the browser rows of all employees and builds the
    /// export items from them.
    /// </summary>
    public class TopalLohnDataProvider
    {
        private readonly ConnectionService _connectionService;
        /// <summary>
        /// Both callbacks start as empty delegates, so Read works when the caller sets neither.
        /// </summary>
        private Action<string> _logAction = s => { };
        private Action<string, int, int> _progressAction = (s, c, m) => { };

        public TopalLohnDataProvider(ConnectionService connectionService)
        {
            _connectionService = connectionService;
        }

        public TopalLohnDataProvider LogAction(Action<string> logAction)
        {
            _logAction = logAction;
            return this;
        }

        public TopalLohnDataProvider ProgressAction(Action<string, int, int> progressAction)
        {
            _progressAction = progressAction;
            return this;
        }

        public List<ImportExportDataItem> Read(out List<IErrorLog> errors)
        {
            _connectionService.Connect();
            // Progress runs on a scale of 2: 0 before reading, 1 before building, and 2 with an
            // empty message when done.
            _progressAction("Personen werden gelesen", 0, 2);
            // The rows come from whatever database the preceding Connect call set up, which is why
            // Connect has to run first.
            var rows = Bootstrapper.GetInstance<Mitarbeiter>().AllePersonenData(false);
            _logAction(rows.Count + " Personen gelesen");
            _progressAction("Personendaten werden aufbereitet", 1, 2);
            // The builder creates the error list, and its count is logged after progress has
            // reached 2 of 2.
            var items = new PersDataModelBuilder().Build(rows, out errors);
            _progressAction("", 2, 2);
            _logAction(errors.Count + " Fehler beim Aufbereiten");
            return items;
        }
    }
}
