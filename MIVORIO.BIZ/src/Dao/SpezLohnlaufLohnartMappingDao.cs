/*
 * Reads, copies and deletes the Lohnart mappings that belong to one Lohnlauf template, converting
 * between Mdo.sal_template_lohnart_mappings rows and SpezLohnlaufLohnartMapping models. Every
 * query filters on FKLohnlaufTemplate, so a template id selects all of its mappings at once. Copy
 * feeds GetMappings into the inherited Save, and GetLohnartenMappings resolves each mapping's
 * Lohnart through the injected Lohnart object. Methods that take a Session work inside the
 * caller's session, while GetNextKey reads from XpoDefault.Session.
 */
using System.Collections.Generic;
using System.Linq;
using Commons;
using DevExpress.Data.Filtering;
using DevExpress.Utils;
using DevExpress.Xpo;
using MIVORIO.BIZ;
using MIVORIO.BIZ.Model;
using StructureMap;

namespace MIVORIO.BIZ.Dao
{
    [Singleton]
    public class SpezLohnlaufLohnartMappingDao : BaseModelDao<Mdo.sal_template_lohnart_mappings, SpezLohnlaufLohnartMapping, int>
    {
        /// <summary>
        /// Used in this class only by GetLohnartenMappings, to turn a Lohnart key into a LoaStruct.
        /// </summary>
        private readonly Lohnart _lohnartDao;

        public SpezLohnlaufLohnartMappingDao(Lohnart lohnartDao)
        {
            _lohnartDao = lohnartDao;
        }

        public void Copy(Session session, int sourceTemplate, int destTemplate)
        {
            // Each source mapping is rebuilt with destTemplate as its template, and the new rows
            // are saved in the caller's session; a source with no mappings saves an empty list.
            var mappings = GetMappings(session, sourceTemplate);
            var copy = new List<SpezLohnlaufLohnartMapping>(mappings.Count);
            copy.AddRange(mappings.Select(item => new SpezLohnlaufLohnartMapping(item, destTemplate)));
            Save(session, copy);
        }

        public List<LoaStruct> GetLohnartenMappings(Session session, int templateId)
        {
            var mappings = new XPCollection<Mdo.sal_template_lohnart_mappings>(session)
                {Criteria = CriteriaOperator.Parse(string.Format("FKLohnlaufTemplate = {0}", templateId))};

            if (mappings.IsNullOrEmpty()) return new List<LoaStruct>();

            // Yields one LoaStruct per mapping row, in collection order, so a Lohnart mapped twice
            // appears twice.
            return mappings.Select(item => _lohnartDao.DataStru(item.FKLohnart)).ToList();
        }

        public List<SpezLohnlaufLohnartMapping> GetMappings(Session session, int templateId)
        {
            var mappings = new XPCollection<Mdo.sal_template_lohnart_mappings>(session)
                {Criteria = CriteriaOperator.Parse(string.Format("FKLohnlaufTemplate = {0}", templateId))};

            if (mappings.IsNullOrEmpty()) return new List<SpezLohnlaufLohnartMapping>();

            return mappings.Select(ToModel).ToList();
        }

        public void DeleteMappings(Session session, int templateId)
        {
            var mappings = new XPCollection<Mdo.sal_template_lohnart_mappings>(session)
            {
                Criteria = CriteriaOperator.Parse(string.Format("FKLohnlaufTemplate = {0}", templateId))
            };

            // Removes every mapping of the template in one call, within the caller's session.
            session.Delete(mappings);
        }

        public override int GetNextKey(object arg = null)
        {
            // The int? cast makes Max yield null on an empty table, so the first key is 1; with a
            // highest key of 41 the next key is 42.
            return
                (new XPQuery<Mdo.sal_template_lohnart_mappings>(DevExpress.Xpo.XpoDefault.Session).Max(
                    kt => (int?)kt.KeySalTemplateLohnartMappings) ?? 0) + 1;
        }

        public override void MdoToModel(Mdo.sal_template_lohnart_mappings mdo, SpezLohnlaufLohnartMapping model)
        {
            Guard.ArgumentNotNull(model, "model");
            Guard.ArgumentNotNull(mdo, "mdo");

            model.Id = mdo.Id;
            model.Insertdate = mdo.Insertdate;
            model.Insertuser = mdo.Insertuser.SecureTrim();
            model.Modifiziertam = mdo.Modifiziertam;
            model.Modifiziertvon = mdo.Modifiziertvon.SecureTrim();
            model.FKLohnart = mdo.FKLohnart;
            model.FKLohnlaufTemplate = mdo.FKLohnlaufTemplate;
        }

        public override void ModelToMdo(Session session, SpezLohnlaufLohnartMapping model, Mdo.sal_template_lohnart_mappings mdo)
        {
            Guard.ArgumentNotNull(model, "model");
            Guard.ArgumentNotNull(mdo, "mdo");

            // model.Id is written to the key column, so the model's Id decides which row is
            // addressed.
            mdo.KeySalTemplateLohnartMappings = model.Id;
            mdo.Insertdate = model.Insertdate;
            mdo.Insertuser = model.Insertuser;
            mdo.Modifiziertam = model.Modifiziertam;
            mdo.Modifiziertvon = model.Modifiziertvon;
            mdo.FKLohnart = model.FKLohnart;
            mdo.FKLohnlaufTemplate = model.FKLohnlaufTemplate;
        }
    }
}
