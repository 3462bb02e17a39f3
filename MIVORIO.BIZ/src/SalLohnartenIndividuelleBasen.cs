/*
 * Persists a record keyed by three integer ids, fk_Firma, fk_Lohnart and fk_basis, and holds only
 * a validity range and insert audit fields besides the key. The key parts are plain ints, so XPO
 * treats them as column values and not as references to other persistent objects.
 */
using System;
using Commons;
using DevExpress.Xpo;

namespace MIVORIO.BIZ
{

	public struct LohnartenIndividuelleBasenKey
	{
		
		[Persistent("fk_Firma")]
		public int fk_Firma;
		[Persistent("fk_Lohnart")]
		public int fk_Lohnart;
		[Persistent("fk_basis")]
		public int fk_basis;

		/// <summary>
		/// The constructor assigns all three ids as given and does not check them.
		/// </summary>
		public LohnartenIndividuelleBasenKey(int fk_Firma, int fk_Lohnart, int fk_basis)
		{
			this.fk_Firma = fk_Firma;
			this.fk_Lohnart = fk_Lohnart;
			this.fk_basis = fk_basis;
		}
	}

	public class sal_lohnartenIndividuelleBasen : XPLiteObject
	{
		/// <summary>
		/// The caller must fill all three key parts before saving, since XPO does not generate the
		/// key.
		/// </summary>
		[Key(AutoGenerate = false)]
		[Persistent]
		public LohnartenIndividuelleBasenKey key;

		private DateTime? ffromdate;
		public DateTime? fromdate
		{
			get { return ffromdate; }
			set { SetPropertyValue("fromdate", ref ffromdate, value); }
		}

		private DateTime? ftodate;
		public DateTime? todate
		{
			get { return ftodate; }
			set { SetPropertyValue("todate", ref ftodate, value); }
		}

		private DateTime? finsertdate;
		public DateTime? insertdate
		{
			get { return finsertdate; }
			set { SetPropertyValue("insertdate", ref finsertdate, value); }
		}

		[Size(10)]
		private string finsertuser;
		public string insertuser
		{
			get { return finsertuser.SecureTrim(); }
			set { SetPropertyValue("insertuser", ref finsertuser, value); }
		}

		[Size(32)]
		private string finsertmachine;
		public string insertmachine
		{
			get { return finsertmachine.SecureTrim(); }
			set { SetPropertyValue("insertmachine", ref finsertmachine, value); }
		}


		/// <summary>
		/// Without a session argument the object joins XPO's default session.
		/// </summary>
		public sal_lohnartenIndividuelleBasen(Session session) : base(session) {}
        public sal_lohnartenIndividuelleBasen() : base(DefaultSession) {}

        /// <summary>
        /// Runs only for newly created objects and currently adds nothing beyond the base
        /// behaviour.
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }
    }
}
