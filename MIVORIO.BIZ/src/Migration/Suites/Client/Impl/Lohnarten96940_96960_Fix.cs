/*
 * Sets status 2 and fixed display texts on wage types 96940 and 96960. Each one is looked up by
 * primary key through the Lohnart DAO and saved on its own when it is changed.
 */
using DevExpress.Xpo;
using MigrationService.API;
using NLog;
using MIVORIO.BIZ.ioc;

namespace MIVORIO.BIZ.Migration.Suites.Client.Impl
{
    class Lohnarten96940_96960_Fix : ISqlExecutable
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
        private readonly Lohnart _lohnartDao = Bootstrapper.GetInstance<Lohnart>();

        public void Execute(UnitOfWork uow)
        {
            Logger.Debug("Migrating Lohnarten");

            // A missing row is skipped without a message, so a database without this wage type
            // passes through unchanged.
            var lohnart = _lohnartDao.ByPK(uow, 96940);
            if (lohnart != null)
            {
                // Only a null or zero loastatus is changed. Because the step sets 2, running it
                // again leaves the row alone, as it does any row with another status.
                if (!lohnart.loastatus.HasValue
                    || lohnart.loastatus.Value == 0)
                {
                    Logger.Debug("Migrating lohnart 96940");

                    lohnart.loastatus = 2;

                    lohnart.STDBezeichnung = "AG Parifond";
                    lohnart.bezeichnung0 = "AG Parifond";
                    lohnart.bezeichnung1 = "Parifond";
                    lohnart.bezeichnung2 = "Parifond";
                    lohnart.bezeichnung3 = "Parifond";

                    uow.Save(lohnart);
                }
            }

            var lohnart1 = _lohnartDao.ByPK(uow, 96960);
            if (lohnart1 != null)
            {
                if (!lohnart1.loastatus.HasValue
                    || lohnart1.loastatus.Value == 0)
                {
                    Logger.Debug("Migrating lohnart 96960");

                    lohnart1.loastatus = 2;

                    // Only the standard text and the first two language texts are replaced here;
                    // bezeichnung2 and bezeichnung3 keep their values.
                    lohnart1.STDBezeichnung = "AG Familien EL-Abzug(nur Waadt)";
                    lohnart1.bezeichnung0 = "AG Familien EL-Abzug(nur Waadt)";
                    lohnart1.bezeichnung1 = "Prestations compl.pour familles";

                    uow.Save(lohnart1);
                }
            }
        }
    }
}
