/*
 * Syncs the Swiss localities in sal_ortschaften with a municipality list read from an embedded
 * resource. Execute gets the list from the municipality service and passes it to the nested
 * OrtschaftenMigrator. That class matches each list entry to an existing row by locality name,
 * postal code and municipality number. Matched rows are updated only where the municipality name,
 * Zusatzziffer or canton differ, unmatched entries become new rows, and existing rows that match
 * no entry are flagged deleted. The saves run in that order: updates, then inserts after key
 * numbering, then deletions.
 */
using System.Collections.Generic;
using System.Linq;
using Commons;
using MIVORIO.BIZ.Dao;
using DevExpress.Xpo;
using MigrationService.API;
using MunicipalityService;
using MunicipalityService.API;
using MIVORIO.BIZ.ioc;
using NLog;

namespace MIVORIO.BIZ.Migration.Suites.Client.Impl
{
    class OrtschaftenMigration : ISqlExecutable
    {
        class OrtschaftenMigrator
        {
            private readonly KantonDao _kantonDao = Bootstrapper.GetInstance<KantonDao>();
            private readonly PLZOrt _plzOrtDao = Bootstrapper.GetInstance<PLZOrt>();

            internal void Migrate(UnitOfWork uow, List<IMunicipality> municipalities)
            {
                var now = System.DateTime.Now; 

                // Only rows whose trimmed land is CH take part, so foreign localities are never
                // updated or flagged.
                var existingOrtschaften = new XPCollection<sal_ortschaften>(uow)
                    .Where(x => Helper.SecureTrim(x.land) == "CH") // Ignore ausländischen
                    .ToList();

                var toUpdate = new List<sal_ortschaften>();
                var toInsert = new List<sal_ortschaften>();

                // Map from canton abbreviation to canton, read once and used to set fk_kanton on
                // inserted and changed rows.
                var ktMappings = _kantonDao.GetKantonKuerzelMap(uow);

                var processed = 0;

                foreach (var municipality in municipalities)
                {
                    // The first matching row is used. A row matched by several list entries is
                    // updated, and added to toUpdate, once per match.
                    var existing = existingOrtschaften.FirstOrDefault(x => SameMunicipality(x, municipality));

                    if (existing == null)
                    {
                        ProcessInsertGemeinde(uow, municipality, ktMappings, toInsert, now);
                    }
                    else
                    {
                        ProcessUpdateGemeinde(existing,
                            municipality,
                            ktMappings,
                            toUpdate,
                            now);
                    }

                    processed++;
                }

                uow.Save(toUpdate);

                // New rows get consecutive keys starting at the DAO's unique key; for example, a
                // start of 500 gives 500, 501 and 502 for three inserts. The keys must be set
                // before the insert save.
                var key_plzortnr = _plzOrtDao.GetUniqueKey(uow);
                foreach (var ins in toInsert)
                {
                    ins.key_plzortnr = key_plzortnr;
                    key_plzortnr++;
                }

                uow.Save(toInsert);


                // Deletion is judged against the rows loaded at the start, so newly inserted rows
                // are never flagged; only the deleted flag is set and saved.
                var toDelete = existingOrtschaften.Where(x => municipalities.All(m => !SameMunicipality(x, m))).ToList();
                toDelete.ForEach(x => x.deleted = true);

                uow.Save(toDelete);
            }

