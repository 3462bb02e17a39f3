/*
 * Keeps the org code assigned to a position for a payroll run, stored in sal_mitarbeiterorgcodes
 * under a key made of position and payroll run. Data resolves the assigned code through
 * Organisationscode, Save creates or updates an assignment, and Delete removes one. Copy
 * duplicates the current run's assignments of one position onto another and saves them. CopyFrom
 * only builds copies for a new run and leaves saving to the caller. All lookups go through
 * XpoDefault.Session.
 */
namespace MIVORIO.BIZ
{
    using System.Collections.Generic;

    using DevExpress.Data.Filtering;
    using DevExpress.Xpo;

    using Commons;
    
    using MIVORIO.BIZ.Model;

    public class MitarbeiterOrgCode
    {
        public OrganisationscodesStruct Data(int fk_mastelle, int fk_lohnlauf)
        {
            // Returned empty when there is no assignment or it has no org code.
            var result = new OrganisationscodesStruct();
            MitarbeiterorgcodesKey key = new MitarbeiterorgcodesKey(fk_mastelle, fk_lohnlauf);
            var moc = XpoDefault.Session.GetObjectByKey<sal_mitarbeiterorgcodes>(key);
            if (moc != null)
            {
                if (moc.fk_orgcode != null)
                {
                    var org = new Organisationscode();
                    // The code is resolved within the payroll run stored in the record's key.
                    result = org.Data(moc.key.fk_lohnlauf, moc.fk_orgcode.Value);
                }
            }

            return result;
        }

        public void Copy(int oldstelle, int newStelle)
        {
            XPCollection<sal_mitarbeiterorgcodes> orgcodes = new XPCollection<sal_mitarbeiterorgcodes>(XpoDefault.Session);
            // Only assignments of the current payroll run (Lohnlauf.AktuellerLL) are copied.
            orgcodes.Criteria = CriteriaOperator.Parse(string.Format("key.fk_lohnlauf == {0} && key.fk_mastelle =={1}", Lohnlauf.AktuellerLL.Id, oldstelle));
            orgcodes.Reload();
            if (orgcodes.IsNullOrEmpty())
            {
                return;
            }

            var c = new List<sal_mitarbeiterorgcodes>(orgcodes.Count);
            foreach (sal_mitarbeiterorgcodes org in orgcodes)
            {
                // Each copy keeps the org code and gets a key for the new position in the current
                // run.
                c.Add(new sal_mitarbeiterorgcodes()
                {
                    fk_orgcode = org.fk_orgcode,
                    key = new MitarbeiterorgcodesKey()
                    {
                        fk_lohnlauf = Lohnlauf.AktuellerLL.Id,
                        fk_mastelle = newStelle
                    }
                });
            }

            XpoDefault.Session.Save(c);
        }

        public void Delete(int fk_mastelle, int fk_lohnlauf)
        {
            MitarbeiterorgcodesKey key = new MitarbeiterorgcodesKey(fk_mastelle, fk_lohnlauf);
            var org = XpoDefault.Session.GetObjectByKey<sal_mitarbeiterorgcodes>(key);
            // Does nothing when no assignment exists for the key.
            org?.Delete();
        }

        public void Save(int fk_mastelle, int fk_lohnlauf, int fk_orgcode)
        {
            MitarbeiterorgcodesKey key = new MitarbeiterorgcodesKey(fk_mastelle, fk_lohnlauf);
            var moc = XpoDefault.Session.GetObjectByKey<sal_mitarbeiterorgcodes>(key);
            if (moc == null)
            {
                // No existing record for this position and run, so a new one is created with the
                // key; otherwise the existing record is updated.
                moc = new sal_mitarbeiterorgcodes
                {
                    key = key
                };
            }

            moc.fk_orgcode = fk_orgcode;
            moc.Save();
        }
        
        /// <summary>
        /// Copies every position's assignment from the source run, swapping only the run in the
        /// key. The objects are returned unsaved.
        /// </summary>
        public List<sal_mitarbeiterorgcodes> CopyFrom(sal_firmaLohnlaeufe sourceFkLohnlauf, sal_firmaLohnlaeufe newLL)
        {
            XPCollection<sal_mitarbeiterorgcodes> orgcodes = new XPCollection<sal_mitarbeiterorgcodes>(XpoDefault.Session);
            orgcodes.Criteria = CriteriaOperator.Parse($"key.fk_lohnlauf == {sourceFkLohnlauf.key_Lohnlauf}");
            orgcodes.Reload();
            var result = new List<sal_mitarbeiterorgcodes>(orgcodes.Count);
            foreach (sal_mitarbeiterorgcodes org in orgcodes)
            {
                result.Add(new sal_mitarbeiterorgcodes
                {
                    key = new MitarbeiterorgcodesKey
                    {
                        fk_lohnlauf = newLL.key_Lohnlauf,
                        fk_mastelle = org.key.fk_mastelle,
                    },
                    fk_orgcode = org.fk_orgcode
                });
            }

            return result;
        }
    }
}
