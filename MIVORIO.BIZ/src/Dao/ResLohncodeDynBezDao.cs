/*
 * Maps stored labels for payroll codes between the persistence type sal_resLcDynBez and the model
 * ResLohncodeDynBezeichnung, with each row keyed by a Lohncodenr and a Code slot. Save loads every
 * row for one number, passes each of the twenty CodeValues strings to the row whose Code matches,
 * and then saves the whole list in the caller's session. ClearValues reuses Save with an empty
 * CodeValues. The read methods filter with criteria strings built from the given numbers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Commons;
using Commons.API.i18n;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using NLog;
using Payroll.Model;
using MIVORIO.BIZ.Mdo;
using StructureMap;
using MIVORIO.BIZ.Model;


namespace MIVORIO.BIZ.Dao
{
	[Singleton]
	public class ResLohncodeDynBezDao : BaseModelDao<MIVORIO.BIZ.Mdo.sal_resLcDynBez, ResLohncodeDynBezeichnung, int>
	{
		// ReSharper disable once InconsistentNaming
		private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

		/// <summary>
		/// Carries one label per Code slot from 1 to 20 for a single number. Only LohncodeNr is
		/// fixed at construction, and any Code property left unset stays null.
		/// </summary>
		public class CodeValues
		{
			public CodeValues(int lohncodeNr)
			{
				this.LohncodeNr = lohncodeNr;
			}

			public int LohncodeNr { get; }
			public string Code1 { get; set; }
			public string Code2 { get; set; }
			public string Code3 { get; set; }
			public string Code4 { get; set; }
			public string Code5 { get; set; }
			public string Code6 { get; set; }
			public string Code7 { get; set; }
			public string Code8 { get; set; }
			public string Code9 { get; set; }
			public string Code10 { get; set; }
			public string Code11 { get; set; }
			public string Code12 { get; set; }
			public string Code13 { get; set; }
			public string Code14 { get; set; }
			public string Code15 { get; set; }
			public string Code16 { get; set; }
			public string Code17 { get; set; }
			public string Code18 { get; set; }
			public string Code19 { get; set; }
			public string Code20 { get; set; }
		}


		/// <summary>
		/// A freshly built CodeValues has all twenty properties null, so Save hands null to
		/// SetBezeichnung for codes 1 to 20.
		/// </summary>
		public void ClearValues(Session session, int lohncodeNr)
		{
			Save(session, new CodeValues(lohncodeNr));
		}

		/// <summary>
		/// Rows are found by their Code value, not by list position, so the order returned by
		/// GetList does not matter. Nothing is written until session.Save runs after all twenty
		/// assignments.
		/// </summary>
		public void Save(Session session, CodeValues values)
		{
			List<sal_resLcDynBez> aList = Get(session, values);

			// When GetList yields null, the method returns without touching or saving anything.
			if(aList == null)
				return;

			aList.FirstOrDefault(x => x.Code == 1).SetBezeichnung(values.Code1);
			aList.FirstOrDefault(x => x.Code == 2).SetBezeichnung(values.Code2);
			aList.FirstOrDefault(x => x.Code == 3).SetBezeichnung(values.Code3);
			aList.FirstOrDefault(x => x.Code == 4).SetBezeichnung(values.Code4);
			aList.FirstOrDefault(x => x.Code == 5).SetBezeichnung(values.Code5);
			aList.FirstOrDefault(x => x.Code == 6).SetBezeichnung(values.Code6);
			aList.FirstOrDefault(x => x.Code == 7).SetBezeichnung(values.Code7);
			aList.FirstOrDefault(x => x.Code == 8).SetBezeichnung(values.Code8);
			aList.FirstOrDefault(x => x.Code == 9).SetBezeichnung(values.Code9);
			aList.FirstOrDefault(x => x.Code == 10).SetBezeichnung(values.Code10);
			aList.FirstOrDefault(x => x.Code == 11).SetBezeichnung(values.Code11);
			aList.FirstOrDefault(x => x.Code == 12).SetBezeichnung(values.Code12);
			aList.FirstOrDefault(x => x.Code == 13).SetBezeichnung(values.Code13);
			aList.FirstOrDefault(x => x.Code == 14).SetBezeichnung(values.Code14);
			aList.FirstOrDefault(x => x.Code == 15).SetBezeichnung(values.Code15);
			aList.FirstOrDefault(x => x.Code == 16).SetBezeichnung(values.Code16);
			aList.FirstOrDefault(x => x.Code == 17).SetBezeichnung(values.Code17);
			aList.FirstOrDefault(x => x.Code == 18).SetBezeichnung(values.Code18);
			aList.FirstOrDefault(x => x.Code == 19).SetBezeichnung(values.Code19);
			aList.FirstOrDefault(x => x.Code == 20).SetBezeichnung(values.Code20);

			session.Save(aList);
		}


		/// <summary>
		/// For number 5 and code 3, the criteria text is "Lohncodenr == 5 &amp;&amp; Code == 3".
		/// SingleOrDefault returns null when no row matches and throws when more than one does.
		/// </summary>
		public ResLohncodeDynBezeichnung ByLohncodeAndCode(int lohncodeNr, int code)
		{
			return GetModels(CriteriaOperator.Parse(string.Format("Lohncodenr == {0} && Code == {1}", lohncodeNr, code))).SingleOrDefault();
		}

		public List<ResLohncodeDynBezeichnung> ByLohncode(int lohncodeNr)
		{
			return GetModels(CriteriaOperator.Parse(string.Format("Lohncodenr == {0}", lohncodeNr)));
		}

		/// <summary>
		/// Keys are not generated by this DAO, so any call fails with NotSupportedException.
		/// </summary>
		public override int GetNextKey(object arg = null)
		{
			throw new NotSupportedException();
		}


		/// <summary>
		/// The text fields are passed through SecureTrim on the way into the model. Ids, numbers
		/// and the insert date are copied unchanged.
		/// </summary>
		public override void MdoToModel(sal_resLcDynBez mdo, ResLohncodeDynBezeichnung model)
		{
			DevExpress.Utils.Guard.ArgumentNotNull(model, "model");
			DevExpress.Utils.Guard.ArgumentNotNull(mdo, "mdo");

			model.Id = mdo.Id;
			model.LohncodeNr = mdo.Lohncodenr;
			model.Code = mdo.Code;
			model.Bezeichnung0 = mdo.Bezeichnung0.SecureTrim();
			model.Bezeichnung1 = mdo.Bezeichnung1.SecureTrim();
			model.Bezeichnung2 = mdo.Bezeichnung2.SecureTrim();
			model.Bezeichnung3 = mdo.Bezeichnung3.SecureTrim();
			model.Insertdate = mdo.Insertdate;
			model.Insertmachine = mdo.Insertmachine.SecureTrim();
			model.Insertuser = mdo.Insertuser.SecureTrim();
		}

		/// <summary>
		/// The copy back to the persistence object does not trim the text fields. Both arguments
		/// must be non-null, as in MdoToModel.
		/// </summary>
		public override void ModelToMdo(Session session, ResLohncodeDynBezeichnung model, sal_resLcDynBez mdo)
		{
			DevExpress.Utils.Guard.ArgumentNotNull(model, "model");
			DevExpress.Utils.Guard.ArgumentNotNull(mdo, "mdo");

			mdo.Id = model.Id;
			mdo.Lohncodenr = model.LohncodeNr;
			mdo.Code = model.Code;
			mdo.Bezeichnung0 = model.Bezeichnung0;
			mdo.Bezeichnung1 = model.Bezeichnung1;
			mdo.Bezeichnung2 = model.Bezeichnung2;
			mdo.Bezeichnung3 = model.Bezeichnung3;
			mdo.Insertdate = model.Insertdate;
			mdo.Insertmachine = model.Insertmachine;
			mdo.Insertuser = model.Insertuser;
		}


		private List<sal_resLcDynBez> Get(Session session, int lohncodeNr)
		{
			return GetList(session, t => t.Lohncodenr == lohncodeNr);
		}

		/// <summary>
		/// Delegates to the number-based overload using only values.LohncodeNr, so the label
		/// strings play no part in the lookup.
		/// </summary>
		private List<sal_resLcDynBez> Get(Session session, CodeValues values)
		{
			return Get(session, values.LohncodeNr);
		}
	}
}
