/*
 * Maps Lohnlauf templates between Mdo.sal_lohnlauf_template rows and SpezLohnlaufTemplate models,
 * and creates copies of them. CopyFrom builds a new template from a source, adds a copy suffix to
 * its four names, saves it, and then has SpezLohnlaufLohnartMappingDao copy the source's Lohnart
 * mappings to it, all in one Session. MdoToModel and ModelToMdo transfer the same set of fields in
 * opposite directions, including the Deleted flag.
 */
using System.Linq;
using DevExpress.Utils;
using DevExpress.Xpo;
using MIVORIO.BIZ;
using MIVORIO.BIZ.Model;
using StructureMap;
using Commons;
using MIVORIO.BIZ.Properties;

namespace MIVORIO.BIZ.Dao
{
    [Singleton]
    public class SpezLohnlaufTemplateDao : BaseModelDao<Mdo.sal_lohnlauf_template, SpezLohnlaufTemplate, int>
    {
        /// <summary>
        /// Injected so that copying a template also copies its Lohnart mappings.
        /// </summary>
        private readonly SpezLohnlaufLohnartMappingDao _lohnlaufLohnartMappingDao;
        
        public SpezLohnlaufTemplateDao(SpezLohnlaufLohnartMappingDao lohnlaufLohnartMappingDao)
        {
            _lohnlaufLohnartMappingDao = lohnlaufLohnartMappingDao;
        }

        public SpezLohnlaufTemplate CopyFrom(SpezLohnlaufTemplate source)
        {
            using (var session = new Session())
            {
                // Name0 to Name3 are handled the same way below: a null or empty name stays null,
                // and any other name gets the resource suffix appended within 30 characters.
                var newEntry = new SpezLohnlaufTemplate(source);
                // Limitierung auf 30 Zeichen
                newEntry.Name0 = !string.IsNullOrEmpty(newEntry.Name0) ? newEntry.Name0.ConcatSuffixWithMaxLength(Resources.SpezLohnlaufTemplateDao_CopyFrom__Kopie, 30) : null;
                newEntry.Name1 = !string.IsNullOrEmpty(newEntry.Name1) ? newEntry.Name1.ConcatSuffixWithMaxLength(Resources.SpezLohnlaufTemplateDao_CopyFrom__Kopie, 30) : null;
                newEntry.Name2 = !string.IsNullOrEmpty(newEntry.Name2) ? newEntry.Name2.ConcatSuffixWithMaxLength(Resources.SpezLohnlaufTemplateDao_CopyFrom__Kopie, 30) : null;
                newEntry.Name3 = !string.IsNullOrEmpty(newEntry.Name3) ? newEntry.Name3.ConcatSuffixWithMaxLength(Resources.SpezLohnlaufTemplateDao_CopyFrom__Kopie, 30) : null;

                // The mapping copy reads newEntry.Id after Save and points the copied mappings
                // from source.Id to that value; both steps share this session, which is disposed
                // when the method returns.
                Save(session, newEntry);
                _lohnlaufLohnartMappingDao.Copy(session, source.Id, newEntry.Id);

                return newEntry;
            }
        }

        public override int GetNextKey(object arg = null)
        {
            // The next key is the highest KeyLohnlaufTemplate in XpoDefault.Session plus one, so a
            // highest key of 12 gives 13.
            return new XPQuery<Mdo.sal_lohnlauf_template>(DevExpress.Xpo.XpoDefault.Session).Max(kt => kt.KeyLohnlaufTemplate) + 1;
        }

        public override void MdoToModel(Mdo.sal_lohnlauf_template mdo, SpezLohnlaufTemplate model)
        {
            Guard.ArgumentNotNull(model, "model");
            Guard.ArgumentNotNull(mdo, "mdo");

            // Text fields pass through SecureTrim on the way in, while ModelToMdo writes them back
            // unchanged.
            model.Id = mdo.Id;
            model.Bezeichnung0 = mdo.Bezeichnung0.SecureTrim();
            model.Bezeichnung1 = mdo.Bezeichnung1.SecureTrim();
            model.Bezeichnung2 = mdo.Bezeichnung2.SecureTrim();
            model.Bezeichnung3 = mdo.Bezeichnung3.SecureTrim();
            model.Insertdate = mdo.Insertdate;
            model.Insertuser = mdo.Insertuser.SecureTrim();
            model.Modifiziertam = mdo.Modifiziertam;
            model.Modifiziertvon = mdo.Modifiziertvon.SecureTrim();
            model.Name0 = mdo.Name0.SecureTrim();
            model.Name1 = mdo.Name1.SecureTrim();
            model.Name2 = mdo.Name2.SecureTrim();
            model.Name3 = mdo.Name3.SecureTrim();
            model.Deleted = mdo.Deleted;
        }

        public override void ModelToMdo(Session session, SpezLohnlaufTemplate model, Mdo.sal_lohnlauf_template mdo)
        {
            Guard.ArgumentNotNull(model, "model");
            Guard.ArgumentNotNull(mdo, "mdo");

            // model.Id becomes KeyLohnlaufTemplate, the same column that GetNextKey counts up
            // from.
            mdo.KeyLohnlaufTemplate = model.Id;
            mdo.Bezeichnung0 = model.Bezeichnung0;
            mdo.Bezeichnung1 = model.Bezeichnung1;
            mdo.Bezeichnung2 = model.Bezeichnung2;
            mdo.Bezeichnung3 = model.Bezeichnung3;
            mdo.Insertdate = model.Insertdate;
            mdo.Insertuser = model.Insertuser;
            mdo.Modifiziertam = model.Modifiziertam;
            mdo.Modifiziertvon = model.Modifiziertvon;
            mdo.Name0 = model.Name0;
            mdo.Name1 = model.Name1;
            mdo.Name2 = model.Name2;
            mdo.Name3 = model.Name3;
            mdo.Deleted = model.Deleted;
        }
    }
}
