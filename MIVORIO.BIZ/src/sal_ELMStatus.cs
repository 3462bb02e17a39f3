/*
 * Maps one persisted status row through DevExpress XPO. The row holds identifiers for declaration,
 * request, response and a status request/response pair, a status text, and transmission and
 * validity dates. It also holds serialized request and response objects, an original XML text, a
 * key list kept as one string, flags for test case, replacement and finished job, a payroll-run
 * key, a version text, an optional date, a period text and an insurance type number. sal_ELMResult
 * refers to this type through its ELMStatus property. String getters return their fields through
 * SecureTrim, and every setter except Id's goes through SetPropertyValue.
 */
using Commons;
using DevExpress.Xpo;
using MIVORIO.BIZ.Dao;
using System;

namespace MIVORIO.BIZ
{
    public class sal_ELMStatus : BaseMDO<int>
    {

		#region private

		private int fKey_ELMStatus;
		
		private string fName;
		
		private string fDeclarations_ID;
		
		private string fRequest_ID;
		
		private string fResponse_ID;
		
		private string fStatusReq_ID;
		
		private string fStatusRes_ID;
		
		private string fStatus;
		
		private DateTime fTransmissionDate;
		
		private DateTime fGueltig_bis;
		
		private string fSalaryResponseObj;
		
		private string fSalaryRequestObj;
		
		/// <summary>
		/// This class keeps the keys as one unparsed string and does no splitting or validation of
		/// its own.
		/// </summary>
		private string fMAKeys;
		
		private bool fTestCase;

		private bool fErsatzMeldung;
		
		private string fOrgXML;
		
		/// <summary>
		/// A plain int rather than an XPO reference. Reading FK_LohnLauf therefore never loads a
		/// related object, and 0 is what an unset value reads as.
		/// </summary>
		private int fFK_LohnLauf;
		
		[DbType("varchar(10)")]
		private string _elmVersion;
		
		private DateTime? _bvgDate;
		
		private string _period;
		
		private bool _jobFinished;
		private int fVersicherungsTyp;

		#endregion

		/// <summary>
		/// Reads and writes fKey_ELMStatus directly, bypassing SetPropertyValue. Assigning Id
		/// therefore changes the key without the change notification that assigning Key_ELMStatus
		/// raises.
		/// </summary>
		public override int Id
		{
			get { return fKey_ELMStatus; }
			set { fKey_ELMStatus = value; }
		}

		#region public

		/// <summary>
		/// Key(true) makes XPO generate the key on first save; a new object reads 0 here until
		/// then, and Id reads the same value.
		/// </summary>
		[Key(true)]
		public int Key_ELMStatus
		{
		    get
		    {
		        return this.fKey_ELMStatus;
		    }
			set
			{
				SetPropertyValue(nameof(this.Key_ELMStatus), ref this.fKey_ELMStatus, value);
			}
		}
		
	
		
		[DbType("varchar(MAX)")]
		public string Name
		{
			get
			{
				return fName.SecureTrim();
			}
			set
			{
				SetPropertyValue(nameof(this.Name), ref this.fName, value);
			}
		}
		
	
		
		[DbType("varchar(MAX)")]
		public string Declarations_ID
		{
			get
			{
				return fDeclarations_ID.SecureTrim();
			}
			set
			{
				SetPropertyValue(nameof(this.Declarations_ID), ref this.fDeclarations_ID, value);
			}
		}
		
	
		
		[DbType("varchar(MAX)")]
		public string Request_ID
		{
			get
			{
				return fRequest_ID.SecureTrim();
			}
			set
			{
				SetPropertyValue(nameof(this.Request_ID), ref this.fRequest_ID, value);
			}
		}
		
	
		
		[DbType("varchar(MAX)")]
		public string Response_ID
		{
			get
			{
				return fResponse_ID.SecureTrim();
			}
			set
			{
				SetPropertyValue(nameof(this.Response_ID), ref this.fResponse_ID, value);
			}
		}
		
	
		
		[DbType("varchar(MAX)")]
		public string StatusReq_ID
		{
			get
			{
				return fStatusReq_ID.SecureTrim();
			}
			set
			{
				SetPropertyValue(nameof(this.StatusReq_ID), ref this.fStatusReq_ID, value);
			}
		}
		
	
		
		[DbType("varchar(MAX)")]
		public string StatusRes_ID
		{
			get
			{
				return fStatusRes_ID.SecureTrim();
			}
			set
			{
				SetPropertyValue(nameof(this.StatusRes_ID), ref this.fStatusRes_ID, value);
			}
		}
		
	
		
