using System;
using System.Collections.Generic;
using Commons.Service;
using DevExpress.Xpo;
using MIVORIO.BIZ.Dao;
using MIVORIO.BIZ.ioc;
using MIVORIO.BIZ.Model;
using MIVORIO.BIZ.Qst2021.API;
using QstTarifService.API.Service;

namespace MIVORIO.BIZ
{
    public partial class Loer
    {
        private readonly Lohnart _lohnartDao = Bootstrapper.GetInstance<Lohnart>();
        private readonly LohnartIndivBasen _lohnartIndivBasenDao = Bootstrapper.GetInstance<LohnartIndivBasen>();
        private readonly FirmaVersicherungDao _firmaVersicherungDao = Bootstrapper.GetInstance<FirmaVersicherungDao>();
        private readonly SpezLohnlaufLohnartMappingDao _lohnlaufLohnartMappingDao = Bootstrapper.GetInstance<SpezLohnlaufLohnartMappingDao>();
        private readonly IVersicherungDao _versicherungDao = Bootstrapper.GetInstance<IVersicherungDao>();
        private readonly CantonService _cantonService = Bootstrapper.GetInstance<CantonService>();
        private readonly IQstModelService _qstModelService = Bootstrapper.GetInstance<IQstModelService>();
        private readonly IQstTarifService _qstTarifService = Bootstrapper.GetInstance<IQstTarifService>();

        /// <summary>Employee, position and wage type being calculated; formulas read them.</summary>
        public int PersKey { get; set; }
        public int StellenKey { get; set; }
        public int LoaKey { get; set; }

        /// <summary>Set by the parser when formulas are only checked, not calculated.</summary>
        public bool SyntaxOnly { get; set; }

        private SortedList<double, LoaStruct> _memLoa;
        private sal_lohncodeHist _histLc;
        private sal_optionen _optionen;
        private readonly Dictionary<int, IQstModel> _qstDataCache = new Dictionary<int, IQstModel>();
        private Dictionary<int, List<IndividualBaseSalaryItem>> _cacheBaseLaohnarten;
        private bool _stop;

        private int _bruttoLohn = -1;
        private int _nettoLohn = -1;
        private int _auszahlungsLohnart = -1;

        private DateTime _mDtGeburtsDatum;
        private DateTime _mDtEintritt;
        private DateTime _mDtAustritt;
        private DateTime _mDtTechEintritt;
        private DateTime _mDtTechAustritt;
        private DateTime _mDtConstTechEintritt;
        private DateTime _mDtFirmaEintritt;
        private DateTime _mDtFirmaAustritt;

        private bool _mBThisIsAMansWorld;
        private bool _mBAustrittaufheben;
        private bool _mBBerechnungGesperrt;
        private bool _mBQstAufrechnen;
        private bool _bStelleAktiv;
        private bool _bPersNetto;
        private bool _bHatLeistDritter;
        private bool _mFirstTime;
        private bool _isNachzahlungInFolgeJahr;

        private int _mSkNettoLoa;
        private double _mNettoLohn;
        private double _dLoaBetrag;
        private double _dNettoZielbetrag;
        private double _dNettoEffBetrag;
        private double _dNettoAufrBetrag;
        private double _dNettoLohnSave;
        private double _dNettoGenauigkeit;

        /// <summary>Sets the employee and position that the next formulas read.</summary>
        public void SetPersStellenKey(int persKey, int stellenKey)
        {
            PersKey = persKey;
            StellenKey = stellenKey;
        }

        /// <summary>
        /// Months of employment from the entry month up to the exit month, or up to the month of
        /// date when there is no exit or it lies later; both end months count. No entry, or an
        /// entry after that end, gives 0.
        /// </summary>
        public static int GetMonthsBetween(DateTime? eintritt, DateTime? austritt, DateTime date)
        {
            if (!eintritt.HasValue) return 0;
            var ende = austritt.HasValue && austritt.Value < date ? austritt.Value : date;
            var months = (ende.Year - eintritt.Value.Year) * 12 + ende.Month - eintritt.Value.Month + 1;
            return Math.Max(months, 0);
        }
    }
}
