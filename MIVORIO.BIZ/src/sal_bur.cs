/*
 * Maps a record and its linked position rows to the database through XPO. Each scalar property
 * stores into a private backing field with SetPropertyValue, so edits raise change notifications
 * and the session sees the object as modified. String getters return the stored text passed
 * through SecureTrim, while setters store the value exactly as given. The sal_burstelle collection
 * is the one side of an association whose other end is sal_burstelle.fk_bur.
 */
using Commons;
using DevExpress.Xpo;

namespace MIVORIO.BIZ
{
    public class sal_bur : XPLiteObject
    {
        public sal_bur(Session session)
            : base(session)
        {
        }

        /// <summary>
        /// Without a session argument the object binds to Session.DefaultSession, so it is saved
        /// through whatever that session is connected to.
        /// </summary>
        public sal_bur()
            : base(Session.DefaultSession)
        {
        }

        [Key]
        public int BUR_ID
        {
            get => fBUR_ID;
            set => SetPropertyValue("BUR_ID", ref fBUR_ID, value);
        }

        private int fBUR_ID;
        /// <summary>
        /// XPO pairs this collection with sal_burstelle.fk_bur by the shared association name, so
        /// both attributes must keep the same string. Setting fk_bur on a sal_burstelle puts that
        /// row in this collection.
        /// </summary>
        [Association(@"sal_bur-sal_burstelle")]
        public XPCollection<sal_burstelle> sal_burstelle
        {
            get { return GetCollection<sal_burstelle>("sal_burstelle"); }
        }

        /// <summary>
        /// Size(-1) asks XPO for a column of unlimited length rather than its default string size.
        /// </summary>
        [Size(-1)]
        public string Nr
        {
            // The getter and the setter can disagree: the field keeps the raw assigned value, and
            // only reads go through SecureTrim.
            get => fNr.SecureTrim();
            set => SetPropertyValue("Nr", ref fNr, value);
        }

        private string fNr;
        [Size(-1)]
        public string Name
        {
            get => fName.SecureTrim();
            set => SetPropertyValue("Name", ref fName, value);
        }

        private string fName;
        [Size(-1)]
        public string Strasse
        {
            get => fStrasse.SecureTrim();
            set => SetPropertyValue("Strasse", ref fStrasse, value);
        }

        private string fStrasse;
        public int PLZOrt_ID
        {
            get => fPLZOrt_ID;
            set => SetPropertyValue("PLZOrt_ID", ref fPLZOrt_ID, value);
        }

        private int fPLZOrt_ID;
        public double Stunden
        {
            get => fStunden;
            set => SetPropertyValue("Stunden", ref fStunden, value);
        }

        private double fStunden;
        public double Lektionen
        {
            get => fLektionen;
            set => SetPropertyValue("Lektionen", ref fLektionen, value);
        }

        private double fLektionen;
        /// <summary>
        /// The explicit DbType fixes the column type for schema creation instead of letting XPO
        /// derive one from the property.
        /// </summary>
        [DbType("varchar(MAX)")]
        public string lohnverantname
        {
            get => flohnverantname.SecureTrim();
            set => SetPropertyValue("lohnverantname", ref flohnverantname, value);
        }

        private string flohnverantname;
        [DbType("varchar(MAX)")]
        public string lohnverantvorname
        {
            get => flohnverantvorname.SecureTrim();
            set => SetPropertyValue("lohnverantvorname", ref flohnverantvorname, value);
        }

        private string flohnverantvorname;
        [DbType("varchar(MAX)")]
        public string lohnveranttelefon
        {
            get => flohnveranttelefon.SecureTrim();
            set => SetPropertyValue("lohnveranttelefon", ref flohnveranttelefon, value);
        }

        private string flohnveranttelefon;
        [DbType("varchar(MAX)")]
        public string lohnverantemail
        {
            get => flohnverantemail.SecureTrim();
            set => SetPropertyValue("lohnverantemail", ref flohnverantemail, value);
        }

        private string flohnverantemail;
        /// <summary>
        /// A nullable int, so the column accepts NULL when no value is set.
        /// </summary>
        public int? fk_lohnverantanrede
        {
            get => ffk_lohnverantanrede;
            set => SetPropertyValue("fk_lohnverantanrede", ref ffk_lohnverantanrede, value);
        }

        private int? ffk_lohnverantanrede;
    }
}
