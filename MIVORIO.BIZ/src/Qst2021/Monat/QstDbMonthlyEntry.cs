/*
 * Builds a monthly withholding-tax entry from salary result rows already stored in the database,
 * rather than calculating them. Callers assign Date and Berechnungen and then call Init. Init
 * picks values out of the rows by Lohnart id, reads the foreign-residence flag from employee
 * history and reads the position valid on Date from position history. The interface getters then
 * return these stored figures, and some code-based methods ignore their code argument. QstTageCH,
 * Beschäftigungsgrad and ArbeitsTageEffektiv derive their values when read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MIVORIO.BIZ.Qst2021.API;
using MIVORIO.BIZ.Qst2021.Impl;
using Commons;
using QstTarifService.API.Model;
using MIVORIO.BIZ.Dao;
using MIVORIO.BIZ.ioc;

namespace MIVORIO.BIZ.Qst2021.Monat{
    class QstDbMonthlyEntry : IQstModelEntry
    {
        /// <summary>
        /// Null until ArbeitsTageEffektiv is first read; that getter then keeps the computed value
        /// for later reads.
        /// </summary>
        protected double? _arbeitsTageEffektiv;
        /// <summary>
        /// Starts at the default day count; the QstTageCH getter decides whether this stored value
        /// is exposed.
        /// </summary>
        private int _qstTageCH = QstModelBuilder.QST_TAGE_CH_DEFAULT;
        private bool _wohnsitzAusland;
        private double _beschäftigungsgrad; // not intialized == not computed at this point
        private readonly MitarbeiterStelleHistoryDao _mitarbeiterStelleHistoryDao = Bootstrapper.GetInstance<MitarbeiterStelleHistoryDao>();
        private readonly MitarbeiterHistoryDao _mitarbeiterHistoryDao = Bootstrapper.GetInstance<MitarbeiterHistoryDao>();
        /// <summary>
        /// Never null, because the Berechnungen setter replaces a null or empty list with a new
        /// empty one.
        /// </summary>
        private List<sal_jahr> _berechnungen = new List<sal_jahr>();

        /// <summary>
        /// Lohnart id of the time-paid gross wage; Init sums every row with this id into
        /// BruttoLohn.
        /// </summary>
        private readonly int _bruttoLohnLohnartId = SwissdecDef.GetLohnart(LohnartenDef.Normallohn_timepaybasis,
            SwissdecDef.LohnartTyp.BRUTTO);

        public SalaryPositionOverridesMappings Overrides { get; } = new SalaryPositionOverridesMappings();
        
        public virtual IQstModelEntry Init()
        {
            // With no rows, every property keeps its default and no history lookup happens.
            if (Berechnungen.IsNullOrEmpty())
            {
                return this;
            }
            
            var firstCalc = Berechnungen.First();
            var mitarbeiterHistory =
                _mitarbeiterHistoryDao.ByMitarbeiter(firstCalc.FK_Pers.key_mitarbeiter, firstCalc.FK_LohnLauf.key_Lohnlauf);
            // A missing history record counts as not living abroad. This flag must be set before
            // QstTageCH is assigned below, because the QstTageCH getter reads it.
            _wohnsitzAusland = mitarbeiterHistory?.QSTWohnsitzAusland ?? false;
            // Unlike Extract, which uses only the first matching row, this adds up all gross-wage
            // rows.
            BruttoLohn = Berechnungen.Where(x => x.FK_Lohnart == _bruttoLohnLohnartId).Sum(x => x.Betrag);
            QST_Lohn = Extract(Berechnungen, QstLohnarten.QST_Lohn, s => s.Betrag);            
            QST_LohnPeriodisch = Extract(Berechnungen, QstLohnarten.QST_LohnPeriodisch, s => s.Betrag);
            QST_LohnAperiodisch = Extract(Berechnungen, QstLohnarten.QST_LohnAperiodisch, s => s.Betrag);
            Qst_SatzbestimmendesEinkommen = Extract(Berechnungen, QstLohnarten.QST_SatzbestimmendesEinkommen, s => s.Betrag);
            QST_LohnKumByCode = Extract(Berechnungen, QstLohnarten.QST_LohnKumByCode, s => s.Betrag);
            SBPeriodischLohnKum = Extract(Berechnungen, QstLohnarten.SBPeriodischLohnKum, s => s.Betrag);
            SBAperiodischLohnKum = Extract(Berechnungen, QstLohnarten.SBAperiodischLohnKum, s => s.Betrag);
            // The flag is stored as a number in Einheit. Any nonzero value after conversion to int
            // means true, and a missing row means false.
            AndereBeschäftigung = Convert.ToBoolean(Extract(Berechnungen, QstLohnarten.AndereBeschäftigung, s => Convert.ToInt32(s.Einheit)));
            SvTage = Extract(Berechnungen, QstLohnarten.AHV_Tage, s => Convert.ToInt32(s.Einheit));
            QstTage = Extract(Berechnungen,QstLohnarten.QST_Tage, s => Convert.ToInt32(s.Einheit));
            // Extract returns an int, so a missing row still passes 0 to the setter, and the
            // getter then reports 0.
            QstTageCH =  Extract(Berechnungen,QstLohnarten.QST_TageCH, s => Convert.ToInt32(s.Einheit));
            // QstTageCH is mandatory when employee lives abroad
            BeschäftigungsgradAndere = Extract(Berechnungen,QstLohnarten.QST_BeschäftigungsgradAndere, s => s.Einheit);
            Beschäftigungsgrad = Extract(Berechnungen, QstLohnarten.Beschäftigungsgrad, s => s.Einheit);
            // Sets Ansatz and QST_Betrag; they stay null and 0 when none of the rate Lohnarten are
            // present.
            ExtractAnsatz();
            QstTageKumuliert = Extract(Berechnungen, QstLohnarten.QST_TageKumuliert, s => Convert.ToInt32(s.Einheit));
            SvTageKumuliert = Extract(Berechnungen, QstLohnarten.QST_SvTageKumuliert, s => Convert.ToInt32(s.Einheit));
            ArbeitsTageEffKum = Extract(Berechnungen, QstLohnarten.QST_ArbeitsTageEffKum, s => Convert.ToInt32(s.Einheit));
            Korrektur = Extract(Berechnungen, QstLohnarten.QST_Korrektur, s => s.Betrag);
            SalaryCycleId = GetLatestLL(Berechnungen);
            // Date must be set before Init, since it selects the position record valid in that
            // month.
            var curEmployeeMaStelle = GetStellenDaten(GetEmployee(Berechnungen), Date);
            EmploymentId = curEmployeeMaStelle.FK_MaStelle;
            // Throws InvalidOperationException when the position record has no employment status.
            Lohnstatus = (Lohnstatus)curEmployeeMaStelle.FK_Anstellungsstatus.Value;
            WorkingType = (WorkingType)curEmployeeMaStelle.WorkingType;
            // The position's Pensum, or 100 when it is null, replaces the Beschäftigungsgrad read
            // from the rows above.
            Beschäftigungsgrad = curEmployeeMaStelle.Stelle_Pensum ?? 100.0;
            LeaveDate =  curEmployeeMaStelle.Stelle_Austritt;
            return this;
        }
        public int SalaryCycleId { get; set; }
        public int EmploymentId { get; set; }
        public Lohnstatus Lohnstatus { get; set; }
        public WorkingType WorkingType { get; set; }  
        public DateTime? LeaveDate { get; set; }
        public sal_mitarbQstCodeHist QstCodeHist { get; set; }
        
        private sal_xxmitarbeiterstelle_h GetStellenDaten(int employeeId, DateTime date)
        {
          
            return  this._mitarbeiterStelleHistoryDao.GetByEmployeeAndDate(employeeId, date);
        }
        private int GetEmployee(IEnumerable<sal_jahr> berechnungen)
        {
            return berechnungen.First().FK_Pers.key_mitarbeiter;
        }
        /// <summary>
        /// Returns the extractor applied to the first row with a matching Lohnart, so any further
        /// duplicates are ignored. A missing row yields default(T): 0 for numbers and false for
        /// bool.
        /// </summary>
        protected T Extract<T>(IEnumerable<sal_jahr> berechnungen, QstLohnarten lohnartKey, Func<sal_jahr, T> extractor)
        {
            var b = berechnungen.FirstOrDefault(x => x.FK_Lohnart == (int)lohnartKey);
            if (b == null)
            {
                return default(T);
            }
            return extractor(b);
        }

        /// <summary>
        /// Takes the distinct salary runs of the rows, sorts them by settlement date with the
        /// newest first, and returns the key of the newest. First throws on an empty sequence,
        /// which Init avoids by returning early.
        /// </summary>
        private int GetLatestLL(IEnumerable<sal_jahr> berechnungen)
        {
            return berechnungen
                .Select(x => x.FK_LohnLauf)
                .Distinct()
                .OrderByDescending(x => x.abrechnungsdatum)
                .First()
                .key_Lohnlauf;
        }
    

        protected double Korrektur { get; set; }


        #region Populated manually as loaded from DB

        protected double QST_LohnKumByCode { get; set; }

        protected double QST_Lohn { get; set; }

        protected double QST_LohnPeriodisch { get; set; }

        protected double QST_LohnAperiodisch { get; set; }

        protected double Qst_SatzbestimmendesEinkommen { get; set; }

        protected double QST_Betrag { get; set; }
        protected double QST_BetragNetto { get; set; }
        #endregion


        #region Not used implemented methods
        


        public NachzahlungDataType NachzahlungDataType
        {
            get { return NachzahlungDataType.None; }
        }
        #endregion
        #region IQSTModelEntry Members

        public DataType DataType { get; set; }

        public DateTime Date { get; set; }

        public List<sal_jahr> Berechnungen
        {
            set
            {
                _berechnungen = value.IsNotNullOrEmpty() ? value : new List<sal_jahr>();
            }
            get
            {
                return _berechnungen;
            }
        }


        public IQstTarif QstTarif { get; set; }


        public bool AndereBeschäftigung { get; set; }

        public int SvTage { get; set; }

        public int QstTage { get; set; }

       

        public string Canton { get; set; }

        public bool Transient { get; set; }

        public int? QstTageCH
        {
            // Returns 0 whenever the stored count is 0. Otherwise only employees living abroad get
            // their stored count, and everyone else gets the default. Example: abroad with 12
            // stored gives 12, resident with 12 stored gives the default, and anyone with 0 stored
            // gives 0.
            get { return _qstTageCH == 0 ? 0 : (_wohnsitzAusland ? _qstTageCH: QstModelBuilder.QST_TAGE_CH_DEFAULT); }
            // Null leaves the stored count unchanged.
            set { if(value.HasValue) _qstTageCH = value.Value; }
        }

        public string QstCode { get; set; }

        public double BeschäftigungsgradAndere { get; set; }

        public double Beschäftigungsgrad
        {
            // For time-paid employees, an unset or zero degree reads as 100.0 (full time); other
            // working types get the stored value, including 0.
            get { return _beschäftigungsgrad == 0  && WorkingType == WorkingType.TIME_BASIS ? 100.0 : _beschäftigungsgrad; }
            set { _beschäftigungsgrad = value; }
        }

        public double BeschäftigungsgradTotal { get; set; }

        #region not set for MonatsLohn:

        public void ResetCache()
        {
            
        }

        public double ArbeitsTageEffektiv
        {
            get
            {
                if (!_arbeitsTageEffektiv.HasValue)
                {
                    // When QstTageCH differs from the default D, D is scaled by SvTage relative to
                    // QstTage: with QstTage 30 and SvTage 15 the result is D / 30 * 15 = D / 2.
                    // Otherwise the result equals D. A QstTage of 0 gives a non-finite value.
                    // Because the result is cached on first read, reading this before Init keeps a
                    // value built from defaults.
                    _arbeitsTageEffektiv = QstTageCH != QstModelBuilder.QST_TAGE_CH_DEFAULT ? (Convert.ToDouble(QstModelBuilder.QST_TAGE_CH_DEFAULT) / Convert.ToDouble(QstTage) * Convert.ToDouble(SvTage)) : Convert.ToDouble(QstTageCH);
                }
                return _arbeitsTageEffektiv.Value;
            }
        }
        public double SBPeriodischLohnKum { get; set; }

        public double SBAperiodischLohnKum { get; set; }

        public double BruttoLohn { get; set; }

        

        #endregion


        #endregion


        #region IEntry members

        public IQstAnsatz Ansatz { get; set; }


        /// <summary>
        /// Checks the rate Lohnarten in a fixed order and uses only the first one present:
        /// percentage rate, net/gross percentage, predefined, and then the two tax-amount Lohnarten
        /// as a fallback. The rate comes from Einheit and the tax amount from Betrag, with its sign
        /// dropped by Math.Abs. The first and last branches produce a PROZENT rate, and the other
        /// three produce a VALUE rate.
        /// </summary>
        private void ExtractAnsatz()
        {
            if (Berechnungen.Any(x => (int) QstLohnarten.QST_Ansatz_Prozent == x.FK_Lohnart))
            {
                double ansatz = Extract(Berechnungen, QstLohnarten.QST_Ansatz_Prozent, s => s.Einheit);
                Ansatz = new Impl.QstAnsatz() {Type = QstAnsatzType.PROZENT, Ansatz = ansatz};
                QST_Betrag = Math.Abs(Extract(Berechnungen, QstLohnarten.QST_Ansatz_Prozent_QST, s => s.Betrag));
            }
            else if (Berechnungen.Any(x => (int)QstLohnarten.QST_NetBrutto_Prozent == x.FK_Lohnart))
            {
                var ansatz = Extract(Berechnungen, QstLohnarten.QST_NetBrutto_Prozent, s => s.Einheit);
                Ansatz = new Impl.QstAnsatz() {Type = QstAnsatzType.VALUE, Ansatz = ansatz};
                QST_Betrag = Math.Abs(Extract(Berechnungen, QstLohnarten.QST_NetBrutto_Prozent_QST, s => s.Betrag));
            }
            else if (Berechnungen.Any(x => (int)QstLohnarten.QST_Vordefiniert == x.FK_Lohnart))
            {
                var ansatz = Extract(Berechnungen, QstLohnarten.QST_Vordefiniert, s => s.Einheit);
                Ansatz = new Impl.QstAnsatz() {Type = QstAnsatzType.VALUE, Ansatz = ansatz};
                QST_Betrag = Math.Abs(Extract(Berechnungen, QstLohnarten.QST_Vordefiniert, s => s.Betrag));
            }
            else if (Berechnungen.Any(x => (int) QstLohnarten.QST_NetBrutto_Prozent_QST == x.FK_Lohnart))
            {
                var ansatz = Extract(Berechnungen, QstLohnarten.QST_NetBrutto_Prozent_QST, s => s.Einheit);
                Ansatz = new Impl.QstAnsatz() {Type = QstAnsatzType.VALUE, Ansatz = ansatz};
                QST_Betrag = Math.Abs(Extract(Berechnungen, QstLohnarten.QST_NetBrutto_Prozent_QST, s => s.Betrag));
            }
            else if (Berechnungen.Any(x => (int) QstLohnarten.QST_Ansatz_Prozent_QST == x.FK_Lohnart))
            {
                var ansatz = Extract(Berechnungen, QstLohnarten.QST_Ansatz_Prozent_QST, s => s.Einheit);
                Ansatz = new Impl.QstAnsatz() {Type = QstAnsatzType.PROZENT, Ansatz = ansatz};
                QST_Betrag = Math.Abs(Extract(Berechnungen, QstLohnarten.QST_Ansatz_Prozent_QST, s => s.Betrag));
            }
        }

       
        public double GetQSTLohnKumByCode(string code)
        {
            // Init never sets QstCode, so the caller must assign it for a code to match and the
            // cumulated wage to be returned.
            return code == QstCode ? QST_LohnKumByCode : 0;
        }

        public double GetQSTLohn()
        {
            return QST_Lohn;
        }

        public double GetQSTLohnPeriodisch()
        {
            return QST_LohnPeriodisch;
        }

        public double GetQSTLohnAperiodisch()
        {
            return QST_LohnAperiodisch;
        }

        public double GetQstSBLohn()
        {
            return Qst_SatzbestimmendesEinkommen;
        }

        public double GetQSTBetrag()
        {
            return QST_Betrag;
        }

        public double GetQSTBetragByCode(string code)
        {
            // The code is not checked: the one tax amount set by ExtractAnsatz is returned for any
            // code, just as GetAnsatzByCode returns the single Ansatz.
            return QST_Betrag;
        }

        public virtual ModelType ModelType { get { return ModelType.Monatsmodell; } }

        public IQstAnsatz GetAnsatzByCode(string code)
        {
            return Ansatz;
        }

        #endregion


        /// <summary>
        /// Kumulierte Angaben
        /// </summary>

        public int SvTageKumuliert { get; set; }

        public int QstTageKumuliert { get; set; }

        public double QstCHTageKumuliert { get; set; }

        public double ArbeitsTageEffKum { get; set; }

        /// <summary>
        /// Hier werden die Korrekturen, die nach unserer Berechnung in z.b. Januar nachträglich im Feb, Märtz,...
        /// eingegeben wurden, gespeichert
        /// Eintrag der Korrektur in Tabelle QstCorrection
        /// </summary>
        public List<IQstCorrection> Corrections { get; set; }

        public double GetKorrektur()
        {
            return Korrektur;
        }

        public double GetLohnKorrektur()
        {
            return 0;
        }

        public double GetQstBetragNetto()
        {
            return QST_BetragNetto;
        }

        public bool HasMultipleLLAndInFollowingLL => false;

        public double MultipleLLKorrektur => 0.0;

        public override string ToString()
        {
            return
                $"QstDbMonthlyEntry[Date:{Date:MM.yyyy}, QST-Code:{QstCode}, Ansatz:{Ansatz}]";
        }
    }
}
