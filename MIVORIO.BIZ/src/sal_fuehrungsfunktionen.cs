/*
 * Persists sal_fuehrungsfunktionen rows through XPO, each tied to a sal_firma, with four numbered
 * label columns, a kuerzel and an inactive flag. The class implements I18nBezeichnung and provides
 * the numbered Bezeichnung properties. Unlike kuerzel, those properties return the stored text
 * untrimmed.
 */
using DevExpress.Xpo;
using Commons;
using Commons.API.i18n;

namespace MIVORIO.BIZ
{
	///<summary>
	/// Caption: sal_fuehrungsfunktionen
	///</summary>
	public class sal_fuehrungsfunktionen : XPLiteObject, I18nBezeichnung
	{
		#region Fields
		
		private int fKey_FFunktion;
		private sal_firma fFK_Firma;
		private string fBezeichnung0;
		private string fBezeichnung1;
		private string fBezeichnung2;
		private string fBezeichnung3;
		private string fkuerzel;
		private bool finaktiv;
		#endregion Fields
		#region Properties
		[Key]public int Key_FFunktion
		{
			get { return fKey_FFunktion; }
			set { SetPropertyValue("Key_FFunktion", ref fKey_FFunktion, value); }
		}
		public sal_firma FK_Firma
		{
			get { return fFK_Firma; }
			// The setter compares with == and skips OnChanged when the reference is unchanged, so
			// reassigning the same firm does not mark the object modified.
			set
			{
				sal_firma FK_FirmaOld = fFK_Firma;
				if(FK_FirmaOld == value)
					return;
				fFK_Firma = value;
				OnChanged("FK_Firma", FK_FirmaOld, value);
			}
		}
		/// <summary>
		/// Size(Unlimited) makes XPO create an unbounded text column. Persistent maps the property
		/// to the lowercase column bezeichnung0, while the property name keeps its capital B.
		/// </summary>
		[Size(SizeAttribute.Unlimited), Persistent("bezeichnung0")]public string Bezeichnung0
		{
			get { return fBezeichnung0; }
			set { SetPropertyValue<string>("Bezeichnung0", ref fBezeichnung0, value); }
		}
		[Size(SizeAttribute.Unlimited), Persistent("bezeichnung1")]public string Bezeichnung1
		{
			get { return fBezeichnung1; }
			set { SetPropertyValue<string>("Bezeichnung1", ref fBezeichnung1, value); }
		}
		[Size(SizeAttribute.Unlimited), Persistent("bezeichnung2")]public string Bezeichnung2
		{
			get { return fBezeichnung2; }
			set { SetPropertyValue<string>("Bezeichnung2", ref fBezeichnung2, value); }
		}
		[Size(SizeAttribute.Unlimited), Persistent("bezeichnung3")]public string Bezeichnung3
		{
			get { return fBezeichnung3; }
			set { SetPropertyValue<string>("Bezeichnung3", ref fBezeichnung3, value); }
		}
		public string kuerzel
		{
			get { return fkuerzel.SecureTrim(); }
			set { SetPropertyValue("kuerzel", ref fkuerzel, value); }
		}
		/// <summary>
		/// A plain bool that defaults to false, so a new entry counts as active unless inaktiv is
		/// set.
		/// </summary>
		public bool inaktiv
		{
			get { return finaktiv; }
			set { SetPropertyValue("inaktiv", ref finaktiv, value); }
		}
		#endregion Properties
		public sal_fuehrungsfunktionen(Session session) : base(session) {}
		public sal_fuehrungsfunktionen() : base(Session.DefaultSession) {}
		public override void AfterConstruction() { base.AfterConstruction(); }
	}
}
