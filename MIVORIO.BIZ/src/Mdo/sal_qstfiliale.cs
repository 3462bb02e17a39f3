using DevExpress.Xpo;
using System;
using MIVORIO.BIZ.Dao;

namespace MIVORIO.BIZ.Mdo
{
    public class sal_qstfiliale : BaseMDO<int>
    {
        public sal_qstfiliale(Session session) : base(session) { }
        /// <summary>
        /// Runs only for newly created objects and sets nothing. Insertdate therefore starts at
        /// DateTime.MinValue and Insertuser at 0 until the caller fills them in.
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }
        /// <summary>
        /// Reads and writes go through SalQstfilialeId, so there is one key column and one change
        /// notification.
        /// </summary>
        public override int Id
        {
             get { return SalQstfilialeId; }
             set { SalQstfilialeId = value; }
        }

        private int fSalQstfilialeId;
        [Key(true)]
        [Persistent(@"sal_qstfiliale_id")]
        public int SalQstfilialeId
        {
            get { return fSalQstfilialeId; }
            set { SetPropertyValue<int>(nameof(SalQstfilialeId), ref fSalQstfilialeId, value); }
        }
        /// <summary>
        /// A plain int column, not an XPO reference. XPO neither loads the related object nor
        /// checks that it exists, and an unset value commits as 0.
        /// </summary>
        private int fFkVersicherung;
        [Persistent(@"FK_Versicherung")]
        public int FkVersicherung
        {
            get { return fFkVersicherung; }
            set { SetPropertyValue<int>(nameof(FkVersicherung), ref fFkVersicherung, value); }
        }
        private string fGesellschaft;
        [Size(SizeAttribute.Unlimited)]
        [Persistent(@"gesellschaft")]
        public string Gesellschaft
        {
            get { return fGesellschaft; }
            set { SetPropertyValue<string>(nameof(Gesellschaft), ref fGesellschaft, value); }
        }
        private string fAdresszusatz;
        [Size(SizeAttribute.Unlimited)]
        [Persistent(@"adresszusatz")]
        public string Adresszusatz
        {
            get { return fAdresszusatz; }
            set { SetPropertyValue<string>(nameof(Adresszusatz), ref fAdresszusatz, value); }
        }
        private string fStrasse;
        [Size(SizeAttribute.Unlimited)]
        [Persistent(@"strasse")]
        public string Strasse
        {
            get { return fStrasse; }
            set { SetPropertyValue<string>(nameof(Strasse), ref fStrasse, value); }
        }
        /// <summary>
        /// Ssl and Buchungskreis carry no Size attribute, so they get XPO's default string column
        /// length rather than the unlimited size used for Strasse.
        /// </summary>
        private string fSsl;
        [Persistent(@"ssl")]
        public string Ssl
        {
            get { return fSsl; }
            set { SetPropertyValue<string>(nameof(Ssl), ref fSsl, value); }
        }
        private string fBuchungskreis;
        [Persistent(@"buchungskreis")]
        public string Buchungskreis
        {
            get { return fBuchungskreis; }
            set { SetPropertyValue<string>(nameof(Buchungskreis), ref fBuchungskreis, value); }
        }
        /// <summary>
        /// The insert pair is non-nullable while the update pair below is nullable. A row that was
        /// never updated can therefore hold null in updatedate and updateuser, but always holds
        /// values for the insert columns.
        /// </summary>
        private DateTime fInsertdate;
        [Persistent(@"insertdate")]
        public DateTime Insertdate
        {
            get { return fInsertdate; }
            set { SetPropertyValue<DateTime>(nameof(Insertdate), ref fInsertdate, value); }
        }
        /// <summary>
        /// Stored as an int, unlike the string user columns on the other objects in this namespace.
        /// </summary>
        private int fInsertuser;
        [Persistent(@"insertuser")]
        public int Insertuser
        {
            get { return fInsertuser; }
            set { SetPropertyValue<int>(nameof(Insertuser), ref fInsertuser, value); }
        }
        private DateTime? fUpdatedate;
        [Persistent(@"updatedate")]
        public DateTime? Updatedate
        {
            get { return fUpdatedate; }
            set { SetPropertyValue<DateTime?>(nameof(Updatedate), ref fUpdatedate, value); }
        }
        private int? fUpdateuser;
        [Persistent(@"updateuser")]
        public int? Updateuser
        {
            get { return fUpdateuser; }
            set { SetPropertyValue<int?>(nameof(Updateuser), ref fUpdateuser, value); }
        }
        private string fPlz;
        /// <summary>
        /// Nullable(false) makes plz a NOT NULL column of at most 10 characters. Committing a new
        /// object without setting Plz leaves it null, and the database rejects the insert. Ort
        /// below follows the same rule with 50 characters.
        /// </summary>
        [Size(10)]
        [Persistent(@"plz")]
        [Nullable(false)]
        public string Plz
        {
            get { return fPlz; }
            set { SetPropertyValue<string>(nameof(Plz), ref fPlz, value); }
        }
        private string fOrt;
        [Size(50)]
        [Persistent(@"ort")]
        [Nullable(false)]
        public string Ort
        {
            get { return fOrt; }
            set { SetPropertyValue<string>(nameof(Ort), ref fOrt, value); }
        }
        private string fKt;
        /// <summary>
        /// Kt and Land are limited to two characters each.
        /// </summary>
        [Size(2)]
        [Persistent(@"kt")]
        public string Kt
        {
            get { return fKt; }
            set { SetPropertyValue<string>(nameof(Kt), ref fKt, value); }
        }
        private string fLand;
        [Size(2)]
        [Persistent(@"land")]
        public string Land
        {
            get { return fLand; }
            set { SetPropertyValue<string>(nameof(Land), ref fLand, value); }
        }
        /// <summary>
        /// Nullable, so a missing value stays null instead of becoming 0.
        /// </summary>
        private int? fGdenr;
        [Persistent(@"GDENr")]
        public int? Gdenr
        {
            get { return fGdenr; }
            set { SetPropertyValue<int?>(nameof(Gdenr), ref fGdenr, value); }
        }
    }

}
