/*
 * Manages sal_nationalitaeten records: duplicate checks for kuerzel and isocode, soft deletion,
 * lookups, and creation of a new record with a generated key. Lookups use short-lived sessions,
 * the caller's session or XpoDefault.Session, depending on the method. Insert obtains its key from
 * GetUniqueKey, which asks DBHelper first and falls back to the current maximum key plus one.
 */
using DevExpress.Xpo;
using System;
using System.Collections.Generic;
using System.Linq;
using Commons;
using Commons.Exceptions;
using DevExpress.Data.Filtering;
using Commons.API.i18n;
using MIVORIO.BIZ.Connection;
using MIVORIO.BIZ.Model;
using System.Linq.Expressions;

namespace MIVORIO.BIZ
{
    public class Nationalitaet : Basis
    {
        public bool KürzelAlreadyExists(int id, string kürzel)
        {
            // The input is trimmed and upper-cased before comparison, so only stored values that
            // are exactly upper case match.
            string kürzelToCheck = kürzel.SecureTrim().ToUpperInvariant();
            using (var session = new Session())
            {
                var col = new XPCollection<sal_nationalitaeten>
                    (session)
                {
                    Criteria = CriteriaOperator.FromLambda<sal_nationalitaeten>(x => x.kuerzel == kürzelToCheck)
                };
                var obj = col.FirstOrDefault();

                if (obj == null)
                    return false;

                // A match belonging to the record being edited does not count. With id 5, a match
                // with key 5 gives false and a match with key 7 gives true. Deleted rows are not
                // excluded, and only the first match is checked.
                return id != obj.key_nationalitaet;
            }
        }

        public bool ISOCodeAlreadyExists(int id, string isocode)
        {
            string isoToCheck = isocode.SecureTrim().ToUpperInvariant();
            using (var session = new Session())
            {
                var col = new XPCollection<sal_nationalitaeten>
                    (session)
                {
                    Criteria = CriteriaOperator.FromLambda<sal_nationalitaeten>(x => x.isocode == isoToCheck)
                };
                var obj = col.FirstOrDefault();

                if (obj == null)
                    return false;

                // Same rule as KürzelAlreadyExists, applied to the normalised ISO code.
                return id != obj.key_nationalitaet;
            }
        }

        public List<sal_nationalitaeten> GetList(Session session)
        {
            var col = new XPCollection<sal_nationalitaeten>(session);
            return col.ToList();
        }

        public sal_nationalitaeten ByPK(Session session, int? pk)
        {
            if (pk != null)
            {
                // A null key returns null without touching the session.
                return session.GetObjectByKey<sal_nationalitaeten>(pk.Value);
            }
            return null;
        }

        public void Delete(int pk)
        {
            using (var session = new Session())
            {
                sal_nationalitaeten o = ByPK(session, pk);

                if (o == null)
                {
                    return;
                }

                // Soft delete: only the deleted flag is set and saved, in a fresh session.
                o.deleted = true;

                o.Save();
            }
        }

        /// <summary>
        /// returns 3 digit isocode as string of given sal_ortschaft
        /// </summary>
        /// <param name="ortschaft"></param>
        /// <returns>3 char string</returns>
        public virtual string GetLandIsoCode(sal_ortschaften ortschaft)
        {
            if (ortschaft == null)
            {
                return null;
            }
            using (var sess = new Session())
            {
                // Finds the first nationality whose kuerzel equals the place's land value. If none
                // matches, the null-conditional returns null instead of an ISO code.
                var nat = new XPQuery<sal_nationalitaeten>(sess).FirstOrDefault(n =>
                    n.kuerzel.Equals(ortschaft.land));
                return nat?.isocode;
            }
        }

        /// <summary>
        /// returns a result with all nationalities
        /// </summary>
        /// <param name="session"></param>
        /// <returns>XPCollection with all nationalities</returns>
        public XPCollection<sal_nationalitaeten> Data(Session session)
        {
            var col = new XPCollection<sal_nationalitaeten>(session);
            col.Criteria = CriteriaOperator.Parse("deleted = 0");
            col.DeleteObjectOnRemove = true;
            return col;
        }

        public static string LandBezeichnung(string land, int sprache = 1)
        {
            using (var sess = new Session())
            {
                var col = new XPCollection<sal_nationalitaeten>(sess);
                // Only non-deleted rows are considered. More than one match for the same kuerzel
                // is treated as an error and throws ManagedException.
                col.Criteria = CriteriaOperator.Parse("[kuerzel] == ? && deleted == 0", land);
                if (col.Count > 1)
                {
                    throw new ManagedException(string.Format(Properties.Resources.Nationalitaet_LandBezeichnung_Es_sind_mehrere_Nationalitäten__mit_Kürzel__0__vorhanden, land));
                }
                var cap = I18nUtils.GetBezeichnung(col.FirstOrDefault(), (Language)sprache);
                // An empty or missing caption becomes "???". Any other caption is trimmed and
                // upper-cased.
                return (cap.IsNotNullOrEmpty()) ? cap.SecureTrim().ToUpperInvariant() : "???";
            }
        }

        public void Insert(string bez)
        {
            // Starts with "XX" for both codes. Only kuerzel is later derived from the name, so
            // isocode stays "XX".
            var n = new sal_nationalitaeten
            {
                key_nationalitaet = this.GetUniqueKey(),
                kuerzel = "XX",
                isocode = "XX"
            };
            n.SetBezeichnung(bez);

            // Only names longer than two characters set the short code. "Schweiz" gives "SC",
            // while a two-character name keeps "XX".
            if (bez.Length > 2)
            {
                var kurz = bez.Substring(0, 2).ToUpperInvariant();
                n.kuerzel = kurz;
            }

            n.insertdate = System.DateTime.Now;
            n.insertmachine = Environment.MachineName;
            n.insertuser = SessionManager.Current.LoggedInUser.Loginname;
            // The validity end is 31 December of the year 100 years from now. The validity start
            // is the current time.
            n.todate = new DateTime(DateTime.Now.AddYears(100).Year, 12, 31);
            n.fromdate = DateTime.Now;
            n.Save();
        }


        /// <summary>
        /// returns one entity
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static sal_nationalitaeten Data(int? key, Session session = null)
        {
            if (session == null)
            {
                session = XpoDefault.Session;
            }
            return session.GetObjectByKey<sal_nationalitaeten>(key);
        }

        public override int GetUniqueKey(Session session = null)
        {
            if (session == null)
            {
                session = XpoDefault.Session;
            }
            int key = -1;
            // DBHelper returning -1 means no key was obtained. In that case the code uses the
            // highest existing key plus one, so a maximum of 41 gives 42.
            key = DBHelper.GetUNIQUEKey("sal_nationalitaeten");

            if (key == -1)
            {
                var query = new XPQuery<sal_nationalitaeten>(session);
                object dr = query.Max(t => t.key_nationalitaet);
                // A null maximum ends key generation with an exception instead of producing a key.
                if (dr == null)
                    throw new Exception("ERROR by GetUniqueKey() Nationalitaet");
                else
                    key = (int)dr + 1;
            }
            return key;
        }
    }


}
