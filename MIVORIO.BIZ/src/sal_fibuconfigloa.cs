/*
 * Persists one configuration row under a FibuconfigloaKey, whose fk_loa and fk_config.key_config
 * parts appear in ToString. It holds integer settings (kontierung, verteil_typ, fix_auf_kst and
 * the MWST values), optional fk_fibusoll/fk_fibuhaben ids next to varchar(MAX) FibuSoll,
 * FibuHaben, Kostenstelle and MWSTCode text, and mutiertvon/mutiertam change tracking. Setters use
 * the generic SetPropertyValue<T> overload, which tracks changes the same way as the non-generic
 * calls in the other classes.
 */
using System;
using DevExpress.Xpo;
using Commons;
using Commons.API;

namespace MIVORIO.BIZ
{
    public class sal_fibuconfigloa : XPLiteObject
    {		
		[Key(AutoGenerate = false)]
		[Persistent]
		public FibuconfigloaKey key;

		/// <summary>
		/// kontierung, verteil_typ and fix_auf_kst are non-nullable ints, so an unset value reads
		/// as 0 and cannot be told apart from an explicit 0.
		/// </summary>
		private int fkontierung;
		public int kontierung
		{
			get { return fkontierung; }
			set { SetPropertyValue<int>("kontierung", ref fkontierung, value); }
		}

		/// <summary>
		/// The account ids are nullable, so a row can leave either side without an id. The text
		/// forms FibuSoll and FibuHaben are stored separately below.
		/// </summary>
		private int? ffk_fibusoll;
		public int? fk_fibusoll
		{
			get { return ffk_fibusoll; }
			set { SetPropertyValue<int?>("fk_fibusoll", ref ffk_fibusoll, value); }
		}

		private int? ffk_fibuhaben;
		public int? fk_fibuhaben
		{
			get { return ffk_fibuhaben; }
			set { SetPropertyValue<int?>("fk_fibuhaben", ref ffk_fibuhaben, value); }
		}

		private int fverteil_typ;
		public int verteil_typ
		{
			get { return fverteil_typ; }
			set { SetPropertyValue<int>("verteil_typ", ref fverteil_typ, value); }
		}

		private int ffix_auf_kst;
		public int fix_auf_kst
		{
			get { return ffix_auf_kst; }
			set { SetPropertyValue<int>("fix_auf_kst", ref ffix_auf_kst, value); }
		}

		/// <summary>
		/// mutiertvon and mutiertam record who last changed the row and when. Both stay null until
		/// set.
		/// </summary>
		private int? fmutiertvon;
		public int? mutiertvon
		{
			get { return fmutiertvon; }
			set { SetPropertyValue<int?>("mutiertvon", ref fmutiertvon, value); }
		}

		private DateTime? fmutiertam;
		public DateTime? mutiertam
		{
			get { return fmutiertam; }
			set { SetPropertyValue<DateTime?>("mutiertam", ref fmutiertam, value); }
		}

		private string fFibuSoll;
		[DbType("varchar(MAX)")]
		public string FibuSoll
		{
			get { return fFibuSoll.SecureTrim(); }
			set { SetPropertyValue("FibuSoll", ref fFibuSoll, value); }
		}

		private string fFibuHaben;
		[DbType("varchar(MAX)")]
		public string FibuHaben
		{
			get { return fFibuHaben.SecureTrim(); }
			set { SetPropertyValue("FibuHaben", ref fFibuHaben, value); }
		}

		private string fKostenstelle;
		[DbType("varchar(MAX)")]
		public string Kostenstelle
		{
			get { return fKostenstelle.SecureTrim(); }
			set { SetPropertyValue("Kostenstelle", ref fKostenstelle, value); }
		}

		private string fMWSTCode;
		[DbType("varchar(MAX)")]
		public string MWSTCode
		{
			get { return fMWSTCode.SecureTrim(); }
			set { SetPropertyValue("MWSTCode", ref fMWSTCode, value); }
		}

		/// <summary>
		/// MWSTCodeKey, MWSTInkl and MWSTSoll are plain ints that default to 0, unlike the MWSTCode
		/// text above, which is null when unset.
		/// </summary>
		private int fMWSTCodeKey;
		public int MWSTCodeKey
		{
			get { return fMWSTCodeKey; }
			set{ SetPropertyValue<int>("MWSTCodeKey", ref fMWSTCodeKey, value); }
		}

		private int fMWSTInkl;
		public int MWSTInkl
		{
			get { return fMWSTInkl; }
			set { SetPropertyValue<int>("MWSTInkl", ref fMWSTInkl, value); }
		}

		private int fMWSTSoll;
		public int MWSTSoll
		{
			get { return fMWSTSoll; }
			set { SetPropertyValue<int>("MWSTSoll", ref fMWSTSoll, value); }
		}




		public sal_fibuconfigloa(Session session) : base(session)
		{
		}

		/// <summary>
		/// Session.DefaultSession is the same default session the other classes reach through
		/// DefaultSession.
		/// </summary>
		public sal_fibuconfigloa() : base(Session.DefaultSession)
		{
		}

        /// <summary>
        /// XPO calls this only for new objects, and here it just runs the base logic.
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        /// <summary>
        /// For example, fk_loa 7 and key_config 3 give "sal_fibuconfigloa[id:'7', fk_config:'3']".
        /// </summary>
        public override string ToString()
        {
			return string.Format("sal_fibuconfigloa[id:'{0}', fk_config:'{1}']", key.fk_loa, key.fk_config.key_config);
		}
    }
}
