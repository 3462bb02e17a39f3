/*
 * Maps one persisted row through DevExpress XPO. The row holds text columns for name, URL, key,
 * password, status, warnings, message, a serialized result object and the dialog and reply
 * request/response bodies. It also holds a validity date, a fetched flag, an insurance type
 * number, an institution reference and a link to a sal_ELMStatus row. Every setter goes through
 * XPO's SetPropertyValue, which stores the value and raises the change notification the session
 * uses to decide what to save. Every string getter returns its field passed through SecureTrim
 * instead of the raw field, so a value read back need not equal the value written.
 */
using DevExpress.Xpo;
using System;
using Commons;

namespace MIVORIO.BIZ
{
    /// <summary>
    /// Derives from XPLiteObject rather than the BaseMDO&lt;int&gt; base used by sal_ELMStatus. It
    /// therefore has no Id override and is identified only through Key_ELMResult.
    /// </summary>
    public class sal_ELMResult : XPLiteObject
    {
		#region private

		private int fKey_ELMResult;
		
		private int fVersicherungsTyp;
		
		private sal_ELMStatus fELMStatus;
		
		private string fName;
		
		private string fURL;
		
		private string fKey;
		
		private string fPasswort;
		
		private string fStatus;
		
		private DateTime fGueltig_bis;
		
		private string fWarnungen;
		
		private string fMeldung;
		
		private bool fAbgeholt;
		
		private string fSalaryResultObj;
		
		private string _dialogRequest;
		
		private string _dialogResponse;
		
		private string _replyRequest;
		
		private string _replyResponse;
		
		private string _institutionIDRef;

		#endregion

		#region public

		/// <summary>
		/// Key(true) lets XPO generate the integer key when the object is first saved; a new object
		/// reads 0 here until then.
		/// </summary>
		[Key(true)]
		public int Key_ELMResult
		{
		    get
		    {
		        return this.fKey_ELMResult;
		    }
			set
			{
				SetPropertyValue(nameof(this.Key_ELMResult), ref this.fKey_ELMResult, value);
			}
		}
		
	
		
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
		
	
		
		/// <summary>
		/// XPO stores this as a foreign key to a sal_ELMStatus row; null leaves the result
		/// unlinked.
		/// </summary>
		public sal_ELMStatus ELMStatus
		{
			get
			{
				return this.fELMStatus;
			}
			set
			{
				SetPropertyValue(nameof(this.ELMStatus), ref this.fELMStatus, value);
			}
		}
		
	
		
		/// <summary>
		/// varchar(MAX) sets the column type XPO uses when it builds the schema; the other text
		/// properties marked this way follow the same rule.
		/// </summary>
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
		public string URL
		{
			get
			{
				return fURL.SecureTrim();
			}
			set
			{
				SetPropertyValue(nameof(this.URL), ref this.fURL, value);
			}
		}
		
	
		
		[DbType("varchar(MAX)")]
		public string Key
		{
			get
			{
				return fKey.SecureTrim();
			}
			set
			{
				SetPropertyValue(nameof(this.Key), ref this.fKey, value);
			}
		}
		
	
		
		[DbType("varchar(MAX)")]
		public string Passwort
		{
			get
			{
				return fPasswort.SecureTrim();
			}
			set
			{
				SetPropertyValue(nameof(this.Passwort), ref this.fPasswort, value);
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
		/// A non-nullable DateTime, so a value never assigned reads as DateTime.MinValue rather
		/// than null.
		/// </summary>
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
		public string Warnungen
		{
			get
			{
				return fWarnungen.SecureTrim();
			}
			set
			{
				SetPropertyValue(nameof(this.Warnungen), ref this.fWarnungen, value);
			}
		}
		
	
		
		[DbType("varchar(MAX)")]
		public string Meldung
		{
			get
			{
				return fMeldung.SecureTrim();
			}
			set
			{
				SetPropertyValue(nameof(this.Meldung), ref this.fMeldung, value);
			}
		}
		
	
		
		/// <summary>
		/// A plain stored flag; nothing in this class sets it, so it changes only when a caller
		/// assigns it.
		/// </summary>
		public bool Abgeholt
		{
			get
			{
				return this.fAbgeholt;
			}
			set
			{
				SetPropertyValue(nameof(this.Abgeholt), ref this.fAbgeholt, value);
			}
		}
		
	
		
		[DbType("varchar(MAX)")]
		public string SalaryResultObj
		{
			get
			{
				return fSalaryResultObj.SecureTrim();
			}
			set
			{
				SetPropertyValue(nameof(this.SalaryResultObj), ref this.fSalaryResultObj, value);
			}
		}
		
	
		
		[DbType("varchar(MAX)")]
		public string DialogRequest
		{
			get
			{
				return _dialogRequest.SecureTrim();
			}
			set
			{
				SetPropertyValue(nameof(this.DialogRequest), ref this._dialogRequest, value);
			}
		}
		
	
		
		[DbType("varchar(MAX)")]
		public string DialogResponse
		{
			get
			{
				return _dialogResponse.SecureTrim();
			}
			set
			{
				SetPropertyValue(nameof(this.DialogResponse), ref this._dialogResponse, value);
			}
		}
		
	
		
		[DbType("varchar(MAX)")]
		public string ReplyRequest
		{
			get
			{
				return _replyRequest.SecureTrim();
			}
			set
			{
				SetPropertyValue(nameof(this.ReplyRequest), ref this._replyRequest, value);
			}
		}
		
	
		
		[DbType("varchar(MAX)")]
		public string ReplyResponse
		{
			get
			{
				return _replyResponse.SecureTrim();
			}
			set
			{
				SetPropertyValue(nameof(this.ReplyResponse), ref this._replyResponse, value);
			}
		}
		
	
		
		/// <summary>
		/// Unlike the other text columns this one is declared varchar(100), so the column holds at
		/// most 100 characters.
		/// </summary>
		[DbType("varchar(100)")]
		public string InstitutionIDRef
		{
			get
			{
				return _institutionIDRef.SecureTrim();
			}
			set
			{
				SetPropertyValue(nameof(this.InstitutionIDRef), ref this._institutionIDRef, value);
			}
		}

		#endregion

		#region con

		public sal_ELMResult(Session session) : base(session)
		{
		}

		/// <summary>
		/// The parameterless form binds the object to XPO's Session.DefaultSession; use the Session
		/// overload when the object must belong to a specific session or unit of work.
		/// </summary>
		public sal_ELMResult() : base(Session.DefaultSession)
		{
		}

		#endregion
    }
}
