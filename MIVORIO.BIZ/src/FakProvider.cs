/*
 * Looks up numeric FAK parameters by code number for one person in the current payroll run. The
 * constructor loads the employee and checks whether the Fak-Verband is active. It then resolves
 * the canton once, or throws a ManagedException. Each GetFakParameter call uses that canton in one
 * of two ways. Without the Fak-Verband, it asks the central service. With it, it follows the
 * canton's Fak-Verband insurance, then that insurance's history entry valid on the settlement
 * date, then the item for the code number.
 */
using Commons;
using Commons.API.i18n;
using Commons.Exceptions;
using Commons.Service;
using MIVORIO.BIZ.Connection;
using PayrollAdminBIZ.API.Service;
using MIVORIO.BIZ.Dao;
using NLog;
using PayrollAdminBIZ.IOC;

namespace MIVORIO.BIZ
{
	public class FakProvider
	{
	    private readonly IFakService _fakService = Bootstrapper.GetInstance<IFakService>();
        private readonly int _persKey;
		private readonly sal_mitarbeiter _mitarbeiter;
        private readonly MitarbeiterHistoryDao _mitarbeiterHistoryDao = ioc.Bootstrapper.GetInstance<MitarbeiterHistoryDao>();
        private readonly IVersicherungDao _versicherungDao = ioc.Bootstrapper.GetInstance<IVersicherungDao>();
        private readonly FirmaVersicherungDao _firmaVersicherungDao = ioc.Bootstrapper.GetInstance<FirmaVersicherungDao>();
        private readonly CantonService _cantonService = ioc.Bootstrapper.GetInstance<CantonService>();
        private readonly string _currentCanton;
        private readonly bool _useFakVerband;
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

		/// <summary>
		/// The steps must run in this order, because GetFakKanton reads _mitarbeiter as a fallback
		/// and for its error texts. A person without a resolvable canton makes construction throw.
		/// </summary>
		public FakProvider(int persKey)
        {
			_persKey = persKey;
			_mitarbeiter = Mitarbeiter.DataClass(_persKey);
            _useFakVerband = _versicherungDao.IsFakVerbandActive();
            _currentCanton = GetFakKanton();
        }


		public int GetPersKey()
		{
			return _persKey;
		}


		/// <summary>
		/// Only the central service path can return null. The Fak-Verband path returns 0 wherever
		/// data is missing.
		/// </summary>
		public double? GetFakParameter(int codenummer)
        {
            if (!_useFakVerband)
            {
                return GetFakParamFromCentralService(codenummer);
            }

		    return GetFakParameterFromFakVerband(codenummer);
		}

        private double? GetFakParameterFromFakVerband(int codenummer)
        {
            Logger.Debug("Fak-Verband is active, getting data from FAK Verband from canton " + _currentCanton);
            var fakVersicherung = _versicherungDao.GetFakVerbandVersicherungByKanton(_currentCanton);
            if (fakVersicherung == null)
            {
                Logger.Debug("Kein FAK Verband Vers mit Canton " + _currentCanton + " gefunden");
                // No Fak-Verband insurance for the canton yields 0, not an exception.
                return 0;
            }
            // Picks the insurance history entry valid on the settlement date of the current
            // payroll run.
            var versHist = VersicherungsHistory.GetActualData(fakVersicherung.key_versicherung, Lohnlauf.GetAbrechnungsDatum());
            if (versHist == null) {
                Logger.Debug($"Kein VersHist mit Vers {fakVersicherung.key_versicherung} und Datum {Lohnlauf.GetAbrechnungsDatum():dd.MM.yyyy} gefunden");
                return 0;
            }

            var item = _firmaVersicherungDao.GetPGItem(versHist.Id, codenummer);
			// A missing item, or an item with a null value, gives 0.
			return (double?)item?.wert ?? 0;
        }

        private double? GetFakParamFromCentralService(int codenummer)
        {
            Logger.Debug($"Get Fak Param from central service for Canton:{_currentCanton} and codenummer {codenummer}");
			var value = _fakService.GetRowData(_currentCanton, Lohnlauf.GetAbrechnungsDatum(), codenummer);
			Logger.Debug($"Fak Param for  Canton:{_currentCanton} and codenummer {codenummer}: {value}");
			return value;
		}

        private string GetFakKanton()
        {
            Logger.Debug($"Getting FAK  Canton  for Person {_persKey}");
            // The history record for the current payroll run takes precedence over the employee
            // master record.
            var mitarbeiterHist = _mitarbeiterHistoryDao.ByMitarbeiter(_persKey, Lohnlauf.AktuellerKey);
            Logger.Debug("Mitarbeiter history:{0}", mitarbeiterHist?.Id);
            // Falls back to the master record's FK_FAK when there is no history record or its
            // FK_FAK is null.
            var currentFak = mitarbeiterHist?.FK_FAK ?? _mitarbeiter.FK_FAK;
            Logger.Debug("Mitarbeiter FAK:" + currentFak?.bezeichnung);

            if (currentFak == null)
            {
                throw new ManagedException(string.Format(Properties.Resources.Loer_KizuKinder_Kein_FAK_Kanton_für_Person___0____1___2___zugewiesen,
                    _mitarbeiter.PersNr.SecureTrim(),
                    _mitarbeiter.Name.SecureTrim(),
                    _mitarbeiter.Vorname.SecureTrim()));
            }

            var fakVersicherung = currentFak.fk_versicherung;

            if (fakVersicherung == null)
            {
                throw new ManagedException(string.Format(Properties.Resources.ZulagenProvider_Calculate_Keine_Versicherung_gesetzt_auf_FAK__0_, currentFak.bezeichnung.SecureTrim()));
            }

            // The canton comes from the insurance linked to the FAK, not from the person.
            var canton = _cantonService.GetCantonShortName(fakVersicherung?.fk_kanton);
            
            Logger.Debug("Mitarbeiter Canton:" + canton);
            // A null or empty short name is treated as a missing canton and stops processing with
            // a message naming the insurance.
            if (string.IsNullOrEmpty(canton))
            {
                throw new ManagedException(string.Format(Properties.Resources.ZulagenProvider_Calculate_Kein_Kanton_gesetzt_in_der_Versicherung__0_, I18nUtils.GetBezeichnung((I18nBezeichnung)fakVersicherung)));
            }
            return canton;
        }
    }
}
