/*
 * Reads and creates sal_fibuvorerfassung rows that belong to one Vorerfassung record.
 * VorerfassungData and DataVor filter on the same parent key. New builds a row with a key from
 * GetUniqueKey and copies the parent's verteiltyp, first defaulting the parent to Ansatzsatz if it
 * has none. For master rows, New also sets an amount and any passed account or cost-centre keys
 * before saving.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Commons;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using MIVORIO.BIZ.Model;
using DevExpress.Xpo.DB;
using MIVORIO.BIZ.Connection;

namespace MIVORIO.BIZ
{

    public class FibuVorerfassung : Basis
    {
        /// <summary>
        /// ToList loads the matching rows and copies them into a plain list. Removing an item from
        /// that list deletes nothing, unlike the collection DataVor returns.
        /// </summary>
        public List<sal_fibuvorerfassung> VorerfassungData(Session session, int vorerfassung)
        {
            var col = new XPCollection<sal_fibuvorerfassung>(session)
            {
                Criteria = CriteriaOperator.Parse($"fk_vorerfassung.key_vorerfassung == {vorerfassung}")
            };
            return col.ToList();
        }

        public XPCollection DataVor(int Vorerf, Session session = null)
        {
            // Without a session, the shared default XPO session is used.
            if (session == null)
            {
                session = DevExpress.Xpo.XpoDefault.Session;
            }
            // Uses an untyped collection built from the class info. DeleteObjectOnRemove makes
            // Remove delete the object, and Reload fetches the current rows.
            var col = new XPCollection(session, session.GetClassInfo(typeof(sal_fibuvorerfassung)))
            {
                Criteria = CriteriaOperator.Parse($"fk_vorerfassung.key_vorerfassung == {Vorerf}"),
                DeleteObjectOnRemove = true,
            };
            col.Reload();
            return col;
        }

        /// <summary>
        /// stamm wenn das es eine Stammdaten ist
        /// neu heisst es kommt neue Vorlage von vorerfass mit parameter VorerfKey;
        /// Auf Default VerteilTyp 0 ist
        /// if 1 oder 0 is als parameter mitgeregelt;
        /// </summary>
        /// <param name="istStamm"> false</param>
        public void New(int VorerfKey, bool istStamm = false, int fibus = -1, int fibuh = -1, int kst = -1, int s3 = -1, int s4 = -1)
        {
            var sal_fibuvorerfassung = new sal_fibuvorerfassung()
            {
                key_fibuvorerfassung = GetUniqueKey(),
                fk_vorerfassung = Vorerfassung.DataClass(VorerfKey),
            };

            // If Vorerfassung.DataClass finds no parent for VorerfKey, the method returns without
            // saving a row.
            if (sal_fibuvorerfassung.fk_vorerfassung == null) return;

            sal_fibuvorerfassung.stamm = (istStamm) ? 1 : 0;

            // The default is written onto the parent object in memory, so the row and its parent
            // end up with the same verteiltyp.
            if (!sal_fibuvorerfassung.fk_vorerfassung.verteiltyp.HasValue)
                sal_fibuvorerfassung.fk_vorerfassung.verteiltyp = Convert.ToInt32(VorerfassVerteiltyp.Ansatzsatz);
            sal_fibuvorerfassung.verteiltyp = sal_fibuvorerfassung.fk_vorerfassung.verteiltyp.Value;
            if (istStamm)
            {
                if (sal_fibuvorerfassung.fk_vorerfassung.verteiltyp.HasValue)
                {

                    // With Anteilmonatssatz the amount is the parent's ansatz; with any other type
                    // it is the parent's einheit, and a null value gives 0. For example,
                    // Anteilmonatssatz with ansatz 12.5 gives betrag 12.5.
                    sal_fibuvorerfassung.betrag =
                        ((VorerfassVerteiltyp)sal_fibuvorerfassung.fk_vorerfassung.verteiltyp == VorerfassVerteiltyp.Anteilmonatssatz)
                            ? sal_fibuvorerfassung.fk_vorerfassung.ansatz.GetValueOrDefault()
                            : sal_fibuvorerfassung.fk_vorerfassung.einheit.GetValueOrDefault();
                    // A value of -1 means "not given", so these keys are set only when the caller
                    // passes one; a real key of -1 cannot be assigned.
                    if (fibus != -1)
                    {
                        sal_fibuvorerfassung.fk_fibusoll = fibus;
                    }
                    if (fibuh != -1)
                    {
                        sal_fibuvorerfassung.fk_fibuhaben = fibuh;
                    }
                    if (kst != -1)
                    {
                        sal_fibuvorerfassung.fk_kst = kst;
                    }
                    if (s3 != -1)
                    {
                        sal_fibuvorerfassung.fk_sicht3 = s3;
                    }
                    if (s4 != -1)
                    {
                        sal_fibuvorerfassung.fk_sicht4 = s4;
                    }
                }
            }

            sal_fibuvorerfassung.Save();

        }
        /// <summary>
        /// DBHelper is asked first. Only when it returns -1 is the highest existing
        /// key_fibuvorerfassung plus one used, so a maximum of 41 gives 42. The session matters
        /// only for that fallback query.
        /// </summary>
        public override int GetUniqueKey(Session session = null)
        {
            if (session == null)
            {
                session = XpoDefault.Session;
            }

            int ReturnU = -1;

            ReturnU = DBHelper.GetUNIQUEKey("sal_fibuvorerfassung");
            if (ReturnU == -1)
                ReturnU = new XPQuery<sal_fibuvorerfassung>(session).Max(t => t.key_fibuvorerfassung) + 1;
            return ReturnU;
        }
    }

}
