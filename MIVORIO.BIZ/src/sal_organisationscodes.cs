/*
 * Persists an organisation code row through XPO. A row has a key of type OrganisationscodesKey, a
 * company number stored as a plain int, a short code, four label strings and a deleted flag.
 * String getters return SecureTrim of the stored field.
 */
using DevExpress.Xpo;
using Commons;

namespace MIVORIO.BIZ
{
	public class sal_organisationscodes : XPLiteObject
	{
		[Key( false )]
		[Persistent()]
		public OrganisationscodesKey key;

		/// <summary>
		/// Holds the company as an int id, unlike the sal_firma references in the other key
		/// structs, so reading it loads no related object.
		/// </summary>
		private int ffk_firma = default;
		[Size( 10 )]
		private string fkuerzel = default;
		[Size( 50 )]
		private string fbezeichnung0 = default;
		[Size( 50 )]
		private string fbezeichnung1 = default;
		[Size( 50 )]
		private string fbezeichnung2 = default;
		[Size( 50 )]
		private string fbezeichnung3 = default;
		private bool _deleted = default;

		public int fk_firma
		{
			get
			{
				return ffk_firma;
			}
			set
			{
				SetPropertyValue<int>("fk_firma", ref ffk_firma, value);
			}
		}
		
		public string kuerzel
		{
			get
			{
				return fkuerzel.SecureTrim();
			}
			set
			{
				SetPropertyValue<string>("kuerzel", ref fkuerzel, value);
			}
		}

		public string bezeichnung0
		{
			get
			{
				return fbezeichnung0.SecureTrim();
			}
			set
			{
				SetPropertyValue<string>("bezeichnung0", ref fbezeichnung0, value);
			}
		}

		public string bezeichnung1
		{
			get
			{
				return fbezeichnung1.SecureTrim();
			}
			set
			{
				SetPropertyValue<string>("bezeichnung1", ref fbezeichnung1, value);
			}
		}

		public string bezeichnung2
		{
			get
			{
				return fbezeichnung2.SecureTrim();
			}
			set
			{
				SetPropertyValue<string>("bezeichnung2", ref fbezeichnung2, value);
			}
		}

		public string bezeichnung3
		{
			get
			{
				return fbezeichnung3.SecureTrim();
			}
			set
			{
				SetPropertyValue<string>("bezeichnung3", ref fbezeichnung3, value);
			}
		}

		/// <summary>
		/// An ordinary persisted bool: setting it to true changes a column, and nothing here
		/// removes the row or hides it from queries.
		/// </summary>
		public bool deleted
		{
			get
			{
				return _deleted;
			}
			set
			{
				SetPropertyValue<bool>("deleted", ref _deleted, value);
			}
		}

		public sal_organisationscodes( Session session ) : base( session ) { }

		public sal_organisationscodes() : base( DevExpress.Xpo.Session.DefaultSession ) { }

		/// <summary>
		/// No extra setup for new objects beyond the base call.
		/// </summary>
		public override void AfterConstruction()
		{
			base.AfterConstruction();
		}
	}
}
