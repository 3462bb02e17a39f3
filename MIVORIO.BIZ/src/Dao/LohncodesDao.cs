/*
 * Reads sal_lohncodes rows and turns them into LohncodeModel lists; creating rows is refused
 * because GetNextKey throws. Data(LohncodePerson) picks a source by value: fixed cases, or other
 * DAOs for two numeric ranges. Every other value runs a query on sal_lohncodes filtered by
 * fk_lohncode. The static Data(lc, nr) reads the description of a single row under the standard
 * firm. MdoToModel and ModelToMdo copy the Id and the four descriptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Commons;
using Commons.API.i18n;
using Commons.Exceptions;
using DevExpress.Data.Filtering;
using DevExpress.Utils;
using DevExpress.Xpo;
using NLog;
using Payroll.Model;
using MIVORIO.BIZ.Model;
using StructureMap;

namespace MIVORIO.BIZ.Dao
{
	[Singleton]
	public class LohncodesDao : BaseModelDao<sal_lohncodes, LohncodeModel, LohncodesKey>
	{
		private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

		private readonly Fak _fakDao;
		private readonly SpracheDao _spracheDao;
		private readonly Firmareslohncode _firmareslohncodeDao;
		private readonly Firmareslohncodepers _firmareslohncodePersDao;

		/// <summary>
		/// Null or empty descriptions become string.Empty; all others are trimmed. Both branches
		/// that go through DataByLohncode use this converter.
		/// </summary>
		private readonly Func<sal_lohncodes, LohncodeModel> LohncodeConverter = i => new LohncodeModel
		{
			Id = i.key,
			lohncodenr = i.key.lohncodenr,
			Bezeichnung0 = string.IsNullOrEmpty(i.Bezeichnung0) ? string.Empty : i.Bezeichnung0.SecureTrim(),
			Bezeichnung1 = string.IsNullOrEmpty(i.Bezeichnung1) ? string.Empty : i.Bezeichnung1.SecureTrim(),
			Bezeichnung2 = string.IsNullOrEmpty(i.Bezeichnung2) ? string.Empty : i.Bezeichnung2.SecureTrim(),
			Bezeichnung3 = string.IsNullOrEmpty(i.Bezeichnung3) ? string.Empty : i.Bezeichnung3.SecureTrim()
		};

		public LohncodesDao(
				Fak fakDao,
				SpracheDao spracheDao,
				Firmareslohncode firmareslohncodeDao,
				Firmareslohncodepers firmareslohncodePersDao
			)
		{
			_fakDao = fakDao;
			_spracheDao = spracheDao;
			_firmareslohncodeDao = firmareslohncodeDao;
			_firmareslohncodePersDao = firmareslohncodePersDao;
		}

		public override LohncodesKey GetNextKey(object arg = null)
		{
			// No key is ever produced here, so any insert that needs a new key fails.
			throw new ShouldNotHappenException("Insert of sal_lohncodes is not supported");
		}

		public static string Data(LohncodePerson lc, int? nr)
		{
			// A missing number means 0, so Data(lc, null) reads the row with key ((int)lc, 0,
			// standard firm).
			if(!nr.HasValue)
				nr = 0;

			var lcKey = new LohncodesKey((int) lc, nr.Value, Firma.StandardFirmaData());

			var lohnCode = XpoDefault.Session.GetObjectByKey<sal_lohncodes>(lcKey);
			return I18nUtils.GetBezeichnung(lohnCode);
		}

		private List<sal_lohncodes> DataByLohncode(LohncodePerson lc)
		{
			var sesDao = new XPCollection<sal_lohncodes>(XpoDefault.Session);
			// Filters on the enum's integer value and sorts by lohncodenr ascending. Reload
			// fetches the rows fresh from the data store.
			sesDao.Criteria = CriteriaOperator.Parse($"key.fk_lohncode == {(int) lc}");
			sesDao.Sorting.Add(new SortProperty("key.lohncodenr", DevExpress.Xpo.DB.SortingDirection.Ascending));
			sesDao.DeleteObjectOnRemove = true;
			sesDao.Reload();

			// ToList returns a copy, so removing items from the result does not trigger
			// DeleteObjectOnRemove.
			return sesDao.ToList();
		}

		public List<LohncodeModel> Data(LohncodePerson lc)
		{
			var tmp = new List<LohncodeModel>();

			switch(lc)
			{
				case LohncodePerson.FussStunden:
					// Die Stunden und Quoten vom Verrechnungslohncode betrachten
					tmp = DataByLohncode(LohncodePerson.FussLohnVerrechnung)
							.ConvertAll(i => LohncodeConverter(i));
					break;

				case LohncodePerson.TextVerkauft:
					// Cast throws InvalidCastException if the Fak DAO returns anything other than
					// sal_familienak.
					tmp.AddRange(_fakDao.Data().Cast<sal_familienak>().Select(it => new LohncodeModel(it)));
					break;

				case LohncodePerson.SortierungParam5:
					var sprachen = _spracheDao.GetAll();
					tmp.AddRange(sprachen.Cast<SpracheModel>().Select(l => new LohncodeModel(l)));
					break;

				default:
					// Values from 5501 to 7000 go to the per-person DAO, 7005 and above go to the
					// firm DAO, and everything else queries sal_lohncodes. For example, 6000 goes
					// to the per-person DAO, 7002 to the query and 7005 to the firm DAO. The named
					// cases above are matched before these ranges.
					if((int) lc > 5500 && (int) lc < 7001)
					{
						var lohnCodesPers = _firmareslohncodePersDao.ResCodes((int) lc);

						tmp.AddRange(lohnCodesPers.Select(it => new LohncodeModel(it)));
					}
					else if((int) lc > 7004)
					{
						var lohnCodes = _firmareslohncodeDao.ResCodes((int) lc);

						tmp.AddRange(lohnCodes.Select(it => new LohncodeModel(it)));
					}
					else
					{
						tmp = DataByLohncode(lc)
								.ConvertAll(i => LohncodeConverter(i));
					}
					break;
			}
			return tmp;
		}

		public override void MdoToModel(sal_lohncodes mdo, LohncodeModel model)
		{
			// Descriptions are trimmed with SecureTrim directly, without the converter's
			// empty-to-string.Empty step.
			Guard.ArgumentNotNull(mdo, "MDO");
			Guard.ArgumentNotNull(model, "Model");

			model.Id = mdo.Id;
			model.Bezeichnung0 = mdo.Bezeichnung0.SecureTrim();
			model.Bezeichnung1 = mdo.Bezeichnung1.SecureTrim();
			model.Bezeichnung2 = mdo.Bezeichnung2.SecureTrim();
			model.Bezeichnung3 = mdo.Bezeichnung3.SecureTrim();
		}

		public override void ModelToMdo(Session session, LohncodeModel model, sal_lohncodes mdo)
		{
			Guard.ArgumentNotNull(mdo, "MDO");
			Guard.ArgumentNotNull(model, "Model");

			// Descriptions are copied as they are, without trimming.
			mdo.Id = model.Id;
			mdo.Bezeichnung0 = model.Bezeichnung0;
			mdo.Bezeichnung1 = model.Bezeichnung1;
			mdo.Bezeichnung2 = model.Bezeichnung2;
			mdo.Bezeichnung3 = model.Bezeichnung3;
		}
	}
}
