/*
 * Reads, writes, deletes and copies wage-type mapping rows (sal_lauweis_loa), keyed by the wage
 * type number fk_loa, and turns them into Model.LohnausweisStruct values. Most single-row methods
 * use the shared XpoDefault.Session, so their lookups and saves share one session's object cache.
 * GetLohnausweisMappings and SetzeStandard instead open short-lived sessions of their own. Copy
 * can run inside a caller's session, so the copy can be saved alongside the caller's other
 * changes.
 */
using System.Collections.Generic;
using DevExpress.Xpo;
using Payroll.DataAccess.Dao;
using System;
using System.Linq;
using Payroll.DataAccess;

namespace MIVORIO.BIZ
{
    public partial class LA_Loa :
        LauweisLoaDaoBase
    {
        public Dictionary<Int32, Model.LohnausweisStruct> GetLohnausweisMappings()
        {
            // Loads every row. ToDictionary throws if two rows carry the same fk_loa, so the table
            // must hold at most one row per wage type.
            using (var session = new Session())
            {
                // Keyed by the wage type (fk_loa). A fresh session is opened and disposed here, so
                // the result holds no persistent objects.
                return new XPCollection<sal_lauweis_loa>(session).ToDictionary(l => l.fk_loa, l => new Model.LohnausweisStruct
                {
                    fk_loa = l.fk_loa,
                    LA_1 = l.LA_1,
                    LA_101 = l.LA_101,
                    LA_102 = l.LA_102,
                    LA_11 = l.LA_11,
                    LA_12 = l.LA_12,
                    LA_15 = l.LA_15,
                    LA_1311 = l.LA_1311,
                    LA_1312 = l.LA_1312,
                    LA_1321 = l.LA_1321,
                    LA_1322 = l.LA_1322,
                    LA_1323 = l.LA_1323,
                    LA_133 = l.LA_133,
                    LA_21 = l.LA_21,
                    LA_22 = l.LA_22,
                    LA_23 = l.LA_23,
                    LA_3 = l.LA_3,
                    LA_4 = l.LA_4,
                    LA_5 = l.LA_5,
                    LA_6 = l.LA_6,
                    LA_7 = l.LA_7,
                    LA_8 = l.LA_8,
                    LA_9 = l.LA_9,
                    LA_14 = l.LA_14,
                    LA_F = l.LA_F,
                    LA_G = l.LA_G,
                    LA_14_Bezeichnung0 = l.LA_14_Bezeichnung0,
                    LA_14_Bezeichnung1 = l.LA_14_Bezeichnung1,
                    LA_14_Bezeichnung2 = l.LA_14_Bezeichnung2,
                    LA_14_Bezeichnung3 = l.LA_14_Bezeichnung3,
                    LA_15_Bezeichnung0 = l.LA_15_Bezeichnung0,
                    LA_15_Bezeichnung1 = l.LA_15_Bezeichnung1,
                    LA_15_Bezeichnung2 = l.LA_15_Bezeichnung2,
                    LA_15_Bezeichnung3 = l.LA_15_Bezeichnung3,
                    bemerkung = l.bemerkung,
                });
            }
        }


        /// <summary>
        /// Returns null when no row exists for the key. Otherwise it returns the filled struct, so
        /// callers must check for null before use.
        /// </summary>
        public Model.LohnausweisStruct Data(int key)
        {
            // A new empty struct is the target that the converter fills from the persistent row.
            var res = new Model.LohnausweisStruct();

            // The key is the primary key of sal_lauweis_loa; Save and Copy treat it as the same
            // value as fk_loa.
            sal_lauweis_loa iupcm =
                XpoDefault.Session.GetObjectByKey(typeof(sal_lauweis_loa), key) as sal_lauweis_loa;

            if (iupcm == null) return null;

            return BizHelper.GenericConverter<sal_lauweis_loa, 
                Model.LohnausweisStruct>.Convert(iupcm, res);
        }

        /// <summary>
        /// Does nothing if the key has no row, so repeated deletes of the same key are harmless.
        /// </summary>
        public void Delete(int key)
        {
            var dd = XpoDefault.Session.GetObjectByKey(typeof(sal_lauweis_loa), key)
                     as sal_lauweis_loa;
            dd?.Delete();
        }

        /// <summary>
        /// Static, so it can be called without an instance. The looked-up row, or null if none
        /// exists, is handed straight to MapSalLauweisLoa.
        /// </summary>
        public static string GetZiffer(Int32 loa)
        {
            return MapSalLauweisLoa(XpoDefault.Session.GetObjectByKey(typeof(sal_lauweis_loa), loa) as sal_lauweis_loa);
        }

        /// <summary>
        /// Resets the table to the standard mapping. It empties the table first, then runs
        /// SetStandardValuesSql. The returned count comes only from the second statement. The two
        /// statements run in separate sessions, so the table is already empty by the time the
        /// standard values are executed.
        /// </summary>
        public int SetzeStandard()
        {
            using (var session = new Session())
                session.ExecuteNonQuery("DELETE FROM [dbo].[sal_lauweis_loa]");
            using (var session = new Session())
                return session.ExecuteNonQuery(SetStandardValuesSql);
        }

        /// <summary>
        /// Erzeugt oder verändert die sal_lauweis_loa
        /// </summary>
        /// <param name="s"></param>
        public void Save(Model.LohnausweisStruct s)
        {
            // Passing null is rejected before any lookup.
            if (s == null) throw new ArgumentNullException(nameof(s), "s Save LA_Loa is null.");
            
            // Either updates the row for s.fk_loa, or creates a new one when none exists. The
            // parameterless constructor ties the new object to the default session used for the
            // lookup.
            var dd = (sal_lauweis_loa)XpoDefault.Session.GetObjectByKey(typeof(sal_lauweis_loa), s.fk_loa) ?? 
                     new sal_lauweis_loa();

            // The converter writes into the existing or new object dd, so an update keeps the same
            // persistent instance.
            dd = BizHelper.GenericConverter<Model.LohnausweisStruct, sal_lauweis_loa>.Convert(s, dd);
            dd.Save();
        }

        /// <summary>
        /// Kopiert eine Lohnausweis Mapping (LOA-Datensatz) zu einem anderen.
        /// Falls der Ziel-LOA bereits Mappings hat, werden sie überschrieben.
        /// </summary>
        /// <param name="oldKey">Ursprungs-LOA-Schlüssel</param>
        /// <param name="loaKey">Ziel-LOA-Schlüssel (falls verschieden</param>
        /// <param name="session">Session</param>
        public void Copy(int oldKey, int loaKey, Session session = null)
        {
            // Without a caller session, the shared default session is used, the same one Data,
            // Save and Delete work in.
            if (session == null)
                session = XpoDefault.Session;

            // When the source wage type has no mapping, nothing is created or changed.
            var ursprung = (sal_lauweis_loa) session.GetObjectByKey(typeof(sal_lauweis_loa), oldKey);
            if (ursprung == null)
                return;

            // The target is created in the same session as the source, so both objects live in one
            // unit of work. If oldKey equals loaKey, kopie and ursprung are the same object and
            // the assignments change nothing.
            var kopie = (sal_lauweis_loa) session.GetObjectByKey(typeof(sal_lauweis_loa), loaKey) ?? 
                     new sal_lauweis_loa(session);
            // Setting fk_loa explicitly ensures a newly created row takes the target key.
            kopie.fk_loa = loaKey;
            kopie.LA_1 = ursprung.LA_1;
            kopie.LA_101 = ursprung.LA_101;
            kopie.LA_102 = ursprung.LA_102;
            kopie.LA_11 = ursprung.LA_11;
            kopie.LA_12 = ursprung.LA_12;
            kopie.LA_1311 = ursprung.LA_1311;
            kopie.LA_1312 = ursprung.LA_1312;
            kopie.LA_1321 = ursprung.LA_1321;
            kopie.LA_1322 = ursprung.LA_1322;
            kopie.LA_1323 = ursprung.LA_1323;
            kopie.LA_133 = ursprung.LA_133;
            kopie.LA_21 = ursprung.LA_21;
            kopie.LA_22 = ursprung.LA_22;
            kopie.LA_23 = ursprung.LA_23;
            kopie.LA_3 = ursprung.LA_3;
            kopie.LA_4 = ursprung.LA_4;
            kopie.LA_5 = ursprung.LA_5;
            kopie.LA_6 = ursprung.LA_6;
            kopie.LA_7 = ursprung.LA_7;
            kopie.LA_8 = ursprung.LA_8;
            kopie.LA_9 = ursprung.LA_9;
            kopie.LA_14 = ursprung.LA_14;
            kopie.LA_15 = ursprung.LA_15;
            kopie.LA_F = ursprung.LA_F;
            kopie.LA_G = ursprung.LA_G;
            kopie.LA_14_Bezeichnung0 = ursprung.LA_14_Bezeichnung0;
            kopie.LA_14_Bezeichnung1 = ursprung.LA_14_Bezeichnung1;
            kopie.LA_14_Bezeichnung2 = ursprung.LA_14_Bezeichnung2;
            kopie.LA_14_Bezeichnung3 = ursprung.LA_14_Bezeichnung3;
            kopie.LA_15_Bezeichnung0 = ursprung.LA_15_Bezeichnung0;
            kopie.LA_15_Bezeichnung1 = ursprung.LA_15_Bezeichnung1;
            kopie.LA_15_Bezeichnung2 = ursprung.LA_15_Bezeichnung2;
            kopie.LA_15_Bezeichnung3 = ursprung.LA_15_Bezeichnung3;
            kopie.bemerkung = ursprung.bemerkung;

            // Persists through the given session, which is the default session when none was
            // passed.
            session.Save(kopie);
        }
    }
}
