/*
 * Links the local Topal settings to a client on the Topal Fibu server. NeedGuidMigration reports
 * whether a GUID is still missing. MigrateTopalMandantenGuid loads the server's clients through a
 * Manager handle, matches one by name or else by ID, and copies its GUID and name into the
 * Optionen record. The record is saved only when a number range with the configured
 * TopalNumKreisID is also found. The finally block logs out and closes the manager on every exit
 * path while it is still connected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Commons;
using NLog;
using TopalClient;
using TopalServerAPI;

namespace MIVORIO.BIZ.Fibu.Com
{
    using Manager = TopalServerAPI.Manager;
    using IClient = TopalServerAPI.IClient;

    public class FibuUtils
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        public bool NeedGuidMigration()
        {
            var optionen = Optionen.Data(-1);
            return string.IsNullOrWhiteSpace(optionen.TopalGUID);
        }

        public  void MigrateTopalMandantenGuid(object handle)
        {
            if (!Optionen.Data(-1).TopalAktiv)
            {
                return;
            }

            // The handle is typed object. Anything other than a Manager ends the method without
            // contacting the server.
            var manager = handle as Manager;
            if (manager == null)
            {
                return;
            }

            var optionen = Optionen.Data(-1);
            try
            {
                manager.LoadGlobalClients();

                var clients = manager.Clients?.Cast<IClient>().ToList();

                if (clients == null || !clients.Any())
                {
                    Logger.Warn($"No clients found on Topal Fibu Server");
                    return;
                }

                var s = new List<string>();
                foreach (var client in clients)
                {
                    s.Add($"ID:{client.ID}, Name:{client.Name}");
                }
                Logger.Debug("Clients loaded: " + String.Join(",",s));
                Logger.Debug("Trying find client via name " + optionen.TopalName);
                // string.Equals compares the names case-sensitively. SingleOrDefault throws if two
                // clients share the name or ID, and that exception propagates after the finally
                // block has closed the manager.
                var topalClient = clients.SingleOrDefault(x => x.Name.Equals(optionen.TopalName));
                if (topalClient == null) 
                {
                    Logger.Debug($"Trying find client via ID {optionen.TopalClientID}");
                    topalClient = clients.SingleOrDefault(x => x.ID == optionen.TopalClientID);
                }
                    

                if (topalClient != null)
                {
                    Logger.Debug($"Client found {topalClient.GUID}, storing..");
                    // These values are set in memory only. The early returns below leave them
                    // unsaved.
                    optionen.TopalGUID = topalClient.GUID.ToString();
                    optionen.TopalMandantResolved = topalClient.Name;
                    
                    Logger.Debug($"Trying find NumRange via NumKreisID {optionen.TopalNumKreisID}");
                    // A negative TopalNumKreisID counts as no number range configured.
                    if (optionen.TopalNumKreisID < 0)
                    {
                        Logger.Debug($"NumKreisID is not set: {optionen.TopalNumKreisID}, skipping");
                        return; 
                    }
                    
                    
                    manager.LoadNumRanges();
                    var numRanges = manager.NumRanges?.Cast<INumRange>().ToList();
                    if (numRanges.IsNullOrEmpty())
                    {
                        Logger.Debug($"No NumRange data found for client {topalClient.GUID}, skipping");
                        return;
                    }

                    // The matching range serves only as a condition for saving. None of its values
                    // are copied into the options.
                    var numRange = numRanges.SingleOrDefault(x => x.ID == optionen.TopalNumKreisID);
                    if (numRange == null)
                    {
                        Logger.Debug($"No NumRange data found with ID {optionen.TopalNumKreisID} for client {topalClient.GUID}, skipping");
                        return;
                    }
                    
                    optionen.Save();
                    return;
                }
                Logger.Debug("Fibu Client not found, exiting");

            }
            finally
            {
                if (manager != null && manager.IsConnected)
                {
                    manager.Logout();
                    manager.Close();
                }
            }
        }
    }
}
