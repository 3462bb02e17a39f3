/*
 * Maps a sub-report row to an XPO lite object with a generated key, the integer key of its master
 * report, a name and the report binary. Because fk_masterreport is a plain int, callers find
 * sub-reports by querying on it.
 */
using DevExpress.Xpo;

namespace MIVORIO.BIZ
{
    #region Table Sal_subreport
    public class sal_subreport : XPLiteObject
    {
        int fkey_subreport;
        [Key(true)]
        public int key_subreport
        {
            get { return fkey_subreport; }
            set { SetPropertyValue("key_subreport", ref fkey_subreport, value); }
        }

        int ffk_masterreport;
        public int fk_masterreport
        {
            get { return ffk_masterreport; }
            set { SetPropertyValue("fk_masterreport", ref ffk_masterreport, value); }
        }

        /// <summary>
        /// Unlike sal_report, the name is returned exactly as stored, with no SecureTrim.
        /// </summary>
        string fname;
        [DbType("varchar(MAX)")]
        public string name
        {
            get { return fname; }
            set { SetPropertyValue("name", ref fname, value); }
        }

        /// <summary>
        /// With no DbType given, XPO uses its default column type for byte[].
        /// </summary>
        byte[] freport_file;
        public byte[] report_file
        {
            get { return freport_file; }
            set { SetPropertyValue("report_file", ref freport_file, value); }
        }

        public sal_subreport(Session session) : base(session) { }
        public sal_subreport() : base(Session.DefaultSession) { }
    }

    #endregion

}
