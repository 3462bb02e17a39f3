using Commons;
using DevExpress.Xpo;

namespace MIVORIO.BIZ
{	
	public class sal_stellelse : XPLiteObject
	{
		#region STELLELSE_ID
		private int fSTELLELSE_ID;
		[Key(true)]
		public int STELLELSE_ID
		{
			get
			{
				return fSTELLELSE_ID;
			}
			
			set
			{
				SetPropertyValue("STELLELSE_ID", ref fSTELLELSE_ID, value);
			}
		}
		#endregion
		
		#region fk_firmalse
		private sal_firmalse ffk_firmalse;
		/// <summary>
		/// XPO pairs this reference with the member of the other class that carries the same
		/// association name, so renaming either side alone breaks the link.
		/// </summary>
		[Association( "sal_firmalse-sal_stellelse")]
		public sal_firmalse fk_firmalse
		{
			get
			{
				return ffk_firmalse;
			}
			
			set
			{
				SetPropertyValue("fk_firmalse", ref ffk_firmalse, value);
			}
		}
		#endregion
		
		#region fk_Stelle_Key 
		private sal_xxmitarbeiterstelle ffk_Stelle_Key ;
		[Association( "sal_xxmitarbeiterstelle-sal_stellelse")]
		public sal_xxmitarbeiterstelle fk_Stelle_Key 
		{
			get
			{
				return ffk_Stelle_Key ;
			}
			
			set
			{
				SetPropertyValue("fk_Stelle_Key", ref ffk_Stelle_Key , value);
			}
		}
		#endregion



		public sal_stellelse(DevExpress.Xpo.Session session) : base(session) { }
		/// <summary>
		/// Uses the default session; the other constructor is for objects created in a specific
		/// session.
		/// </summary>
		public sal_stellelse() : base(Session.DefaultSession) { }

	}
	
	
}
