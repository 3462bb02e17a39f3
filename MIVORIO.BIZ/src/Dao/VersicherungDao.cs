/*
 * Maps sal_versicherungen persistent objects to and from VersicherungModel, and queries them by
 * VersTyp (a LohncodePerson value cast to int) and by canton. Canton abbreviations go through
 * CantonService to canton values, which are then used as fk_kanton keys. The per-canton queries
 * only match rows that have a parent, the requested type and Deleted == 0. Some methods open a
 * private Session and convert to models before it is disposed. Others use XpoDefault.Session or a
 * caller's session, so the returned persistent objects stay bound to that session. Deletion only
 * sets the Deleted flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Commons;
using Commons.API.i18n;
using Commons.Service;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using JetBrains.Annotations;
using NLog;
using MIVORIO.BIZ.ioc;
using MIVORIO.BIZ.Model;
using StructureMap;
using Utils = Commons.Utils;
using Guard = DevExpress.Utils.Guard;

namespace MIVORIO.BIZ.Dao
{
    [Singleton]
    public class VersicherungDao : BaseModelDao<sal_versicherungen, VersicherungModel, int>, IVersicherungDao
    {
        /// <summary>
        /// Set only by the parameterized constructor; every lookup by canton abbreviation
        /// dereferences it.
        /// </summary>
        private readonly CantonService _cantonService;

		/// <summary>
		/// Leaves _cantonService null, so the canton-abbreviation methods need an instance built
		/// with the other constructor.
		/// </summary>
		public VersicherungDao()
        {
        }

        /// <summary>
        /// NotNull is only an annotation; no null check happens here.
        /// </summary>
        public VersicherungDao([NotNull] CantonService cantonService)
        {
            _cantonService = cantonService;
        }

        /// <summary>
        /// Takes the highest key_versicherung through XpoDefault.Session and adds one, e.g.
        /// existing keys 1, 2 and 7 give 8; the argument is ignored.
        /// </summary>
        public override int GetNextKey(object arg = null)
        {
            return new XPQuery<sal_versicherungen>(XpoDefault.Session).Max(kt => kt.key_versicherung) + 1;
        }

        /// <summary>
        /// Trim is applied to the stored column inside the criteria, so padded database values
        /// match an unpadded argument; the argument is passed as a parameter and not trimmed, and
        /// the first match or null is returned.
        /// </summary>
        public static sal_versicherungen Data(string kuerzel)
        {
            XPCollection<sal_versicherungen> col1 = new XPCollection<sal_versicherungen>(XpoDefault.Session)
            {
                Criteria = CriteriaOperator.Parse("Trim(kuerzel) == ?", kuerzel)
            };
            return col1.FirstOrDefault();
        }
        public static double QSTKommission(string kt)
        {
            // The lookup name is "QST" followed by the canton code, e.g. "AB" gives "QSTAB"; the
            // -1 is passed through unchanged.
            return Bootstrapper.GetInstance<Loer>().MandBasisSozialVersich("QST" + kt, -1);
        }

        public string Bezeichnung(int key)
        {
            return I18nUtils.GetBezeichnung(ByPk(key));
        }

        public List<VersicherungModel> GetModels(LohncodePerson lcp)
        {
            // Wraps the single type in a list so the list overload does the query, filtering and
            // sorting.
            return GetModels(new List<LohncodePerson>{lcp});
        }

        /// <summary>
        /// Copies every field onto the model, trimming strings with SecureTrim, but takes the firm
        /// from the ambient SessionManager.Current rather than from the stored fk_firma.
        /// </summary>
        public override void MdoToModel(sal_versicherungen mdo, VersicherungModel model)
        {
            Guard.ArgumentNotNull(model, "model");
            Guard.ArgumentNotNull(mdo, "mdo");
            model.key_versicherung = mdo.key_versicherung;
            // When fk_kanton is null, the model keeps whatever fk_kanton it already had.
            if (mdo.fk_kanton != null)
            {
                model.fk_kanton = mdo.fk_kanton.Value;
            }

            // A missing parent becomes 0, and ModelToMdo hands that 0 back to ByPk as the parent
            // key.
            model.fk_parent = mdo.fk_parent == null ? 0 : mdo.fk_parent.key_versicherung;
            model.VersTyp = mdo.VersTyp;
            model.adresszusatz = mdo.adresszusatz.SecureTrim();
            model.Bezeichnung0 = mdo.Bezeichnung0.SecureTrim();
            model.Bezeichnung1 = mdo.Bezeichnung1.SecureTrim();
            model.Bezeichnung2 = mdo.Bezeichnung2.SecureTrim();
            model.Bezeichnung3 = mdo.Bezeichnung3.SecureTrim();
            model.fk_firma = SessionManager.Current.Firma;
            // Null when no postal location is linked.
            model.fk_plzort = mdo.fk_plzort?.key_plzortnr;
            model.fromdate = mdo.fromdate;
            model.endstufe = mdo.endstufe;
            model.gesellschaft = mdo.gesellschaft.SecureTrim();
            model.gridtyp = mdo.gridtyp;
            model.insertdate = mdo.insertdate;
            model.insertmachine = mdo.insertmachine.SecureTrim();
            model.insertuser = mdo.insertuser.SecureTrim();
            model.kontaktemail = mdo.kontaktemail.SecureTrim();
            model.kontaktfax = mdo.kontaktfax.SecureTrim();
            model.kontaktfunktion = mdo.kontaktfunktion.SecureTrim();
            model.kontakthomepage = mdo.kontakthomepage.SecureTrim();
            model.kontaktmobile = mdo.kontaktmobile.SecureTrim();
            model.kontaktname = mdo.kontaktname.SecureTrim();
            model.kontakttelefon = mdo.kontakttelefon.SecureTrim();
            model.kontaktvorname = mdo.kontaktvorname.SecureTrim();
            model.Notizen0 = mdo.Notizen0.SecureTrim();
            model.Notizen1 = mdo.Notizen1.SecureTrim();
            model.Notizen2 = mdo.Notizen2.SecureTrim();
            model.Notizen3 = mdo.Notizen3.SecureTrim();
            model.policeabrnr = mdo.policeabrnr.SecureTrim();
            model.policename = mdo.policename.SecureTrim();
            model.policenr = mdo.policenr.SecureTrim();
            model.sortkey = mdo.sortkey;
            model.strasse = mdo.strasse.SecureTrim();
            model.todate = mdo.todate;
            model.Typ0 = mdo.Typ0.SecureTrim();
            model.Typ1 = mdo.Typ1.SecureTrim();
            model.Typ2 = mdo.Typ2.SecureTrim();
            model.Typ3 = mdo.Typ3.SecureTrim();
            model.zusatz = mdo.zusatz.SecureTrim();
            model.versNr1 = mdo.versNr1.SecureTrim();
            model.versNr2 = mdo.versNr2.SecureTrim();
            model.versNr3 = mdo.versNr3.SecureTrim();
            model.versNr4 = mdo.versNr4.SecureTrim();
            model.Deleted = mdo.Deleted;
            // A null Enabled reads as false.
            model.Enabled = mdo.Enabled.GetValueOrDefault();
            model.Kuerzel = mdo.kuerzel.SecureTrim();
            model.NoneReason0 = mdo.NoneReason0.SecureTrim();
            model.NoneReason1 = mdo.NoneReason1.SecureTrim();
            model.NoneReason2 = mdo.NoneReason2.SecureTrim();
            model.NoneReason3 = mdo.NoneReason3.SecureTrim();
            model.UID = mdo.UID;
        }

        /// <summary>
        /// Resolves the parent, firm and postal location through the given session, so these
        /// references belong to the same session as the mdo. Unlike MdoToModel, only the
        /// Bezeichnung, Notizen, Typ and NoneReason strings are trimmed here.
        /// </summary>
        public override void ModelToMdo(Session session, VersicherungModel model, sal_versicherungen mdo)
        {
            Guard.ArgumentNotNull(model, "model");
            Guard.ArgumentNotNull(mdo, "mdo");
            mdo.key_versicherung = model.key_versicherung;
            // A null fk_parent is looked up as key 0, the same value MdoToModel writes for a
            // record without parent.
            mdo.fk_parent = ByPk(session, model.fk_parent.GetValueOrDefault());
            mdo.VersTyp = model.VersTyp;
            mdo.fk_kanton = model.fk_kanton;
            mdo.adresszusatz = model.adresszusatz;
            mdo.Bezeichnung0 = model.Bezeichnung0.SecureTrim();
            mdo.Bezeichnung1 = model.Bezeichnung1.SecureTrim();
            mdo.Bezeichnung2 = model.Bezeichnung2.SecureTrim();
            mdo.Bezeichnung3 = model.Bezeichnung3.SecureTrim();
            // The firm is always the standard firm of the session; the model's fk_firma is not
            // used.
            mdo.fk_firma = Firma.StandardFirmaData(session);
            mdo.fk_plzort = PLZOrt.Data(model.fk_plzort, session);
            mdo.fromdate = model.fromdate;
            mdo.endstufe = model.endstufe;
            mdo.gesellschaft = model.gesellschaft;
            mdo.gridtyp = model.gridtyp;
            mdo.insertdate = model.insertdate;
            mdo.insertmachine = model.insertmachine;
            mdo.insertuser = model.insertuser;
            mdo.kontaktemail = model.kontaktemail;
            mdo.kontaktfax = model.kontaktfax;
            mdo.kontaktfunktion = model.kontaktfunktion;
            mdo.kontakthomepage = model.kontakthomepage;
            mdo.kontaktmobile = model.kontaktmobile;
            mdo.kontaktname = model.kontaktname;
            mdo.kontakttelefon = model.kontakttelefon;
            mdo.kontaktvorname = model.kontaktvorname;
            mdo.Notizen0 = model.Notizen0.SecureTrim();
            mdo.Notizen1 = model.Notizen1.SecureTrim();
            mdo.Notizen2 = model.Notizen2.SecureTrim();
            mdo.Notizen3 = model.Notizen3.SecureTrim();
            mdo.policeabrnr = model.policeabrnr;
            mdo.policename = model.policename;
            mdo.policenr = model.policenr;
            mdo.sortkey = model.sortkey;
            mdo.strasse = model.strasse;
            mdo.todate = model.todate;
            mdo.Typ0 = model.Typ0.SecureTrim();
            mdo.Typ1 = model.Typ1.SecureTrim();
            mdo.Typ2 = model.Typ2.SecureTrim();
            mdo.Typ3 = model.Typ3.SecureTrim();
            mdo.zusatz = model.zusatz;
            mdo.versNr1 = model.versNr1;
            mdo.versNr2 = model.versNr2;
            mdo.versNr3 = model.versNr3;
            mdo.versNr4 = model.versNr4;
            mdo.Enabled = model.Enabled;
            mdo.kuerzel = model.Kuerzel;
            mdo.NoneReason0 = model.NoneReason0.SecureTrim();
            mdo.NoneReason1 = model.NoneReason1.SecureTrim();
            mdo.NoneReason2 = model.NoneReason2.SecureTrim();
            mdo.NoneReason3 = model.NoneReason3.SecureTrim();
            mdo.Deleted = model.Deleted;
            mdo.UID = model.UID;
        }

        /// <summary>
        /// ConvertAll runs inside the using block, so mapping finishes before the private session
        /// is disposed; a null result from ByPKs yields null.
        /// </summary>
        public List<VersicherungModel> GetModels(List<int> pks)
        {
            using (Session session = new Session())
            {
                return ByPKs(session, pks)?.ConvertAll(ToModel);
            }
        }

        public List<VersicherungModel> GetModelList(bool showDeleted = false)
        {
            using (Session session = new Session())
            {
                XPCollection<sal_versicherungen> collection = new XPCollection<sal_versicherungen>(session);
                // Deleted rows are excluded unless showDeleted is true.
                if (!showDeleted)
                    collection.Criteria = CriteriaOperator.Parse("Deleted == 0");
               
                // Uses the VersicherungModel constructor instead of ToModel, while the session is
                // still open.
                return collection.ToList().ConvertAll(x => new VersicherungModel(x));
            }
        }

        public VersicherungModel GetAhvVersicherung()
        {
            using (var session = new Session())
            {
                var col1 = new XPCollection<sal_versicherungen>(session);
                // The criteria text embeds the integer value of LohncodePerson.AHV.
                col1.Criteria = CriteriaOperator.Parse(string.Format("VersTyp == {0}", Convert.ToInt32(LohncodePerson.AHV)));
                // No sorting is set, so if several rows match, which one comes first is not fixed
                // here; with none, null is passed to ToModel.
                var ahv = col1.FirstOrDefault();
                return ToModel(ahv);
            }
        }

        public static string Kuerzel(LohncodePerson typ)
        {
            // Reads the description of the enum value through Utils.GetDescription.
            return Utils.GetDescription(typ);
        }

        /// <summary>
        /// Holt alle nicht gelöschten Versicherungen der gesetzten VersTypen, sortiert nach sortkey
        /// </summary>
        /// <param name="lcpList"></param>
        /// <returns></returns>
        public List<VersicherungModel> GetModels(List<LohncodePerson> lcpList)
        {
            var versicherungen = GetVersicherungen(lcpList);
            // The collection is already loaded by Reload in GetVersicherungen, so Count() sizes
            // the list from the loaded rows.
            var models = new List<VersicherungModel>(versicherungen.Count());

            if (versicherungen.Any())
            {
                models.AddRange(versicherungen.Select(ToModel));
            }

            return models;
        }

        public XPCollection<sal_versicherungen> GetVersicherungen(LohncodePerson lcp, Session session = null)
        {
            return GetVersicherungen(new List<LohncodePerson>{lcp}, session);
        }

        public XPCollection<sal_versicherungen> GetVersicherungen(List<LohncodePerson> lcpList, Session session = null)
        {
            // A null session falls back to XpoDefault.Session, to which the returned objects then
            // stay bound.
            session = session ?? XpoDefault.Session;
            // The enum values become the integers compared against VersTyp in the IN operator,
            // e.g. a list holding only QST gives VersTyp IN (the int of QST).
            var versTypList = lcpList.ConvertAll(lcp => (int)lcp);

            var versicherungen = new XPCollection<sal_versicherungen>(session)
            {
                Criteria = CriteriaOperator.And(
                    CriteriaOperator.Parse("Deleted == 0"),
                    new InOperator(nameof(sal_versicherungen.VersTyp), versTypList)
                )
            };
            // Ascending sortkey order gives GetModels its order.
            versicherungen.Sorting.Add(new SortProperty(nameof(sal_versicherungen.sortkey), DevExpress.Xpo.DB.SortingDirection.Ascending));
            // Removing an item from the returned collection deletes that object, for example when
            // a bound grid row is removed.
            versicherungen.DeleteObjectOnRemove = true;
            // Reload loads the rows only after the criteria and sorting are set, so the collection
            // is populated when returned.
            versicherungen.Reload();

            return versicherungen;
        }

        public List<sal_versicherungen> GetFakVersicherungByKantons(List<string> ktKuerzel)
        {
            // When any FAKVerbandAnzahlung record is enabled, every requested canton is queried
            // with that type instead of FAK.
            var kuerzel = IsFakVerbandActive() ? LohncodePerson.FAKVerbandAnzahlung : LohncodePerson.FAK;
            return GetVersicherungenByKtKuerzel(kuerzel, ktKuerzel);
        }

        public List<sal_versicherungen> GetQstVersicherungByKantons(List<string> ktKuerzel)
        {
            return GetVersicherungenByKtKuerzel(LohncodePerson.QST, ktKuerzel);
        }

        public sal_versicherungen GetQstVersicherungByKanton(int ktPk)
        {
            return GetVersicherungByKtPk(LohncodePerson.QST, ktPk);
        }

        public sal_versicherungen GetFakVersicherungByKanton(int ktPk)
        {
            // This always queries FAK; unlike the list variant, IsFakVerbandActive is not
            // consulted.
            return GetVersicherungByKtPk(LohncodePerson.FAK, ktPk);
        }

        private sal_versicherungen GetVersicherung(LohncodePerson lcp, int ktPk)
        {
            return GetVersicherungByKtPk(lcp, ktPk);
        }

        public sal_versicherungen GetQstVersicherungByKanton(string ktKuerzel)
        {
            return GetVersicherungByKtKuerzel(LohncodePerson.QST, ktKuerzel);
        }

        public sal_versicherungen GetFakVersicherungByKanton(string ktKuerzel)
        {
            return GetVersicherungByKtKuerzel(LohncodePerson.FAK, ktKuerzel);
        }

        #region IVersicherungDao Members

        /// <summary>
        /// A soft delete: the row stays but gets Deleted set and is saved, so the Deleted == 0
        /// queries here no longer return it; an unknown key does nothing.
        /// </summary>
        public void Delete(Session session, int key)
        {
            sal_versicherungen a = session.GetObjectByKey<sal_versicherungen>(key);
            if (a == null)
                return;
            a.Deleted = true;
            a.Save();
        }

        /// <summary>
        /// The argument is used as a canton abbreviation; an unknown canton or no matching record
        /// passes null to ToModel.
        /// </summary>
        public VersicherungModel GetFakVerbandVersicherungByKanton(string ktPk)
        {
            return ToModel(GetVersicherungByKtKuerzel(LohncodePerson.FAKVerbandAnzahlung, ktPk));
        }

        /// <summary>
        /// Filters only by the given VersTyp and Deleted == 0, with no canton or parent condition,
        /// through the given or default session.
        /// </summary>
        public sal_versicherungen GetBvgVersicherungByLCP(LohncodePerson lcp, Session session = null)
        {
            session = session ?? XpoDefault.Session;
            var col1 = new XPCollection<sal_versicherungen>(session);
            col1.Criteria = CriteriaOperator.And(
                CriteriaOperator.Parse("Deleted == 0"), 
                CriteriaOperator.Parse($"VersTyp = {(int)lcp}")
            );
            // ToList loads every matching row before the first is taken.
            return col1.ToList().FirstOrDefault();
        }

        public bool IsFakVerbandActive()
        {
            // True when at least one FAKVerbandAnzahlung record has Enabled set; loads all such
            // records through GetModels.
            return GetModels(LohncodePerson.FAKVerbandAnzahlung).Any(x => Convert.ToBoolean(x.Enabled));
        }
        #endregion

        #region Private Methods

        private sal_versicherungen GetVersicherungByKtKuerzel(LohncodePerson lcp, string ktKuerzel)
        {
            // GetCanton yields null for an unknown abbreviation, which short-circuits to a null
            // result.
            var kt = _cantonService.GetCanton(ktKuerzel);
            // Otherwise the canton value cast to int serves as the fk_kanton key.
            return kt == null ? null : GetVersicherung(lcp, (int)kt);
        }

        private List<sal_versicherungen> GetVersicherungenByKtKuerzel(LohncodePerson lcp, List<string> ktKuerzel)
        {
            var kantons = _cantonService.GetCantons(ktKuerzel);
            // Returning early on a null or empty result also keeps an empty IN ( ) list out of the
            // criteria below.
            if (kantons.IsNullOrEmpty())
                return new List<sal_versicherungen>();
            var kantonPks = kantons.ConvertAll(kt => (int)kt).ToList();
            return GetVersicherungenByKtPks(lcp, kantonPks);
        }

        private List<sal_versicherungen> GetVersicherungenByKtPks(LohncodePerson lcp, List<int> ktPk)
        {
            var versicherungen = new XPCollection<sal_versicherungen>(XpoDefault.Session);
            // The keys are joined into the criteria text, e.g. keys 1 and 4 give fk_kanton IN (
            // 1,4). Only rows with a parent, the given type and not deleted qualify.
            versicherungen.Criteria = CriteriaOperator.Parse(
                $"fk_kanton IN ( {string.Join(",", ktPk)}) && " +
                $"fk_parent is not null && VersTyp = {(int)lcp} && Deleted == 0");
            return versicherungen.ToList();
        }

        private sal_versicherungen GetVersicherungByKtPk(LohncodePerson lcp, int ktPk)
        {
            // Same filter as the list variant but for one canton key; the first match or null is
            // returned, all through XpoDefault.Session.
            var versicherungen = new XPCollection<sal_versicherungen>(XpoDefault.Session);
            versicherungen.Criteria = CriteriaOperator.Parse(
                $"fk_kanton = {ktPk} && " + 
                $"fk_parent is not null && VersTyp = {(int)lcp} && Deleted == 0");
            return versicherungen.ToList().FirstOrDefault();
        }

        #endregion
    }
}
