/*
 * Maps a stored report definition to an XPO lite object with a database-generated integer key. It
 * holds category ids, a language number, a name and file name, the report binary, data-source and
 * sort settings, an enabled flag, four numbered name and comment slots and a favourite Guid. Each
 * string getter returns its field passed through SecureTrim, while each setter stores the assigned
 * value unchanged. The numbered Reportname and Comment properties serve the I18nReportname and
 * I18nComment interfaces.
 */
using DevExpress.Xpo;
using Commons;
using Commons.API.i18n;
using System;

namespace MIVORIO.BIZ
{
	#region Table SAL_report
	public class sal_report : XPLiteObject, I18nReportname, I18nComment
	{
		int fkey_report;
		/// <summary>
		/// Key(true) makes XPO generate this value on the first save, so a new object holds 0 until
		/// it is saved.
		/// </summary>
		[Key(true)]
		public int key_report
		{
			get { return fkey_report; }
			set { SetPropertyValue("key_report", ref fkey_report, value); }
		}

        /// <summary>
        /// The category and subcategory ids are plain nullable ints, not XPO references, so nothing
        /// here checks that they exist; null is stored as database NULL.
        /// </summary>
        int? _FK_sal_repcategory_id = null;
        public int? FK_sal_repcategory_id
        {
            get { return _FK_sal_repcategory_id; }
            set { SetPropertyValue("FK_sal_repcategory_id", ref _FK_sal_repcategory_id, value); }
        }
        int? _FK_sal_repsubcategory_id = null;
        public int? FK_sal_repsubcategory_id
        {
            get { return _FK_sal_repsubcategory_id; }
            set { SetPropertyValue("FK_sal_repsubcategory_id", ref _FK_sal_repsubcategory_id, value); }
        }

		int ffk_sprache;
		public int fk_sprache
		{
			get { return ffk_sprache; }
			set { SetPropertyValue("fk_sprache", ref ffk_sprache, value); }
		}
		
		string fname = null;
		/// <summary>
		/// nvarchar(MAX) keeps this column Unicode and unbounded, unlike the varchar(100) name
		/// slots further down.
		/// </summary>
		[DbType("nvarchar(MAX)")]
		public string name
		{
            // Reading returns SecureTrim of the field, but the setter stores the assigned text as
            // given, so the field, the column and change tracking all hold the value that was
            // assigned.
            get { return fname.SecureTrim(); }
			set { SetPropertyValue("name", ref fname, value); }
		}
		
		string ffile_name = null;
		[DbType("nvarchar(MAX)")]
		public string file_name
		{
            get { return ffile_name.SecureTrim(); }
			set { SetPropertyValue("file_name", ref ffile_name, value); }
		}
		
		DateTime fmodified;
		public DateTime modified
		{
			get { return fmodified; }
			set { SetPropertyValue("modified", ref fmodified, value); }
		}
		
		/// <summary>
		/// This property has no Delayed attribute, so the whole binary loads with each sal_report
		/// object.
		/// </summary>
		byte[] freport_fileMIVORIO = null;
		[DbType("varbinary(MAX)")]
		public byte[] report_fileMIVORIO
		{
			get { return freport_fileMIVORIO; }
			set { SetPropertyValue("report_fileMIVORIO", ref freport_fileMIVORIO, value); }
		}
		
		int freportDataSource;
		public int reportDataSource
		{
			get { return freportDataSource; }
			set { SetPropertyValue("reportDataSource", ref freportDataSource, value); }
		}
		
		int? fmodified_from = null;
		public int? modified_from
		{
			get { return fmodified_from; }
			set { SetPropertyValue("modified_from", ref fmodified_from, value); }
		}
		
		int? fsortorder = null;
		public int? sortorder
		{
			get { return fsortorder; }
			set { SetPropertyValue("sortorder", ref fsortorder, value); }
		}
		
		int foriginalreport;
		public int originalreport
		{
			get { return foriginalreport; }
			set { SetPropertyValue("originalreport", ref foriginalreport, value); }
		}
		
		/// <summary>
		/// New objects start enabled, while loaded rows take the stored value.
		/// </summary>
		bool fEnabled = true;
		public bool Enabled
		{
			get { return fEnabled; }
			set { SetPropertyValue("Enabled", ref fEnabled, value); }
		}
		
		string _reportname0 = null;
		/// <summary>
		/// The four numbered name slots are varchar(100) columns, which are non-Unicode and capped
		/// at 100 characters, unlike name above.
		/// </summary>
		[DbType("varchar(100)")]
		public string Reportname0
		{
            get { return _reportname0.SecureTrim(); }
			set { SetPropertyValue("Reportname0", ref _reportname0, value); }
		}
		
		string _reportname1 = null;
		[DbType("varchar(100)")]
		public string Reportname1
		{
            get { return _reportname1.SecureTrim(); }
			set { SetPropertyValue("Reportname1", ref _reportname1, value); }
		}
		
		string _reportname2 = null;
		[DbType("varchar(100)")]
		public string Reportname2
		{
            get { return _reportname2.SecureTrim(); }
			set { SetPropertyValue("Reportname2", ref _reportname2, value); }
		}
		
		string _reportname3 = null;
		[DbType("varchar(100)")]
		public string Reportname3
		{
            get { return _reportname3.SecureTrim(); }
			set { SetPropertyValue("Reportname3", ref _reportname3, value); }
		}
		
		string _comment0 = null;
		[DbType("varchar(MAX)")]
		public string Comment0
		{
            get { return _comment0.SecureTrim(); }
			set { SetPropertyValue("Comment0", ref _comment0, value); }
		}
		
		string _comment1 = null;
		[DbType("varchar(MAX)")]
		public string Comment1
		{
            get { return _comment1.SecureTrim(); }
			set { SetPropertyValue("Comment1", ref _comment1, value); }
		}
		
		string _comment2 = null;
		[DbType("varchar(MAX)")]
		public string Comment2
		{
            get { return _comment2.SecureTrim(); }
			set { SetPropertyValue("Comment2", ref _comment2, value); }
		}
		
		string _comment3 = null;
		[DbType("varchar(MAX)")]
		public string Comment3
		{
            get { return _comment3.SecureTrim(); }
			set { SetPropertyValue("Comment3", ref _comment3, value); }
		}

		/// <summary>
		/// The column is named favoritID while the property is FavoritId. The backing field is
		/// declared after the property, which C# allows.
		/// </summary>
		[Persistent(@"favoritID")]
		public Guid FavoritId
		{
			get { return _favoritId; }
			set { SetPropertyValue("FavoritId", ref _favoritId, value); }
		}

		System.Guid _favoritId;
		
		/// <summary>
		/// The parameterless constructor binds the object to Session.DefaultSession, so objects
		/// made with it belong to that shared session rather than to a caller's unit of work.
		/// </summary>
		public sal_report(Session session) : base(session) { }
		public sal_report() : base(Session.DefaultSession) { }
	}
	#endregion Table SAL_report
}
