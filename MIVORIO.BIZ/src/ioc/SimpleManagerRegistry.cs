/*
 * Registers helper, manager, migration and parser classes with the container, each with the
 * default lifecycle. IParser is bound to JintParser, and JintParser is also registered directly,
 * so callers may depend on either. An exception is logged as fatal and swallowed, leaving only the
 * registrations made before it and no success message.
 */
using NLog;
using MIVORIO.BIZ.Manager;
using MIVORIO.BIZ.Migration.Suites.Client.Impl;
using MIVORIO.BIZ.Parser;
using MIVORIO.BIZ.Service;
using StructureMap;

namespace MIVORIO.BIZ.ioc
{
    class SimpleManagerRegistry : Registry
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        public SimpleManagerRegistry()
        {
            Logger.Debug("Scanning SimpleManagerRegistry");
            try
            {
                For<FibuDataCopyHelper>().Use<FibuDataCopyHelper>();
                For<VersicherungItemManager>().Use<VersicherungItemManager>();
                For<VersicherungInfoHelper>().Use<VersicherungInfoHelper>();
                For<LizenzManager>().Use<LizenzManager>();

                //Migration
                For<LohncodeMappingMigrator>().Use<LohncodeMappingMigrator>();
                For<JahrBerechKoordMigrator>().Use<JahrBerechKoordMigrator>();
                
                For<IParser>().Use<JintParser>();
                For<JintParser>().Use<JintParser>();
            }
            catch (System.Exception exc)
            {
                Logger.Fatal(exc);
                return;
            }

            Logger.Debug("SimpleManagerRegistry successfully scanned");
        }
    }
}
