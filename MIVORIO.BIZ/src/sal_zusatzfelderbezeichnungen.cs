/*
 * Persists, per company and additional-field number, the caption texts for that field through XPO.
 * Captions come in four groups of four numbered strings, prefixed num, datum, hidden and text. By
 * name, these groups match the wertnumerisch, wertdatum, werthidden and werttext slots of the
 * additional-field records. A row also holds a validity range and insert audit values. Every
 * string getter, the audit strings included, returns SecureTrim of the stored field, while setters
 * store raw input through SetPropertyValue.
 */
using System;
using DevExpress.Xpo;
using Commons;

namespace MIVORIO.BIZ
{
	/// <summary>
	/// Compound key of field number and company: the same key_zusatzfeld under two companies yields
	/// two separate caption rows, for example (4, firmaA) and (4, firmaB).
	/// </summary>
	public struct ZusatzfelderbezeichnungenKey
	{
		[Persistent( "key_zusatzfeld" )]
		public int key_zusatzfeld;
		[Persistent( "fk_firma" )]
		public sal_firma fk_firma;

		public ZusatzfelderbezeichnungenKey(int key, sal_firma Firma)
		{
			key_zusatzfeld = key;
			fk_firma = Firma;
		}
	}

	public class sal_zusatzfelderbezeichnungen : XPLiteObject
	{
		/// <summary>
		/// Key(false): the caller builds and assigns the key before saving, since XPO will not
		/// generate one.
		/// </summary>
		[Key( false )]
		[Persistent()]
		public ZusatzfelderbezeichnungenKey key;
		/// <summary>
		/// Sixteen caption fields in four prefix groups, each group numbered 0 to 3 in the same way
		/// as the Bezeichnung0 to Bezeichnung3 labels elsewhere.
		/// </summary>
		private string fnum_bez0 = default;
		private string fnum_bez1 = default;
		private string fnum_bez2 = default;
		private string fnum_bez3 = default;
		private string fdatum_bez0 = default;
		private string fdatum_bez1 = default;
		private string fdatum_bez2 = default;
		private string fdatum_bez3 = default;
		private string fhidden_bez0 = default;
		private string fhidden_bez1 = default;
		private string fhidden_bez2 = default;
		private string fhidden_bez3 = default;
		private string ftext_bez0 = default;
		private string ftext_bez1 = default;
		private string ftext_bez2 = default;
		private string ftext_bez3 = default;
		private System.Nullable<System.DateTime> ffromdate = default;
		private System.Nullable<System.DateTime> ftodate = default;
		private System.Nullable<DateTime> finsertdate = default;
		private string finsertuser = default;
		private string finsertmachine = default;

		/// <summary>
		/// Stored raw; the getter returns the SecureTrim result, so a value written with padding
		/// may read back differently.
		/// </summary>
		public string num_bez0
		{
			get
			{
				return fnum_bez0.SecureTrim();
			}
			set
			{
				SetPropertyValue<string>("num_bez0", ref fnum_bez0, value);
			}
		}
		
		public string num_bez1
		{
			get
			{
				return fnum_bez1.SecureTrim();
			}
			set
			{
				SetPropertyValue<string>("num_bez1", ref fnum_bez1, value);
			}
		}
		
		public string num_bez2
		{
			get
			{
				return fnum_bez2.SecureTrim();
			}
			set
			{
				SetPropertyValue<string>("num_bez2", ref fnum_bez2, value);
			}
		}
		
		public string num_bez3
		{
			get
			{
				return fnum_bez3.SecureTrim();
			}
			set
			{
				SetPropertyValue<string>("num_bez3", ref fnum_bez3, value);
			}
		}
		
		/// <summary>
		/// Date captions follow the same write-raw, read-trimmed rule as the numeric group.
		/// </summary>
		public string datum_bez0
		{
			get
			{
				return fdatum_bez0.SecureTrim();
			}
			set
			{
				SetPropertyValue<string>("datum_bez0", ref fdatum_bez0, value);
			}
		}
		
		public string datum_bez1
		{
			get
			{
				return fdatum_bez1.SecureTrim();
			}
			set
			{
				SetPropertyValue<string>("datum_bez1", ref fdatum_bez1, value);
			}
		}
		
		public string datum_bez2
		{
			get
			{
				return fdatum_bez2.SecureTrim();
			}
			set
			{
				SetPropertyValue<string>("datum_bez2", ref fdatum_bez2, value);
			}
		}
		
