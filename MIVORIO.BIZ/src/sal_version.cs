/*
 * Holds ReportVersion, LohnartVersion and DBVersion as nullable doubles, plus an AppVersion
 * string, in one XPLiteObject. Each property writes through SetPropertyValue so its Session sees
 * the change.
 */
using DevExpress.Xpo;

namespace MIVORIO.BIZ
{
    public class sal_version : XPLiteObject
    {
        double fVersion;
        /// <summary>
        /// [NonPersistent] keeps key_version out of the mapped columns, so its value lives only in
        /// memory and is not read back when the object is loaded again.
        /// </summary>
        [NonPersistent]
        public double key_version
        {
            get { return fVersion; }
            set { SetPropertyValue<double>("key_version", ref fVersion, value); }
        }

        /// <summary>
        /// Nullable, so a NULL column reads back as null instead of 0; the other two version
        /// numbers behave the same.
        /// </summary>
        double? fReportVersion;
        public double? ReportVersion
        {
            get { return fReportVersion; }
            set { SetPropertyValue<double?>("ReportVersion", ref fReportVersion, value); }
        }

        double? fLohnartVersion;
        public double? LohnartVersion
        {
            get { return fLohnartVersion; }
            set { SetPropertyValue<double?>("LohnartVersion", ref fLohnartVersion, value); }
        }

        double? fDBVersion;
        public double? DBVersion
        {
            get { return fDBVersion; }
            set { SetPropertyValue<double?>("DBVersion", ref fDBVersion, value); }
        }

        string _appversion;
        /// <summary>
        /// Mapped as varchar(50) when XPO creates the column, and returned untrimmed.
        /// </summary>
        [DbType("varchar(50)")]
        public string AppVersion
        {
            get { return _appversion; }
            set { SetPropertyValue<string>("AppVersion", ref _appversion, value); }
        }

        public sal_version(Session session) : base(session) { }
        public sal_version()
            : base(Session.DefaultSession) { }
        public override void AfterConstruction()
        {
            base.AfterConstruction();
            
        }
    }

}