		[DbType("varchar(MAX)")]
		public string Status
		{
			get
			{
				return fStatus.SecureTrim();
			}
			set
			{
				SetPropertyValue(nameof(this.Status), ref this.fStatus, value);
			}
		}
		
	
		
		/// <summary>
		/// Non-nullable, like Gueltig_bis, so an unset date reads as DateTime.MinValue.
		/// </summary>
		public DateTime TransmissionDate
		{
			get
			{
				return this.fTransmissionDate;
			}
			set
			{
				SetPropertyValue(nameof(this.TransmissionDate), ref this.fTransmissionDate, value);
			}
		}
		
	
		
		public DateTime Gueltig_bis
		{
			get
			{
				return this.fGueltig_bis;
			}
			set
			{
				SetPropertyValue(nameof(this.Gueltig_bis), ref this.fGueltig_bis, value);
			}
		}
		
	
		
		[DbType("varchar(MAX)")]
		public string SalaryResponseObj
		{
			get
			{
				return fSalaryResponseObj.SecureTrim();
			}
			set
			{
				SetPropertyValue(nameof(this.SalaryResponseObj), ref this.fSalaryResponseObj, value);
			}
		}
		
	
		
		[DbType("varchar(MAX)")]
		public string SalaryRequestObj
		{
			get
			{
				return fSalaryRequestObj.SecureTrim();
			}
			set
			{
				SetPropertyValue(nameof(this.SalaryRequestObj), ref this.fSalaryRequestObj, value);
			}
		}
		
	
		
		[DbType("varchar(MAX)")]
		public string MAKeys
		{
			get
			{
				return fMAKeys.SecureTrim();
			}
			set
			{
				SetPropertyValue(nameof(this.MAKeys), ref this.fMAKeys, value);
			}
		}
		
	
		
		public bool TestCase
		{
			get
			{
				return this.fTestCase;
			}
			set
			{
				SetPropertyValue(nameof(this.TestCase), ref this.fTestCase, value);
			}
		}
		
        public bool ErsatzMeldung
        {
            get
            {
                return this.fErsatzMeldung;
            }
            set
            {
                SetPropertyValue(nameof(this.ErsatzMeldung), ref this.fErsatzMeldung, value);
            }
        }

		[DbType("varchar(MAX)")]
		public string OrgXML
		{
			get
			{
				return fOrgXML.SecureTrim();
			}
			set
			{
				SetPropertyValue(nameof(this.OrgXML), ref this.fOrgXML, value);
			}
		}
		
	
		
		public int FK_LohnLauf
		{
			get
			{
				return this.fFK_LohnLauf;
			}
			set
			{
				SetPropertyValue(nameof(this.FK_LohnLauf), ref this.fFK_LohnLauf, value);
			}
		}
		
	
		
		public string ElmVersion
		{
			get
			{
				return _elmVersion.SecureTrim();
			}
			set
			{
				SetPropertyValue(nameof(this.ElmVersion), ref this._elmVersion, value);
			}
		}
		
	
		
		/// <summary>
		/// Nullable, unlike TransmissionDate and Gueltig_bis, so a missing date stays null instead
		/// of reading as DateTime.MinValue.
		/// </summary>
		public DateTime? BVGDate
		{
			get
			{
				return this._bvgDate;
			}
			set
			{
				SetPropertyValue(nameof(this.BVGDate), ref this._bvgDate, value);
			}
		}
		
	
		
		/// <summary>
		/// Limited to varchar(30), unlike the varchar(MAX) text columns.
		/// </summary>
		[DbType("varchar(30)")]
		public string Period
		{
			get
			{
				return _period.SecureTrim();
			}
			set
			{
				SetPropertyValue(nameof(this.Period), ref this._period, value);
			}
		}
		
	
		
		public bool JobFinished
		{
			get
			{
				return this._jobFinished;
			}
			set
			{
				SetPropertyValue(nameof(this.JobFinished), ref this._jobFinished, value);
			}
		}

        /// <summary>
        /// Holds the same kind of number as sal_ELMResult.VersicherungsTyp, but the two are
        /// separate columns; this class copies nothing to or from linked results.
        /// </summary>
        public int VersicherungsTyp
        {
            get
            {
                return this.fVersicherungsTyp;
            }
            set
            {
                SetPropertyValue(nameof(this.VersicherungsTyp), ref this.fVersicherungsTyp, value);
            }
        }

		#endregion

		#region con

		public sal_ELMStatus(Session session) : base(session)
		{
		}

		/// <summary>
		/// Binds to XPO's Session.DefaultSession; pass a Session when the object must live in a
		/// particular session.
		/// </summary>
		public sal_ELMStatus() : base(Session.DefaultSession)
		{
		}

		#endregion
    }
}
