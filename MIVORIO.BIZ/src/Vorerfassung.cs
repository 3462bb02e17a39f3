/*
 * Reads, saves, deletes and copies pre-entered wage items (sal_vorerfassung) and their bookkeeping
 * rows (sal_fibuvorerfassung) for payroll runs. Reads go through XPO collections or raw SQL, using
 * XpoDefault.Session or a short-lived Session. Several queries default to the current run from
 * Lohnlauf.AktuellerKey. Save takes a flat VorerfassungStruct, fills in a missing position and a
 * new key, writes the item, and then creates or updates its first bookkeeping row. Deletes remove
 * bookkeeping rows before the item they point to, and CopyFrom clones one run's items into another
 * run under consecutive new keys.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Linq;
using Commons;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using NLog;
using Payroll.DataAccess.Extensions;
using MIVORIO.BIZ.Connection;
using MIVORIO.BIZ.Model;
using MIVORIO.BIZ.Properties;

namespace MIVORIO.BIZ
{
    public class Vorerfassung : Basis
    {
        /// <summary>
        /// LoggerClass
        /// </summary>
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Used only by Save, to pick the employee's first position when the model has none.
        /// </summary>
        private readonly MitarbeiterStelle _mitarbeiterStelleDao;
        /// <summary>
        /// Used by Save to look up the wage type whose Loa_Nr becomes the item's kuerzel.
        /// </summary>
        private readonly Lohnart _lohnartDao;
        /// <summary>
        /// Reads and creates the bookkeeping rows that refer to an item through fk_vorerfassung.
        /// </summary>
        private readonly FibuVorerfassung _fibuVorerfassungDao;

        /// <summary>
        /// DI related Constructor
        /// </summary>
        public Vorerfassung(MitarbeiterStelle mitarbeiterStelleDao, Lohnart lohnartDao,FibuVorerfassung fibuVorerfassung)
        {
            _mitarbeiterStelleDao = mitarbeiterStelleDao;
            _lohnartDao = lohnartDao;
            _fibuVorerfassungDao = fibuVorerfassung;
        }


        /// <summary>
        /// Returns the items of the current payroll run (Lohnlauf.AktuellerKey) whose ansatz is
        /// NULL, loaded in the caller's session.
        /// </summary>
        public List<sal_vorerfassung> CurrentDataWithoutAnsatz(Session session)
        {

            var obj = new XPCollection<sal_vorerfassung>(session);
            obj.Criteria = CriteriaOperator.Parse(string.Format("FK_LohnLauf.key_Lohnlauf == {0} and ansatz is NULL",
                Lohnlauf.AktuellerKey));
            return obj.ToList();


        }

        /// <summary>
        /// Returns all items of the given run. Without a session it uses XpoDefault.Session.
        /// </summary>
        public List<sal_vorerfassung> DataFromLL(int lohnlaufKey, Session session = null)
        {
            if (session == null) session = XpoDefault.Session;
            var obj = new XPCollection<sal_vorerfassung>(session);

            obj.Criteria = CriteriaOperator.Parse(string.Format("FK_LohnLauf.key_Lohnlauf == {0} ", lohnlaufKey));

            // Reload forces a fresh query, so objects already cached in the shared session reflect
            // the database.
            obj.Reload();
            return obj.ToList();
        }

        /// <summary>
        /// Returns a live collection for one position, limited to the current company and the
        /// current run and sorted by wage type, for binding.
        /// </summary>
        public XPCollection<sal_vorerfassung> DataFromStelle(int StellenKey)
        {
            var obj = new XPCollection<sal_vorerfassung>(XpoDefault.Session);
            obj.Sorting.Add(new SortProperty("fk_lohnart", DevExpress.Xpo.DB.SortingDirection.Ascending));

            obj.Criteria = CriteriaOperator.Parse(string.Format("fk_mastelle.Key_MaStelle == {0} && FK_Firma.key_firma == {1} && FK_LohnLauf.key_Lohnlauf == {2}",
                StellenKey, SessionManager.Current.Firma, Lohnlauf.AktuellerKey));
            // Removing an item from this collection deletes the object, so a grid bound to it
            // deletes rows directly.
            obj.DeleteObjectOnRemove = true;
            obj.Reload();
            return obj;
        }

        /// <summary>
        /// True when at least one item in any run uses wage type loa. The count becomes a bool, so
        /// 0 gives false and any positive count gives true.
        /// </summary>
        public static bool IstLoaInVerwendung(int loa, Session session = null)
        {
            if (session == null) session = XpoDefault.Session;
            return Convert.ToBoolean(new XPQuery<sal_vorerfassung>(session).Count(m => m.fk_lohnart == loa));
        }


        /// <summary>
        /// Loads an item by key from XpoDefault.Session. Save relies on this returning null for a
        /// key with no row, such as -1.
        /// </summary>
        public static sal_vorerfassung DataClass(int key)
        {
            return XpoDefault.Session.GetObjectByKey<sal_vorerfassung>(key);
        }


        /// <summary>
        /// Returns the trimmed label of an item, or null when no item has that key.
        /// </summary>
        public static string Bezeichnung(int key, bool extended = true, Session session = null)
        {
            if (session == null) session = XpoDefault.Session;
            var sal_lohnDaten = session.GetObjectByKey<sal_vorerfassung>(key);
            if (sal_lohnDaten == null) return null;
            return sal_lohnDaten.Bezeichnung.SecureTrim();
        }

        /// <summary>
        /// Returns the item's wage type key, or 0 when the key is unknown.
        /// </summary>
        public static int GetLoaKey(int key)
        {
            var sal_lohnDaten = XpoDefault.Session.GetObjectByKey<sal_vorerfassung>(key);
            if (sal_lohnDaten != null)
            {
                return sal_lohnDaten.fk_lohnart;
            }

            return 0;
        }

        /// <summary>
        /// Takes the next key from DBHelper for the table. When that yields -1, it falls back to
        /// the highest existing key plus one; for example, a highest key of 812 gives 813.
        /// </summary>
        public override int GetUniqueKey(Session session = null)
        {
            if (session == null) session = XpoDefault.Session;
            var rt = -1;

            rt = DBHelper.GetUNIQUEKey("sal_vorerfassung");

            if (rt == -1)
                rt = (from t in new XPQuery<sal_vorerfassung>(session) select t.key_vorerfassung).Max() + 1;

            return rt;
        }


        /// <summary>
        /// Uses its own session, disposed on return. Reading Count loads the collection, and true
        /// means the run has at least one item.
        /// </summary>
        public static bool HatVorerfassung(int lLohnLaufKey)
        {
            using (var session = new Session())
            {
                XPCollection<sal_vorerfassung> obj = new XPCollection<sal_vorerfassung>(session);
                obj.Criteria = CriteriaOperator.Parse(string.Format("FK_LohnLauf.key_Lohnlauf == {0} ", lLohnLaufKey));
                return obj.Count > 0;
            }
        }

        /// <summary>
        /// Runs one SQL batch. The run's bookkeeping rows go first, because they are found through
        /// the items' keys; the items follow. The method always returns 0.
        /// </summary>
        public int DeleteDataLohnlauf(int lLohnLaufKey)
        {
            var sqlDelVorFIBU = "DELETE FROM sal_fibuvorerfassung WHERE fk_vorerfassung IN (SELECT key_vorerfassung FROM sal_vorerfassung WHERE sal_vorerfassung.FK_LohnLauf=";
            sqlDelVorFIBU += lLohnLaufKey;
            sqlDelVorFIBU += ") \n ";

            sqlDelVorFIBU += "DELETE FROM sal_vorerfassung WHERE FK_LohnLauf=";
            sqlDelVorFIBU += lLohnLaufKey;
            XpoDefault.Session.ExecuteQuery(sqlDelVorFIBU);
            return 0;
        }



        /// <summary>
        /// Löscht die Vorerfassung 
        /// </summary>
        /// <param name="vorerfakey"></param>
        /// <param name="mitXpo"></param>
        /// <returns></returns>
        public bool Delete(int vorerfakey, bool mitXpo = false)
        {
            // Both branches remove bookkeeping rows before the item. The mitXpo branch deletes
            // through XPO objects in XpoDefault.Session and always returns true.
            if (mitXpo)
            {
                var colFibuVor = new XPCollection(XpoDefault.Session, XpoDefault.Session.GetClassInfo(typeof(sal_fibuvorerfassung)));
                colFibuVor.Criteria = CriteriaOperator.Parse(string.Format("fk_vorerfassung == {0} ", vorerfakey));
                XpoDefault.Session.Delete(colFibuVor);

                colFibuVor = new XPCollection(XpoDefault.Session, XpoDefault.Session.GetClassInfo(typeof(sal_vorerfassung)));
                colFibuVor.Criteria = CriteriaOperator.Parse(string.Format("key_vorerfassung == {0} ", vorerfakey));
                XpoDefault.Session.Delete(colFibuVor);

                return true;
            }
            else
            {
                // Both deletes go to the database in one batch. The result is true when the
                // reported row count is not zero, so an unknown key gives false.
                var xpSql = string.Format("DELETE FROM sal_fibuvorerfassung WHERE (fk_vorerfassung = {0}) \n DELETE FROM sal_vorerfassung WHERE (key_vorerfassung = {0})",
                    vorerfakey);
                return XpoDefault.Session.ExecuteNonQuery(xpSql) != 0;
            }
        }



        /// <summary>
        /// save the given <see cref="VorerfassungStruct" /> to the database.
        /// </summary>
        /// <param name="model"></param>
        /// <returns>true if the model was saved succesffuly.</returns>
        /// <exception cref="System.Exception"></exception>
        public bool Save(VorerfassungStruct model)
        {
            Logger.Debug($"VorerfassungDao: saving model {model?.key_vorerfassung}");

            if (model == null)
            {
                Logger.Debug("VorerfassungDao: no model exit");

                return false;
            }

            // A missing position (0 or negative) is filled with the employee's first position. If
            // that also yields none, the next check throws.
            if (model.fk_mastelle < 1)
            {
                model.fk_mastelle = _mitarbeiterStelleDao.GetFirstStelle(model.key_mitarbeiter);
            }

            if (model.fk_mastelle < 1)
            {
                throw new Exception(Resources.StelleNichtAngegeben);
            }

            // A wage type is required because its Loa_Nr is read below to set kuerzel.
            if (model.fk_lohnart < 1)
            {
                throw new Exception(Resources.LohnartNichtAngegeben);
            }

            // An unknown key, including -1 for a new item, gives a fresh object.
            var dbModel = DataClass(model.key_vorerfassung) ?? new sal_vorerfassung();

            // -1 marks a new item and gets a key from GetUniqueKey. Any other value is kept as the
            // key.
            dbModel.key_vorerfassung = model.key_vorerfassung == -1 ? GetUniqueKey() : model.key_vorerfassung;

            Logger.Debug($"VorerfassungDao: model key: {dbModel.key_vorerfassung}");

            // The company is always the standard company, whatever the model carries.
            dbModel.FK_Firma = Firma.StandardFirmaData();
            dbModel.fk_lohnart = model.fk_lohnart;
            // kuerzel is not taken from the model; it is copied from the wage type's Loa_Nr.
            dbModel.kuerzel = _lohnartDao.DataStru(model.fk_lohnart).Loa_Nr;
            dbModel.ansatz = model.ansatz;
            dbModel.Bezeichnung = model.Bezeichnung;
            dbModel.Zusatzzeile = model.Zusatzzeile;
            dbModel.Zusatzzeilenull = model.Zusatzzeilenull;
            dbModel.einheit = model.einheit;
            dbModel.vortragen_bis = model.vortragen_bis;
            dbModel.gueltig_von = model.gueltig_von;
            dbModel.gueltig_bis = model.gueltig_bis;
            dbModel.ansatznull = model.ansatznull;
            dbModel.einheitnull = model.einheitnull;
            dbModel.bearbeitetamEff = model.bearbeitetamEff;
            // The run and the position are resolved from their keys to persistent objects.
            dbModel.FK_LohnLauf = Lohnlauf.DataClass(model.FK_LohnLauf);
            dbModel.fk_mastelle = MitarbeiterStelle.DataClass(model.fk_mastelle);
            dbModel.verteiltyp = model.verteiltyp;
            dbModel.FibuFreeText = model.FibuFreeText;

            try
            {
                dbModel.Save();

                Logger.Debug($"VorerfassungDao: model save with key: {dbModel.key_vorerfassung}");

                // Bookkeeping rows are touched only when at least one of fibusoll, fibuhaben,
                // s3key, s4key or kstkey is positive. When all are 0 or less, an existing row is
                // left as it is.
                if ((model.fibusoll > 0)
                    || (model.fibuhaben > 0)
                    || (model.s3key > 0)
                    || (model.s4key > 0)
                    || (model.kstkey > 0))
                {
                    var xpcol = _fibuVorerfassungDao.DataVor(model.key_vorerfassung);

                    if (xpcol.Count == 0)
                    {
                        // When no row exists, a new one is created for the saved item's key.
                        _fibuVorerfassungDao.New(dbModel.key_vorerfassung, true, model.fibusoll, model.fibuhaben,
                            model.kstkey, model.s3key, model.s4key);
                    }
                    else
                    {
                        // Only the first existing row is updated; the break leaves any further
                        // rows unchanged.
                        foreach (sal_fibuvorerfassung fibuvorerfassung in xpcol)
                        {
                            fibuvorerfassung.fk_kst = model.kstkey;
                            fibuvorerfassung.fk_fibusoll = model.fibusoll;
                            fibuvorerfassung.fk_fibuhaben = model.fibuhaben;
                            fibuvorerfassung.fk_sicht3 = model.s3key;
                            fibuvorerfassung.fk_sicht4 = model.s4key;
                            fibuvorerfassung.Save();

                            break;
                        }
                    }
                }

                // The saved key is written back into the model, so a caller that passed -1 learns
                // the new key.
                model.key_vorerfassung = dbModel.key_vorerfassung;
            }
            catch (Exception ex)
            {
                // Any failure while saving is rethrown as a plain Exception that carries only the
                // original message inside a localized text.
                throw new Exception(string.Format(Resources.Vorerfassung_Save_Fehler_beim_Speichern__0_, ex.Message));
            }

            return true;
        }

        /// <summary>
        /// get all <see cref="VorerfassungStruct" /> by the given lohnlauf.
        /// </summary>
        /// <param name="lohnlauf"></param>
        /// <returns></returns>
        public List<VorerfassungStruct> GetModels(int lohnlauf)
        {
            // Joins each item to its position and employee, and left-joins its bookkeeping row so
            // that items without one still appear. An item with several distinct bookkeeping rows
            // appears once per row. Employees flagged as template are excluded.
            var _sqlQueryWithLohnDaten = "select distinct sal_mitarbeiter.key_mitarbeiter,key_vorerfassung,sal_vorerfassung.fk_mastelle,sal_vorerfassung.fk_lohnart,sal_vorerfassung.einheit,sal_vorerfassung.ansatz,sal_vorerfassung.gueltig_von,sal_vorerfassung.gueltig_bis,sal_vorerfassung.einheitnull,sal_vorerfassung.ansatznull," +
                          "RTRIM(sal_vorerfassung.Bezeichnung) as Bezeichnung,RTRIM(sal_vorerfassung.Zusatzzeile) as Zusatzzeile,sal_vorerfassung.Zusatzzeilenull,sal_vorerfassung.vortragen_bis,sal_vorerfassung.fibuFreeText,sal_vorerfassung.verteiltyp as VorefVerteilTyp" +
                          ",sal_fibuvorerfassung.fk_fibuhaben,sal_fibuvorerfassung.fk_fibusoll,sal_fibuvorerfassung.fk_kst,sal_fibuvorerfassung.fk_sicht3,sal_fibuvorerfassung.fk_sicht4,sal_fibuvorerfassung.verteiltyp " +

                          "from sal_vorerfassung inner join sal_xxmitarbeiterstelle \ton sal_xxmitarbeiterstelle.Key_MaStelle = sal_vorerfassung.fk_mastelle " +
                          "inner join sal_mitarbeiter \ton sal_mitarbeiter.key_mitarbeiter = sal_xxmitarbeiterstelle.fk_mitarbeiter " +
                          "left join sal_fibuvorerfassung \ton sal_fibuvorerfassung.fk_vorerfassung = sal_vorerfassung.key_vorerfassung " +
                          string.Format("where FK_LohnLauf = {0} ", lohnlauf) +
                          " AND sal_mitarbeiter.template = 0 ";

            // The query runs in a new session, which is disposed after the rows are mapped.
            using (var session = new Session())
            {
                var data = session.ExecuteQueryWithMetadata(_sqlQueryWithLohnDaten);

                // The first result set holds the column metadata and the second holds the rows.
                // dict maps each column name to its position, so fields are read by name rather
                // than by select order.
                var dict = data.ResultSet[0].ColumnNames();
                // verteiltyp comes from the item's own column, aliased VorefVerteilTyp, not from
                // the bookkeeping row. FK_Firma is set to 1 and FK_LohnLauf to the requested run.
                return data.ResultSet[1].Rows.Select(row => new VorerfassungStruct
                {
                    key_mitarbeiter = (int)row.Values[dict["key_mitarbeiter"]],
                    key_vorerfassung = (int)row.Values[dict["key_vorerfassung"]],
                    fk_mastelle = (int)row.Values[dict["fk_mastelle"]],
                    fk_lohnart = (int)row.Values[dict["fk_lohnart"]],
                    einheit = (double?)row.Values[dict["einheit"]],
                    ansatz = (double?)row.Values[dict["ansatz"]],
                    gueltig_von = (DateTime?)row.Values[dict["gueltig_von"]],
                    gueltig_bis = (DateTime?)row.Values[dict["gueltig_bis"]],
                    einheitnull = (int?)row.Values[dict["einheitnull"]],
                    ansatznull = (int?)row.Values[dict["ansatznull"]],
                    Bezeichnung = (string)row.Values[dict["Bezeichnung"]],
                    Zusatzzeile = (string)row.Values[dict["Zusatzzeile"]],
                    Zusatzzeilenull = Convert.ToBoolean(row.Values[dict["Zusatzzeilenull"]]),
                    vortragen_bis = (DateTime?)row.Values[dict["vortragen_bis"]],
                    verteiltyp = (int?)row.Values[dict["VorefVerteilTyp"]],
                    fibuhaben = Convert.ToInt32(row.Values[dict["fk_fibuhaben"]]),
                    fibusoll = Convert.ToInt32(row.Values[dict["fk_fibusoll"]]),
                    kstkey = Convert.ToInt32(row.Values[dict["fk_kst"]]),
                    s3key = Convert.ToInt32(row.Values[dict["fk_sicht3"]]),
                    s4key = Convert.ToInt32(row.Values[dict["fk_sicht4"]]),
                    FibuFreeText = (string)row.Values[dict["fibuFreeText"]],
                    FK_Firma = 1,
                    FK_LohnLauf = lohnlauf,
                }).ToList();
            }
        }

        /// <summary>
        /// Builds a bindable list of the run's items. The select list is generated from
        /// VorerfassungStruct's property names, and the employee and bookkeeping fields are then
        /// filled per row with extra lookups.
        /// </summary>
        public BindingList<VorerfassungStruct> DataBList(int lohnLauf)
        {
            var lohnDatenCollection = new BindingList<VorerfassungStruct>();

            var sqlQuery = string.Format(@"SELECT " +

                BizHelper.PropertyHelper.GetPropNames<VorerfassungStruct>()

                                        + @" FROM sal_vorerfassung WHERE (fk_lohnlauf = {0})"
                , lohnLauf);
            SelectedData data = null;
            data = XpoDefault.Session.ExecuteQuery(sqlQuery);

            // An empty or missing result gives an empty list rather than null.
            if (data?.ResultSet != null && data.ResultSet[0].Rows.Any())
            {
                for (var i = 0; i < data.ResultSet[0].Rows.Count(); i++)
                {

                    var vorerfassung = BizHelper.PropertyHelper.CopyValues(new VorerfassungStruct(), data.ResultSet[0].Rows[i].Values);
                    // key_mitarbeiter is resolved from the position key, with one lookup per row.
                    vorerfassung.key_mitarbeiter = MitarbeiterStelle.StellenKeyToPersKey(vorerfassung.fk_mastelle);

                    // Only the first bookkeeping row is used. When one exists, verteiltyp is set
                    // to 1; otherwise the value read from the item stays.
                    var vor = _fibuVorerfassungDao.DataVor(vorerfassung.key_vorerfassung);
                    foreach (sal_fibuvorerfassung row in vor)
                    {
                        vorerfassung.kstkey = row.fk_kst;
                        vorerfassung.fibusoll = row.fk_fibusoll;
                        vorerfassung.fibuhaben = row.fk_fibuhaben;
                        vorerfassung.s3key = row.fk_sicht3;
                        vorerfassung.s4key = row.fk_sicht4;
                        vorerfassung.verteiltyp = 1;
                        break;
                    }


                    lohnDatenCollection.Add(vorerfassung);

                }
            }

            return lohnDatenCollection;
        }

        /// <summary>
        /// Loads every item of the source run and inserts copies that point to the new run.
        /// </summary>
        public void CopyFrom(sal_firmaLohnlaeufe lastYearJahresAbschlusLL, sal_firmaLohnlaeufe newLL)
        {
            // One timestamp is shared by all copies as their bearbeitetamEff.
            var currentDate = DateTime.Now;
            var vorerfassungsWhichToCopy = DataFromLL(lastYearJahresAbschlusLL.key_Lohnlauf).ToList();
            var vorerfassungsToSave = new List<sal_vorerfassung>(vorerfassungsWhichToCopy.Count);

            // Keys are assigned consecutively from a single GetUniqueKey call. For example, a
            // first key of 500 and three items give 500, 501 and 502.
            var uniqueKey = GetUniqueKey();
            foreach (var vorerfassung in vorerfassungsWhichToCopy)
            {
                vorerfassungsToSave.Add(new sal_vorerfassung()
                {
                    key_vorerfassung = uniqueKey,
                    Bezeichnung = vorerfassung.Bezeichnung,
                    FK_Firma = vorerfassung.FK_Firma,
                    FK_LohnLauf = newLL,
                    Zusatzzeile = vorerfassung.Zusatzzeile,
                    Zusatzzeilenull = vorerfassung.Zusatzzeilenull,
                    ansatz = vorerfassung.ansatz,
                    ansatz_korr = vorerfassung.ansatz_korr,
                    ansatznull = vorerfassung.ansatznull,
                    bearbeitetamEff = currentDate,
                    einheit = vorerfassung.einheit,
                    einheit_korr = vorerfassung.einheit_korr,
                    einheitnull = vorerfassung.einheitnull,
                    fk_lohnart = vorerfassung.fk_lohnart,
                    fk_mastelle = vorerfassung.fk_mastelle,
                    gueltig_bis = vorerfassung.gueltig_bis,
                    gueltig_von = vorerfassung.gueltig_von,
                    kuerzel = vorerfassung.kuerzel,
                    verarbeitet = vorerfassung.verarbeitet,
                    verteiltyp = vorerfassung.verteiltyp,
                    vortragen_bis = vorerfassung.vortragen_bis,
                });

                uniqueKey++;
            }


            // All copies are saved in a single call at the end.
            XpoDefault.Session.Save(vorerfassungsToSave);
        }
    }
}
