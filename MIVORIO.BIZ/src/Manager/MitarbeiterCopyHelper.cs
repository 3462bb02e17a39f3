/*
 * Copies selected data from one employee to another: person data via PersonPropertiesCopy and the
 * source's current position via StellePropertiesCopy. Callers build the helper, attach a progress
 * callback through Notification, then call Copy. A null option object skips its whole section.
 */
using System;
using NLog;
using MIVORIO.BIZ.ioc;
using MIVORIO.BIZ.Properties;

namespace MIVORIO.BIZ.Manager
{
    public class MitarbeiterCopyHelper
    {
        static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        readonly sal_mitarbeiter _source;
        readonly sal_mitarbeiter _target;
        readonly sal_xxmitarbeiterstelle _targetStelle;
        readonly sal_lohncodeHist _lcHist;
        /// <summary>
        /// Resolved from the Bootstrapper when the helper is constructed, not passed in.
        /// </summary>
        readonly MitarbeiterStelle _mitarbeiterstelleDao = Bootstrapper.GetInstance<MitarbeiterStelle>();
        readonly PersonOptions _personOptions;
        readonly StelleOptions _stelleOptions;
        Action<string, int> _notificationHandler;

        public MitarbeiterCopyHelper(sal_mitarbeiter source, sal_mitarbeiter target, sal_xxmitarbeiterstelle targetStelle, sal_lohncodeHist lcHist, PersonOptions personOptions, StelleOptions stelleOptions)
        {
            _source = source;
            _target = target;
            _targetStelle = targetStelle;
            _lcHist = lcHist;
            _personOptions = personOptions;
            _stelleOptions = stelleOptions;
        }

        /// <summary>
        /// Returns this so it can be chained before Copy. Copy invokes the handler directly
        /// whenever a section runs, so it must be set first.
        /// </summary>
        public MitarbeiterCopyHelper Notification(Action<string, int> notificationHandler)
        {
            _notificationHandler = notificationHandler;
            return this;
        }

        public void Copy()
        {
            Logger.Debug($"Start copying data from person {_source} to person {_target}");

            if (_personOptions != null)
            {
                _notificationHandler.Invoke(Resources.MitarbeiterCopyHelper_Copy_Personen_Daten_kopieren, 2);
                new PersonPropertiesCopy(_source, _target, _lcHist, _personOptions).Copy();
            }
            if (_stelleOptions != null)
            {
                _notificationHandler.Invoke(Resources.MitarbeiterCopyHelper_Copy_Stellen_Daten_kopieren, 3);
                // The source's position is looked up at copy time, while the target position is
                // the one given to the constructor.
                new StellePropertiesCopy(_mitarbeiterstelleDao.GetAktuelleStelle(_source.key_mitarbeiter, null),
                    _targetStelle, _stelleOptions).Copy();
            }
        }
    }

    /// <summary>
    /// Boolean flags handed unchanged to PersonPropertiesCopy, which decides how each is read.
    /// </summary>
    public class PersonOptions
	{
		public bool Personalien { get; set; }
		public bool Qst { get; set; }
		public bool ResFelder { get; set; }
		public bool Lohncodes { get; set; }
		public bool Familie { get; set; }
		public bool Notizen { get; set; }
		public bool Auszahlung { get; set; }
	}
}
