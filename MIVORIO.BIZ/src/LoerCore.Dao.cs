/*
 * Resolves the data-access objects, providers and parser that a wage calculation reads from the
 * Bootstrapper container, keeps a FAK provider bound to the current employee, and declares the
 * events through which calculation progress is reported. The field initializers run each time a
 * Loer is constructed, so all of these are in place before any of its methods run. The FAK
 * provider is not resolved here but built on demand from PersKey.
 */
using MIVORIO.BIZ.Dao;
using MIVORIO.BIZ.ioc;
using MIVORIO.BIZ.Parser;

namespace MIVORIO.BIZ
{
    /// <summary>
    /// The DAOs and providers of Loer whose classes are not yet built, and its progress events.
    /// </summary>
    public partial class Loer
    {
        private readonly Jahr _jahrDao = Bootstrapper.GetInstance<Jahr>();
        private readonly Lohnlauf _lohnlaufDao = Bootstrapper.GetInstance<Lohnlauf>();
        private readonly LohnLaufErrorDao _lohnLaufErrorDao = Bootstrapper.GetInstance<LohnLaufErrorDao>();
        private readonly MitarbeiterStelle _mitarbeiterStelleDao = Bootstrapper.GetInstance<MitarbeiterStelle>();
        private readonly MitarbeiterAdressen _mitarbeiterAdressen = Bootstrapper.GetInstance<MitarbeiterAdressen>();
        private readonly MitarbQstCodeHistDao _mitarbQstCodeHistDao = Bootstrapper.GetInstance<MitarbQstCodeHistDao>();
        private readonly MitarbeiterEinAustritt _einaustrittDao = Bootstrapper.GetInstance<MitarbeiterEinAustritt>();
        private readonly Vorerfassung _vorerfassungDao = Bootstrapper.GetInstance<Vorerfassung>();
        private readonly Salaer _salaerDao = Bootstrapper.GetInstance<Salaer>();
        private readonly LohncodeMAHistMappingDao _lohncodeMaHistMappingDao = Bootstrapper.GetInstance<LohncodeMAHistMappingDao>();
        private readonly JahrBerKoordDao _jahrBerKoordDao = Bootstrapper.GetInstance<JahrBerKoordDao>();
        private readonly AhvDataProvider _ahvDataProvider = Bootstrapper.GetInstance<AhvDataProvider>();
        private readonly IParser _parser = Bootstrapper.GetInstance<IParser>();

        /// <summary>
        /// Stays null until GetFakProvider first runs. While it is set, that method returns it
        /// unchanged even if PersKey has changed since, so it must be cleared to get a provider for
        /// another employee.
        /// </summary>
        private FakProvider _fakProvider;
        private ZulagenProvider _zulagenProvider;

        /// <summary>The FAK provider of the current employee; made on first use after each reset.</summary>
        private FakProvider GetFakProvider()
        {
            return _fakProvider ?? (_fakProvider = new FakProvider(PersKey));
        }

        public event ProgressValue ProgressChanged;
        public event ProgressValueAll ProgressChangedAll;
        public event ProgressPerson ProgressPersonChanged;
        public event ProgressPersBrowserStart ProgressPersBrowserStartCalc;
        public event ProgressPersBrowserEnd ProgressPersBrowserEndCalc;
    }
}
