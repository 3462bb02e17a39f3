/*
 * Maps one XPO row that links an int history key (fk_lchist) to a wage code, an insurance, a
 * company insurance and a LohncodePerson record. It also carries an optional code text, a type
 * number and a personal-wage flag. Id forwards to Key_LCMapping, so both names read and write the
 * same key through SetPropertyValue.
 */
using Commons;
using DevExpress.Xpo;
using MIVORIO.BIZ.Dao;

namespace MIVORIO.BIZ
{
	public class sal_LohncodeMAHistMapping : BaseMDO<int>
	{
		int fKey_LCMapping;
		int _fkLchist;
		int? _persLohn;
		sal_lohncodes _fkLohncodes;
		sal_versicherungen _fkVersich;
		sal_firmaversicherungen _fkFirmaVersich;
		LohncodePerson _versCtrl;
		int? _versTyp;
		string _versCode;

		public override int Id
		{
			get { return Key_LCMapping; }
			set { Key_LCMapping = value; }
		}

		public sal_LohncodeMAHistMapping(Session session) : base(session)
		{
		}

		public sal_LohncodeMAHistMapping() : base(Session.DefaultSession)
		{
		}

		[Key(true)]
		public int Key_LCMapping
		{
			get { return fKey_LCMapping; }
			// Property names are passed as string literals here, not nameof. Renaming a property
			// therefore needs the matching string changed, or change notifications keep carrying
			// the old name.
			set { SetPropertyValue("Key_LCMapping", ref fKey_LCMapping, value); }
		}

		public int fk_lchist
		{
			get { return _fkLchist; }
			set { SetPropertyValue("fk_lchist", ref _fkLchist, value); }
		}

		/// <summary>The employee's personal-wage flag; it picks the sal_dynahv rows of that flag.</summary>
		public int? PersLohn
		{
			get { return _persLohn; }
			set { SetPropertyValue("PersLohn", ref _persLohn, value); }
		}

		public sal_lohncodes fk_lohncodes
		{
			get { return _fkLohncodes; }
			set { SetPropertyValue("fk_lohncodes", ref _fkLohncodes, value); }
		}

		public sal_versicherungen fk_versich
		{
			get { return _fkVersich; }
			set { SetPropertyValue("fk_versich", ref _fkVersich, value); }
		}

		public sal_firmaversicherungen fk_firmaVersich
		{
			get { return _fkFirmaVersich; }
			set { SetPropertyValue("fk_firmaVersich", ref _fkFirmaVersich, value); }
		}

		public LohncodePerson VersCtrl
		{
			get { return _versCtrl; }
			set { SetPropertyValue("VersCtrl", ref _versCtrl, value); }
		}

		public string VersCode
		{
			get { return _versCode.SecureTrim(); }
			set { SetPropertyValue("VersCode", ref _versCode, value); }
		}

		public int? VersTyp
		{
			get { return _versTyp; }
			set { SetPropertyValue("VersTyp", ref _versTyp, value); }
		}

		/// <summary>
		/// References are formatted by their own ToString, and a null reference prints as empty
		/// text in the interpolated string.
		/// </summary>
		public override string ToString()
		{
			return $"sal_LohncodeMAHistMapping[Key_LCMapping:{Key_LCMapping},Code:{VersCode},fk_lohncodes:{fk_lohncodes},fk_versich:{fk_versich}, fk_firmaVersich:{fk_firmaVersich} ]";
		}
	}
}
