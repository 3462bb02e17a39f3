/*
 * Reads and maintains organisation codes, each scoped to one payroll run (lohnlauf) and to the
 * firm in SessionManager.Current.Firma. Most lookups build XPO criteria strings that filter on
 * key.fk_lohnlauf and fk_firma, and the list queries also exclude rows flagged as deleted. Delete
 * uses ByPK to find the row and then only sets its deleted flag. GetUniqueKey yields the next free
 * org key, and CopyFrom clones the active codes of one run into another run while keeping their
 * org keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Commons;
using MIVORIO.BIZ.Connection;
using MIVORIO.BIZ.Model;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;

namespace MIVORIO.BIZ
{
    public class Organisationscode : Model.Basis
    {
        /// <summary>
        /// Returns the non-deleted codes of one run for the current firm. The query runs on
        /// XpoDefault.Session, and Reload forces the rows to be fetched again.
        /// </summary>
        public List<sal_organisationscodes> GetList(Session session, int lohnlauf)
        {
            XPCollection<sal_organisationscodes> result = new XPCollection<sal_organisationscodes>(XpoDefault.Session);
            result.Criteria = CriteriaOperator.Parse($"key.fk_lohnlauf == {lohnlauf} " +
                                                     $"&& fk_firma == {SessionManager.Current.Firma} " +
                                                     $"&& deleted = 0");
            result.Reload();
            return result.ToList();
        }

        /// <summary>
        /// Looks up one code by org key and run within the current firm on the given session.
        /// Deleted rows are not filtered out, so a soft-deleted code can still be returned; the
        /// result is null when nothing matches.
        /// </summary>
        public sal_organisationscodes ByPK(Session session, int key, int lohnlauf)
        {
            XPCollection<sal_organisationscodes> result = new XPCollection<sal_organisationscodes>(session);
            result.Criteria = CriteriaOperator.Parse($"key.fk_lohnlauf == {lohnlauf} && fk_firma == {SessionManager.Current.Firma} && key.key_orgcode == {key}");
            return result.FirstOrDefault();
        }

        /// <summary>
        /// Soft delete: the row stays in the table with deleted set to true and is saved. An
        /// unknown key returns without doing anything.
        /// </summary>
        public void Delete(int key, int lohnlauf)
        {
            using (Session session = new Session())
            {
                sal_organisationscodes result = this.ByPK(session, key, lohnlauf);
                if (result == null)
                    return;
                result.deleted = true;
                result.Save();
            }
        }

        /// <summary>
        /// Uses the same filter as GetList but returns the live collection. Because
        /// DeleteObjectOnRemove is set, removing an item from the collection deletes the object
        /// instead of only detaching it.
        /// </summary>
        public XPCollection<sal_organisationscodes> Data(int lohnlauf)
        {
            XPCollection<sal_organisationscodes> result = new XPCollection<sal_organisationscodes>(XpoDefault.Session);
            result.Criteria = CriteriaOperator.Parse($"key.fk_lohnlauf == {lohnlauf} && fk_firma == {SessionManager.Current.Firma} && deleted = 0");
            result.DeleteObjectOnRemove = true;
            result.Reload();
            return result;
        }

        /// <summary>
        /// Builds "kuerzel, bezeichnung0" from the first matching code, both trimmed; for example,
        /// " A1 " and "Lohn " give "A1, Lohn". Deleted codes are not excluded, and an empty string
        /// means no match.
        /// </summary>
        public static string Kuerzel(int lohnlauf, int keyOrgcode)
        {
            XPCollection xpCollection = new XPCollection(XpoDefault.Session, XpoDefault.Session.GetClassInfo(typeof(sal_organisationscodes)));
            xpCollection.Criteria = CriteriaOperator.Parse($"key.fk_lohnlauf == {lohnlauf} && fk_firma == {SessionManager.Current.Firma} AND key.key_orgcode == {keyOrgcode}  ");
            xpCollection.Reload();
            foreach (sal_organisationscodes code in xpCollection)
            {
                return code.kuerzel.SecureTrim() + ", " + code.bezeichnung0.SecureTrim();
            }

            return string.Empty;
        }

        /// <summary>
        /// Fetches the code directly by its composite key, without a firm or deleted filter. Each
        /// null or empty text becomes string.Empty and any other text is trimmed; the method
        /// returns null if the key does not exist.
        /// </summary>
        public Model.OrganisationscodesStruct Data(int fk_lohnlauf, int key_orgcode)
        {
            OrganisationscodesKey orgKey = new OrganisationscodesKey(key_orgcode, fk_lohnlauf);
            sal_organisationscodes orgCode = XpoDefault.Session.GetObjectByKey<sal_organisationscodes>(orgKey);
            if (orgCode != null)
            {
                return new Model.OrganisationscodesStruct()
                {
                    Bezeichnung0 = !string.IsNullOrEmpty(orgCode.bezeichnung0) ? orgCode.bezeichnung0.SecureTrim() : string.Empty,
                    Bezeichnung1 = !string.IsNullOrEmpty(orgCode.bezeichnung1) ? orgCode.bezeichnung1.SecureTrim() : string.Empty,
                    Bezeichnung2 = !string.IsNullOrEmpty(orgCode.bezeichnung2) ? orgCode.bezeichnung2.SecureTrim() : string.Empty,
                    Bezeichnung3 = !string.IsNullOrEmpty(orgCode.bezeichnung3) ? orgCode.bezeichnung3.SecureTrim() : string.Empty,
                    fk_firma = orgCode.fk_firma,
                    fk_lohnlauf = orgCode.key.fk_lohnlauf,
                    key_orgcode = orgCode.key.key_orgcode,
                    kuerzel = !string.IsNullOrEmpty(orgCode.kuerzel) ? orgCode.kuerzel.SecureTrim() : string.Empty
                };
            }
            return null;
        }

        /// <summary>
        /// Takes the key from DBHelper first. If DBHelper returns -1, it falls back to the highest
        /// key_orgcode in the current run (Lohnlauf.AktuellerKey) plus one, so a maximum of 41
        /// gives 42.
        /// </summary>
        public override int GetUniqueKey(Session session = null)
        {
            if (session == null)
                session = XpoDefault.Session;
            int key = -1;
            key = DBHelper.GetUNIQUEKey(nameof(sal_organisationscodes));
            if (key == -1)
            {
                XPQuery<sal_organisationscodes> query = new XPQuery<sal_organisationscodes>(session);
                object obj = query.Where(l => l.key.fk_lohnlauf == Lohnlauf.AktuellerKey).Max(t => t.key.key_orgcode);
                // A null maximum cannot be turned into a key, so it ends in an exception.
                if (obj == null)
                    throw new Exception("ERROR by GetUniqueKey() sal_organisationscodes");
                else key = (int)obj + 1;
            }
            return key;
        }

        /// <summary>
        /// Creates one copy of each active code of the source run, keyed to the new run under the
        /// same key_orgcode, with its texts and firm. deleted keeps its default value, and the
        /// copies are only returned, so the caller must persist them.
        /// </summary>
        public List<sal_organisationscodes> CopyFrom(sal_firmaLohnlaeufe sourceFkLohnlauf, sal_firmaLohnlaeufe newLL)
        {
            var data = Data(sourceFkLohnlauf.key_Lohnlauf).ToList();

            List<sal_organisationscodes> newObj = new List<sal_organisationscodes>(data.Count);
            foreach (sal_organisationscodes item in data)
            {
                newObj.Add(new sal_organisationscodes
                {
                    key = new OrganisationscodesKey()
                    {
                        fk_lohnlauf = newLL.key_Lohnlauf,
                        key_orgcode = item.key.key_orgcode
                    },
                    bezeichnung0 = item.bezeichnung0,
                    bezeichnung1 = item.bezeichnung1,
                    bezeichnung2 = item.bezeichnung2,
                    bezeichnung3 = item.bezeichnung3,
                    kuerzel = item.kuerzel,
                    fk_firma = item.fk_firma
                });
            }

            return newObj;
        }
    }
}
