/*
 * Persists one sal_jahrberkoord row that ties a year key, a Lohncode and a version key together,
 * with an IsUeberschuss flag and version fields. The class derives from BaseMDO<int>. Its Id
 * override maps the base type's int identity onto key_jahrberkoor, which XPO generates when the
 * row is saved.
 */
using DevExpress.Xpo;
using Commons;
using MIVORIO.BIZ.Dao;

namespace MIVORIO.BIZ
{
	///<summary>
	/// Caption: sal_jahrberkoord
	///</summary>
	public class sal_jahrberkoord : BaseMDO<int>
	{
		#region Fields
		
		private int fkey_jahrberkoor;
		private int _versCtrl;
		private int? _versTyp;
		private int? fKey_LcHist;
		private int fKey_Jahr;
		private string fLohncode;
		private int ffk_vers;
		private bool fIsUeberschuss;
		#endregion Fields
		#region Properties

		public sal_jahrberkoord(Session session) : base(session) {}
		public sal_jahrberkoord() : base(Session.DefaultSession) {}

		/// <summary>
		/// Key(true) makes XPO generate the key on the first save, so a new object reads 0 until
		/// then.
		/// </summary>
		[Key(true)]
		public int key_jahrberkoor
		{
			get { return fkey_jahrberkoor; }
			set { SetPropertyValue("key_jahrberkoor", ref fkey_jahrberkoor, value); }
		}
		public int VersCtrl
		{
			get { return _versCtrl; }
			set { SetPropertyValue("VersCtrl", ref _versCtrl, value); }
		}
		public int? VersTyp
		{
			get { return _versTyp; }
			set { SetPropertyValue("VersTyp", ref _versTyp, value); }
		}
		/// <summary>
		/// XPO persists this under the property name fk_lchist, not under the field name
		/// fKey_LcHist.
		/// </summary>
		public int? fk_lchist
		{
			get { return fKey_LcHist; }
			set { SetPropertyValue("fk_lchist", ref fKey_LcHist, value); }
		}
		public int fk_jahr
		{
			get { return fKey_Jahr; }
			// The change is reported under the property name "fk_jahr".
			set { SetPropertyValue("fk_jahr", ref fKey_Jahr, value); }
		}
		public string Lohncode
		{
			get { return fLohncode; }
			set { SetPropertyValue("Lohncode", ref fLohncode, value); }
		}
		public int fk_vers
		{
			get { return ffk_vers; }
			set { SetPropertyValue("fk_vers", ref ffk_vers, value); }
		}
		public bool IsUeberschuss
		{
			get { return fIsUeberschuss; }
			set { SetPropertyValue("IsUeberschuss", ref fIsUeberschuss, value); }
		}

		#endregion Properties
		public override int Id
		{
			get
			{
				return key_jahrberkoor;
			}

			// Setting Id goes through key_jahrberkoor, so it raises the same change notification
			// as setting the key directly.
			set
			{
				key_jahrberkoor = value;
			}
		}

		/// <summary>
		/// For key 7, fk_jahr 3, Lohncode "1000", fk_vers 2 and IsUeberschuss false, this yields
		/// "key:7, kfJahr:3, Lohncode:1000, fkVers:2, uberschuss:False". VersCtrl, VersTyp and
		/// fk_lchist are left out.
		/// </summary>
		public override string ToString()
		{
			return $"key:{key_jahrberkoor}, kfJahr:{fKey_Jahr}, Lohncode:{Lohncode}, fkVers:{ffk_vers}, uberschuss:{IsUeberschuss}";
		}
	}
}
