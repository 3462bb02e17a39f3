/*
 * Maps one row of table adm_qsttarif to an XPO persistent object. Every setter goes through
 * SetPropertyValue, so the owning session tracks changes and Save writes them. The sized string
 * columns have the same widths as the fixed-width fields the importer cuts from each 06 line.
 * Monetary values are stored as doubles that the importer has already divided by 100. Rows of
 * different imports are told apart only by Year, which is also the filter of every query in
 * QstTarifDao.
 */
using Commons.API.DAL;
using DevExpress.Xpo;
using System;

namespace ADM.DAL.Mdo
{
    /// <summary>
    /// One band of a withholding-tax tariff (record 06 of the tariff file) in the ADM database, stored per
    /// import year.
    /// </summary>
    [Persistent(@"adm_qsttarif")]
    public class AdmQstTarif : XPLiteObject, IMdo
    {
        /// <summary>
        /// The object is bound to the session it is created in, and the importer saves it inside
        /// that session's transaction.
        /// </summary>
        public AdmQstTarif(Session session) : base(session) { }

        private int fId;
        [Key(true)]
        [Persistent(@"adm_qsttarif_id")]
        public int Id
        {
            get { return fId; }
            set { SetPropertyValue<int>(nameof(Id), ref fId, value); }
        }
        /// <summary>
        /// The importer gives all rows of one run the same value.
        /// </summary>
        private DateTime fCreatedOn;
        [Persistent(@"createdon")]
        public DateTime CreatedOn
        {
            get { return fCreatedOn; }
            set { SetPropertyValue<DateTime>(nameof(CreatedOn), ref fCreatedOn, value); }
        }
        private DateTime? fUpdatedOn;
        [Persistent(@"updatedon")]
        public DateTime? UpdatedOn
        {
            get { return fUpdatedOn; }
            set { SetPropertyValue<DateTime?>(nameof(UpdatedOn), ref fUpdatedOn, value); }
        }
        /// <summary>
        /// The importer sets neither user key, so imported rows leave both null.
        /// </summary>
        private int? fFKCreatedBy;
        [Persistent(@"fk_createdby")]
        public int? FKCreatedBy
        {
            get { return fFKCreatedBy; }
            set { SetPropertyValue<int?>(nameof(FKCreatedBy), ref fFKCreatedBy, value); }
        }
        private int? fFKUpdatedBy;
        [Persistent(@"fk_updatedby")]
        public int? FKUpdatedBy
        {
            get { return fFKUpdatedBy; }
            set { SetPropertyValue<int?>(nameof(FKUpdatedBy), ref fFKUpdatedBy, value); }
        }
        /// <summary>
        /// Holds the two-character record type as read, which is 06 for every imported row.
        /// </summary>
        private string fRecordart;
        [Size(2)]
        [Persistent(@"recordart")]
        public string Recordart
        {
            get { return fRecordart; }
            set { SetPropertyValue<string>(nameof(Recordart), ref fRecordart, value); }
        }
        private string fTransaktionsart;
        [Size(2)]
        [Persistent(@"transaktionsart")]
        public string Transaktionsart
        {
            get { return fTransaktionsart; }
            set { SetPropertyValue<string>(nameof(Transaktionsart), ref fTransaktionsart, value); }
        }
        private string fKanton;
        [Size(2)]
        [Persistent(@"kanton")]
        public string Kanton
        {
            get { return fKanton; }
            set { SetPropertyValue<string>(nameof(Kanton), ref fKanton, value); }
        }
        /// <summary>
        /// Ten characters, matching the field at offset 6 of a 06 line.
        /// </summary>
        private string fQstcode;
        [Size(10)]
        [Persistent(@"qstcode")]
        public string Qstcode
        {
            get { return fQstcode; }
            set { SetPropertyValue<string>(nameof(Qstcode), ref fQstcode, value); }
        }
        /// <summary>
        /// The column name is written gueltigab, without the umlaut of the property name.
        /// </summary>
        private DateTime fGültigab;
        [Persistent(@"gueltigab")]
        public DateTime Gültigab
        {
            get { return fGültigab; }
            set { SetPropertyValue<DateTime>(nameof(Gültigab), ref fGültigab, value); }
        }
        /// <summary>
        /// Already in currency units: the file digits 000250000 are stored as 2500.00.
        /// </summary>
        private double fEinkommenab;
        [Persistent(@"einkommenab")]
        public double Einkommenab
        {
            get { return fEinkommenab; }
            set { SetPropertyValue<double>(nameof(Einkommenab), ref fEinkommenab, value); }
        }
        private double fSchritt;
        [Persistent(@"schritt")]
        public double Schritt
        {
            get { return fSchritt; }
            set { SetPropertyValue<double>(nameof(Schritt), ref fSchritt, value); }
        }
        private string fGeschlecht;
        [Size(1)]
        [Persistent(@"geschlecht")]
        public string Geschlecht
        {
            get { return fGeschlecht; }
            set { SetPropertyValue<string>(nameof(Geschlecht), ref fGeschlecht, value); }
        }
        /// <summary>
        /// Read from a two-digit field, so imported values lie between 0 and 99.
        /// </summary>
        private int fAnzkinder;
        [Persistent(@"anzkinder")]
        public int Anzkinder
        {
            get { return fAnzkinder; }
            set { SetPropertyValue<int>(nameof(Anzkinder), ref fAnzkinder, value); }
        }
        private double fSteuerfr;
        [Persistent(@"steuerfr")]
        public double Steuerfr
        {
            get { return fSteuerfr; }
            set { SetPropertyValue<double>(nameof(Steuerfr), ref fSteuerfr, value); }
        }
        /// <summary>
        /// Read from five digits divided by 100, so imported values lie between 0.00 and 999.99.
        /// </summary>
        private double fSteuerpr;
        [Persistent(@"steuerpr")]
        public double Steuerpr
        {
            get { return fSteuerpr; }
            set { SetPropertyValue<double>(nameof(Steuerpr), ref fSteuerpr, value); }
        }
        private string fStatus;
        [Size(3)]
        [Persistent(@"status")]
        public string Status
        {
            get { return fStatus; }
            set { SetPropertyValue<string>(nameof(Status), ref fStatus, value); }
        }
        /// <summary>
        /// Set from the importer's configured year rather than from the file.
        /// </summary>
        private int fYear;
        [Persistent(@"year")]
        public int Year
        {
            get { return fYear; }
            set { SetPropertyValue<int>(nameof(Year), ref fYear, value); }
        }
    }
}