		public string datum_bez3
		{
			get
			{
				return fdatum_bez3.SecureTrim();
			}
			set
			{
				SetPropertyValue<string>("datum_bez3", ref fdatum_bez3, value);
			}
		}
		
		/// <summary>
		/// Captions for the hidden value slot, trimmed and stored the same way as the other groups.
		/// </summary>
		public string hidden_bez0
		{
			get
			{
				return fhidden_bez0.SecureTrim();
			}
			set
			{
				SetPropertyValue<string>("hidden_bez0", ref fhidden_bez0, value);
			}
		}
		
		public string hidden_bez1
		{
			get
			{
				return fhidden_bez1.SecureTrim();
			}
			set
			{
				SetPropertyValue<string>("hidden_bez1", ref fhidden_bez1, value);
			}
		}
		
		public string hidden_bez2
		{
			get
			{
				return fhidden_bez2.SecureTrim();
			}
			set
			{
				SetPropertyValue<string>("hidden_bez2", ref fhidden_bez2, value);
			}
		}
		
		public string hidden_bez3
		{
			get
			{
				return fhidden_bez3.SecureTrim();
			}
			set
			{
				SetPropertyValue<string>("hidden_bez3", ref fhidden_bez3, value);
			}
		}
		
		/// <summary>
		/// First of the text captions: text_bez0 to text_bez3 share one pattern, so a change to one
		/// getter should be made to all four.
		/// </summary>
		public string text_bez0
		{
			get
			{
				return ftext_bez0.SecureTrim();
			}
			set
			{
				SetPropertyValue<string>("text_bez0", ref ftext_bez0, value);
			}
		}
		
		/// <summary>
		/// text_bez1 is trimmed on read like its three siblings; callers
		/// can compare labels across languages without allowing for padding.
		/// </summary>
		public string text_bez1
		{
			get
			{
				return ftext_bez1.SecureTrim();
			}
			set
			{
				SetPropertyValue<string>("text_bez1", ref ftext_bez1, value);
			}
		}
		
		public string text_bez2
		{
			get
			{
				return ftext_bez2.SecureTrim();
			}
			set
			{
				SetPropertyValue<string>("text_bez2", ref ftext_bez2, value);
			}
		}
		
		public string text_bez3
		{
			get
			{
				return ftext_bez3.SecureTrim();
			}
			set
			{
				SetPropertyValue<string>("text_bez3", ref ftext_bez3, value);
			}
		}
		
		/// <summary>
		/// The validity bounds are independent nullable dates; no rule here ties todate to
		/// fromdate.
		/// </summary>
		public System.Nullable<System.DateTime> fromdate
		{
			get
			{
				return ffromdate;
			}
			set
			{
				SetPropertyValue<System.Nullable<System.DateTime>>("fromdate", ref ffromdate, value);
			}
		}
		
		public System.Nullable<System.DateTime> todate
		{
			get
			{
				return ftodate;
			}
			set
			{
				SetPropertyValue<System.Nullable<System.DateTime>>("todate", ref ftodate, value);
			}
		}
		
		public System.Nullable<DateTime> insertdate
		{
			get
			{
				return finsertdate;
			}
			set
			{
				SetPropertyValue<System.Nullable<DateTime>>("insertdate", ref finsertdate, value);
			}
		}
		
		/// <summary>
		/// Audit strings are trimmed on read here, unlike in sal_mitarbeiterzusatzfelder and
		/// sal_feldbez.
		/// </summary>
		public string insertuser
		{
			get
			{
				return finsertuser.SecureTrim();
			}
			set
			{
				SetPropertyValue<string>("insertuser", ref finsertuser, value);
			}
		}
		
		public string insertmachine
		{
			get
			{
				return finsertmachine.SecureTrim();
			}
			set
			{
				SetPropertyValue<string>("insertmachine", ref finsertmachine, value);
			}
		}

		public sal_zusatzfelderbezeichnungen( Session session ) : base( session ) { }

		/// <summary>
		/// The parameterless form uses Session.DefaultSession.
		/// </summary>
		public sal_zusatzfelderbezeichnungen() : base( DevExpress.Xpo.Session.DefaultSession ) { }

		/// <summary>
		/// Invoked by XPO for new objects only; no caption defaults are set.
		/// </summary>
		public override void AfterConstruction()
		{
			base.AfterConstruction();
		}
	}
}
