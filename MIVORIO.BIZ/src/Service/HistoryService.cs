/*
 * Fans each history operation out to six history DAOs, calling them in the order the constructor
 * adds them and handing all of them the same XPO Session. UpdateHistory, AddHistory,
 * ReplaceByHistory and the int-only DeleteHistory each open their own session and dispose it when
 * the last DAO returns. The DeleteHistory overload that takes a Session uses the caller's session
 * and leaves its lifetime to the caller.
 */
using System.Collections.Generic;
using System.Linq;
using Commons;
using Commons.API.DAL;
using DevExpress.Xpo;
using NLog;
using MIVORIO.BIZ.Dao;
using MIVORIO.BIZ.Model;
using StructureMap;

namespace MIVORIO.BIZ.Service
{
    [Singleton]
    public class HistoryService
    {
        /// <summary>
        /// Filled once in the constructor and never changed afterwards, so the order of the Add
        /// calls below is the order in which every public method reaches the DAOs.
        /// </summary>
        private readonly List<IDaoHistory> _daos = new List<IDaoHistory>();
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        public HistoryService(
            MitarbeiterHistoryDao mitarbeiterHistoryDao,
            MitarbeiterStelleHistoryDao mitarbeiterStelleHistoryDao,
            MitarbeiterAddressesHistoryDao mitarbeiterAddressesHistoryDao,
            SalärFeldHistoryDao salärFelderHistoryDao,
            KinderHistoryDao kinderHistoryDao,
            MitarbQstCodeHistDao mitarbQstCodeHistDao)
        {
            _daos.Add(mitarbeiterHistoryDao);
            _daos.Add(mitarbeiterStelleHistoryDao);
            _daos.Add(mitarbeiterAddressesHistoryDao);
            _daos.Add(salärFelderHistoryDao);
            _daos.Add(kinderHistoryDao);
            _daos.Add(mitarbQstCodeHistDao);
        }

        public void UpdateHistory(PersonStelleModel model, int lohnlauf)
        {
            Logger.Debug($"Updating history for salary cycle {lohnlauf} and PersonStelle {model}");
            using (var session = new Session())
            {
                // Each DAO gets the person key and the stelle key read from the model. A null
                // Person or Stelle throws on the first iteration, before any DAO has run.
                _daos.ForEach(x => x.UpdateHistory(session, model.Person.Key_mitarbeiter, model.Stelle.Key_MaStelle, lohnlauf));
            }
            Logger.Debug($"History for salary cycle {lohnlauf} updated");
        }

        public void AddHistory(int lohnlauf)
        {
            Logger.Debug($"Adding history for salary cycle {lohnlauf}");
            using (var session = new Session())
            {
                _daos.ForEach(x => x.AddHistory(session, lohnlauf));
            }
            Logger.Debug($"History for salary cycle {lohnlauf} added");
        }

        public void ReplaceByHistory(int lohnlauf, List<int> llToDelete)
        {
            Logger.Debug($"Replacing history for salary cycle {lohnlauf}");
            using (var session = new Session())
            {
                // Every DAO finishes its replace step before any deletion starts, and both passes
                // share this one session.
                _daos.ForEach(x => x.ReplaceByHistory(session, lohnlauf));

                Logger.Debug("Deleting all history in salary cycles " + string.Join(",", llToDelete));
                // An empty list skips the delete pass; the log line above still prints, with
                // nothing after the text.
                if (llToDelete.Any())
                {
                    _daos.ForEach(x => x.DeleteHistory(session, llToDelete));
                }

                Logger.Debug($"All history for salary cycle {lohnlauf} replaced");
                
            }
            Logger.Debug($"Replacing history for salary cycle {lohnlauf}");
        }

        /// <summary>
        /// Works in the caller's session, so it can run inside a larger unit of work. The single
        /// cycle is wrapped with AsList so it reaches the same list-taking DeleteHistory that
        /// ReplaceByHistory uses.
        /// </summary>
        public void DeleteHistory(Session session, int lohnlauf)
        {
            Logger.Debug($"Deleting history for salary cycle {lohnlauf}");
            _daos.ForEach(x => x.DeleteHistory(session, lohnlauf.AsList()));
            Logger.Debug($"History for salary cycle {lohnlauf} deleted");

        }

        /// <summary>
        /// Owns its session and disposes it once every DAO has deleted.
        /// </summary>
        public void DeleteHistory(int lohnlauf)
        {
            using (var session = new Session())
            {
                DeleteHistory(session, lohnlauf);
            }
        }
    }
}