            private void ProcessInsertGemeinde(UnitOfWork uow, IMunicipality item, IReadOnlyDictionary<string, sal_kantone> ktMappings, ICollection<sal_ortschaften> toInsert,
                System.DateTime now)
            {
                Logger.Debug($"Inserting gemeinde {item.BFSNr},{item.PLZ}-{item.Ortschaftsname}");

                // If the abbreviation is not in the map, the row is still inserted, with kt set
                // and fk_kanton null.
                sal_kantone kantone = null;
                if (ktMappings.TryGetValue(item.Kantonskürzel, out var k))
                {
                    kantone = k;
                }

                // insertuser is read from SessionManager.Current.LoggedInUser, so a logged-in
                // session must exist when this step runs.
                toInsert.Add(new sal_ortschaften(uow)
                {
                    kt = item.Kantonskürzel,
                    fk_kanton = kantone?.FK_Kanton,
                    land = "CH",
                    ort = item.Ortschaftsname,
                    plz = item.PLZ.ToString(),
                    GDENr = item.BFSNr,
                    gemeinde = item.Gemeindename,
                    zusatzZiffer = item.Zusatzziffer,
                    update = now,
                    insertdate = now,
                    insertmachine = System.Environment.MachineName,
                    insertuser = SessionManager.Current.LoggedInUser.Loginname
                });
            }
            private void ProcessUpdateGemeinde(sal_ortschaften ortschaft, IMunicipality item, IReadOnlyDictionary<string, sal_kantone> ktMappings,
                ICollection<sal_ortschaften> toSave, System.DateTime now)
            {
                var shouldUpdate = false;

                // Municipality names are compared trimmed and ignoring case; an empty or blank
                // stored name always counts as changed.
                if (string.IsNullOrWhiteSpace(Helper.SecureTrim(ortschaft.gemeinde)) ||
                    !Helper.SecureTrim(ortschaft.gemeinde).ToLowerInvariant()
                        .Equals(Helper.SecureTrim(item.Gemeindename).ToLowerInvariant()))
                {
                    Logger.Debug(@"Gemeindename changed " + ortschaft.gemeinde + " -> " + item.Gemeindename);
                    ortschaft.gemeinde = item.Gemeindename;
                    shouldUpdate = true;
                }

                // A null stored Zusatzziffer always counts as changed.
                if (!ortschaft.zusatzZiffer.HasValue || ortschaft.zusatzZiffer.Value != item.Zusatzziffer)
                {
                    Logger.Debug($"Zusatzziffer changed {ortschaft.zusatzZiffer} -> {item.Zusatzziffer}");
                    ortschaft.zusatzZiffer = item.Zusatzziffer;
                    shouldUpdate = true;
                }

                if (!Helper.SecureTrim(ortschaft.kt).ToLowerInvariant()
                    .Equals(Helper.SecureTrim(item.Kantonskürzel).ToLowerInvariant()))
                {
                    Logger.Debug(@"Kanton changed " + Helper.SecureTrim(ortschaft.kt) + " -> " + item.Kantonskürzel);
                    ortschaft.kt = item.Kantonskürzel;

                    // When the new abbreviation is not in the map, kt changes but fk_kanton keeps
                    // its old canton.
                    if (ktMappings.TryGetValue(item.Kantonskürzel, out var k))
                    {
                        ortschaft.fk_kanton = k.FK_Kanton;
                    }

                    shouldUpdate = true;
                }

                // Unchanged rows get no new timestamp and are not saved.
                if (!shouldUpdate)
                {
                    return;
                }

                ortschaft.update = now;
                toSave.Add(ortschaft);

                Logger.Debug($"Gemeinde needs to be updated {item.BFSNr},{item.PLZ}-{item.Ortschaftsname}");
            }
            /// <summary>
            /// A row matches when its trimmed ort equals Ortschaftsname ignoring case, its trimmed
            /// plz equals PLZ as text, and GDENr equals BFSNr; for example, a stored plz of " 8000
            /// " matches PLZ 8000.
            /// </summary>
            private System.Func<sal_ortschaften, IMunicipality, bool> SameMunicipality => (ort, municipality) =>
                Helper.SecureTrim(ort.ort).ToLower().Equals(municipality.Ortschaftsname.ToLower())
                && Helper.SecureTrim(ort.plz).ToLower().Equals(municipality.PLZ.ToString().ToLower())
                && ort.GDENr == municipality.BFSNr;
        }

        #region Private Fields

        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// The municipality list comes from the Municipalities resource of MIVORIO.BIZ and is read
        /// through MunicipalityServiceFile when this step is built.
        /// </summary>
        private readonly IMunicipalityService _municipalityService = MunicipalityServiceProvider.MunicipalityServiceFile(MIVORIO.BIZ.Properties.Resources.Municipalities);

        #endregion

        #region Implementation of ISqlExecutable

        public void Execute(UnitOfWork uow)
        {
            Logger.Debug("Migrating Ortschaften");

            var municipalities = _municipalityService.Get();

            new OrtschaftenMigrator().Migrate(uow, municipalities);
        }

        #endregion
    }
}
