/*
 * Reads, writes, deletes and copies payroll pre-entry records (sal_vorerfassung) and their linked
 * accounting rows (sal_fibuvorerfassung) through XPO. Most calls work on XpoDefault.Session, while
 * HatVorerfassung and GetModels open and dispose their own Session. Save checks a
 * VorerfassungStruct, fills in a missing position from the employee, takes a new key when the
 * model key is -1, saves the record, and then creates or updates its accounting row. GetModels and
 * DataBList turn raw SQL rows back into VorerfassungStruct values, with the accounting fields
 * merged in. Both delete methods remove the accounting rows before the pre-entries they point to,
 * and CopyFrom clones one payroll run's entries into another run.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using Commons;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using NLog;
using MIVORIO.BIZ.Connection;
using MIVORIO.BIZ.Model;

namespace MIVORIO.BIZ;

public class Vorerfassung : Basis
{
    private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
    /// <summary>
    /// Collaborators used by Save and DataBList: the position lookup fills in a missing position,
    /// the wage-type lookup supplies the short code, and the accounting lookup reads and writes
    /// sal_fibuvorerfassung rows.
    /// </summary>
    private readonly MitarbeiterStelle _mitarbeiterStelleDao;
    private readonly Lohnart _lohnartDao;
    private readonly FibuVorerfassung _fibuVorerfassungDao;

    public Vorerfassung(MitarbeiterStelle mitarbeiterStelleDao, Lohnart lohnartDao, FibuVorerfassung fibuVorerfassung)
    {
        _mitarbeiterStelleDao = mitarbeiterStelleDao;
        _lohnartDao = lohnartDao;
        _fibuVorerfassungDao = fibuVorerfassung;
    }

    /// <summary>
    /// Returns every entry of one payroll run. Reload forces a fresh read from the database, and
    /// ToList hands back a plain list rather than the live collection.
    /// </summary>
    public List<sal_vorerfassung> DataFromLL(int lohnlaufKey, Session? session = null)
    {
        session ??= XpoDefault.Session;

        var collection = new XPCollection<sal_vorerfassung>(session)
        {
            Criteria = CriteriaOperator.Parse($"FK_LohnLauf.key_Lohnlauf == {lohnlaufKey} ")
        };

        collection.Reload();
        return collection.ToList();
    }

    /// <summary>
    /// Filters by position, by the company in SessionManager.Current and by the current payroll
    /// run, sorted by wage type. Because DeleteObjectOnRemove is true, removing an item from the
    /// returned collection deletes that record.
    /// </summary>
    public XPCollection<sal_vorerfassung> DataFromStelle(int StellenKey)
    {
        XPCollection<sal_vorerfassung> collection = new XPCollection<sal_vorerfassung>(XpoDefault.Session)
        {
            Sorting = { new SortProperty("fk_lohnart", SortingDirection.Ascending) },
            Criteria = CriteriaOperator.Parse($"fk_mastelle.Key_MaStelle == {StellenKey} && FK_Firma.key_firma == {SessionManager.Current.Firma} && FK_LohnLauf.key_Lohnlauf == {MIVORIO.BIZ.Lohnlauf.AktuellerKey}"),
            DeleteObjectOnRemove = true
        };

        collection.Reload();
        return collection;
    }

    /// <summary>
    /// Counts entries that use the wage type across all runs and companies, and any nonzero count
    /// becomes true. For example, 3 gives true and 0 gives false.
    /// </summary>
    public static bool IstLoaInVerwendung(int loa, Session? session = null)
    {
        session ??= XpoDefault.Session;

        return Convert.ToBoolean
            (
                new XPQuery<sal_vorerfassung>(session)
                    .Count(m => m.fk_lohnart == loa)
            );
    }

    /// <summary>
    /// Returns null when no record has this key; Save relies on that to decide whether to create a
    /// new object.
    /// </summary>
    public static sal_vorerfassung DataClass(int key)
    {
        return XpoDefault.Session.GetObjectByKey<sal_vorerfassung>(key);
    }

    /// <summary>
    /// Returns null when the key is not found, otherwise the trimmed description.
    /// </summary>
    public static string? Bezeichnung(int key, bool extended = true, Session? session = null)
    {
        session ??= XpoDefault.Session;
        return session.GetObjectByKey<sal_vorerfassung>(key)?.Bezeichnung.SecureTrim();
    }


    /// <summary>
    /// Returns 0 when no record has this key.
    /// </summary>
    public static int GetLoaKey(int key)
    {
        return XpoDefault.Session.GetObjectByKey<sal_vorerfassung>(key)?.fk_lohnart ?? 0;
    }

    /// <summary>
    /// Asks DBHelper for the next key first, and -1 from it means no key was given. Only then is
    /// the session used, taking the highest existing key plus one: a highest key of 41 yields 42.
    /// </summary>
    public override int GetUniqueKey(Session? session = null)
    {
        session ??= XpoDefault.Session;

        int UNIQUEKey = -1;

        UNIQUEKey = DBHelper.GetUNIQUEKey("sal_vorerfassung");

        if (UNIQUEKey == -1)
        {
            UNIQUEKey = new XPQuery<sal_vorerfassung>(session).Max(t => t.key_vorerfassung) + 1;
        }

        return UNIQUEKey;
    }



    /// <summary>
    /// Uses a private session that is disposed on return. Reading Count loads the matching entries
    /// to decide whether the run has any.
    /// </summary>
    public static bool HatVorerfassung(int lLohnLaufKey)
    {

        using var lSession = new Session();
        XPCollection<sal_vorerfassung> lCollection = new XPCollection<sal_vorerfassung>(lSession);
        lCollection.Criteria = CriteriaOperator.Parse("FK_LohnLauf.key_Lohnlauf == " + lLohnLaufKey + " ");

        return lCollection.Count > 0;
    }

    /// <summary>
    /// Sends both DELETE statements as one batch separated by a newline. The accounting rows are
    /// deleted first because they reference the pre-entries through fk_vorerfassung.
    /// </summary>
    public int DeleteDataLohnlauf(int lLohnLaufKey)
    {
        string lString;
        lString =
            "DELETE FROM sal_fibuvorerfassung WHERE fk_vorerfassung IN (SELECT key_vorerfassung FROM sal_vorerfassung WHERE sal_vorerfassung.FK_LohnLauf=";
        lString += lLohnLaufKey.ToString();
        lString += ") \n ";
        lString += "DELETE FROM sal_vorerfassung WHERE FK_LohnLauf=";
        lString += lLohnLaufKey.ToString();

        var modified = XpoDefault.Session.ExecuteQuery(lString);
        return 0;
    }

    /// <summary>
    /// Both paths delete the accounting rows before the entry itself. The XPO path always returns
    /// true, and the SQL path returns true only when the reported affected-row count is nonzero.
    /// </summary>
    public bool Delete(int vorerfakey, bool mitXpo = false)
    {
        if (mitXpo)
        {
            XPCollection lCollection = new XPCollection(XpoDefault.Session,
                XpoDefault.Session.GetClassInfo(typeof(sal_fibuvorerfassung)));
            lCollection.Criteria = CriteriaOperator.Parse("fk_vorerfassung == " + vorerfakey + " ");
            XpoDefault.Session.Delete(lCollection);
            lCollection = new XPCollection(XpoDefault.Session, XpoDefault.Session.GetClassInfo(typeof(sal_vorerfassung)));
            lCollection.Criteria = CriteriaOperator.Parse("key_vorerfassung == " + vorerfakey + " ");
            XpoDefault.Session.Delete(lCollection);
            return true;
        }

        var lString = $"DELETE FROM sal_fibuvorerfassung WHERE (fk_vorerfassung = {vorerfakey}) \n DELETE FROM sal_vorerfassung WHERE (key_vorerfassung = {vorerfakey})";
        return XpoDefault.Session.ExecuteNonQuery(lString) != 0;
    }

    /// <summary>
    /// A null model returns false. A missing position or wage type throws before anything is
    /// written, and only errors inside the save block are wrapped in the localized save error.
    /// </summary>
    public bool Save(VorerfassungStruct model)
    {
        Logger.Debug($"VorerfassungDao: saving model {model?.key_vorerfassung}");
        if (model == null)
        {
            Logger.Debug("VorerfassungDao: no model exit");
            return false;
        }

        // A position below 1 means none was chosen, so the employee's first position is used
        // instead.
        if (model.fk_mastelle < 1)
        {
            model.fk_mastelle = _mitarbeiterStelleDao.GetFirstStelle(model.key_mitarbeiter);
        }

        // The check is repeated because the fallback can also yield no position.
        if (model.fk_mastelle < 1)
        {
            throw new Exception(Properties.Resources.StelleNichtAngegeben);
        }

        if (model.fk_lohnart < 1)
        {
            throw new Exception(Properties.Resources.LohnartNichtAngegeben);
        }

        // Updates the stored record when the key exists; otherwise a new object is built.
        var vorerfassung = DataClass(model.key_vorerfassung) ?? new sal_vorerfassung();

        // Key -1 marks a new entry and gets a fresh key. Any other key is kept, even when no
        // record with it existed.
        vorerfassung.key_vorerfassung = model.key_vorerfassung == -1 ? GetUniqueKey() : model.key_vorerfassung;
        Logger.Debug($"VorerfassungDao: model key: {vorerfassung.key_vorerfassung}");

        // The company always comes from the standard company, not from the model.
        vorerfassung.FK_Firma = Firma.StandardFirmaData();

        vorerfassung.fk_lohnart = model.fk_lohnart;
        // The short code is copied from the wage type's number, so it follows fk_lohnart.
        vorerfassung.kuerzel = _lohnartDao.DataStru(model.fk_lohnart).Loa_Nr;

        vorerfassung.ansatz = model.ansatz;
        vorerfassung.Bezeichnung = model.Bezeichnung;
        vorerfassung.Zusatzzeile = model.Zusatzzeile;
        vorerfassung.Zusatzzeilenull = model.Zusatzzeilenull;
        vorerfassung.einheit = model.einheit;

        vorerfassung.vortragen_bis = model.vortragen_bis;
        vorerfassung.gueltig_von = model.gueltig_von;
        vorerfassung.gueltig_bis = model.gueltig_bis;
        vorerfassung.ansatznull = model.ansatznull;
        vorerfassung.einheitnull = model.einheitnull;
        vorerfassung.bearbeitetamEff = model.bearbeitetamEff;
        vorerfassung.FK_LohnLauf = Lohnlauf.DataClass(model.FK_LohnLauf);
        vorerfassung.fk_mastelle = MitarbeiterStelle.DataClass(model.fk_mastelle);

        vorerfassung.verteiltyp = model.verteiltyp;
        vorerfassung.FibuFreeText = model.FibuFreeText;

        try
        {
            vorerfassung.Save();
            Logger.Debug($"VorerfassungDao: model save with key: {vorerfassung.key_vorerfassung}");

            // An accounting row is written only when at least one of the five accounting keys is
            // positive.
            if (model.fibusoll > 0 || model.fibuhaben > 0 ||
                model.s3key > 0 || model.s4key > 0 || model.kstkey > 0)
            {
                var xpo = _fibuVorerfassungDao.DataVor(model.key_vorerfassung);

                if (xpo.Count == 0)
                {
                    _fibuVorerfassungDao.New(vorerfassung.key_vorerfassung, true, model.fibusoll, model.fibuhaben,
                        model.kstkey, model.s3key, model.s4key);
                }
                else
                {
                    // Only the first existing accounting row is updated; the break stops after it.
                    foreach (sal_fibuvorerfassung item in xpo)
                    {
                        item.fk_kst = model.kstkey;
                        item.fk_fibusoll = model.fibusoll;
                        item.fk_fibuhaben = model.fibuhaben;
                        item.fk_sicht3 = model.s3key;
                        item.fk_sicht4 = model.s4key;

                        item.Save();

                        break;
                    }
                }
            }

            // Writes the final key back into the caller's model, so a new entry no longer carries
            // -1.
            model.key_vorerfassung = vorerfassung.key_vorerfassung;
        }
        catch (Exception ex)
        {
            throw new Exception(string.Format(Properties.Resources.Vorerfassung_Save_Fehler_beim_Speichern__0_, ex.Message));
        }

        return true;
    }

    /// <summary>
    /// Builds the rows with raw SQL joined through position to employee, excluding template
    /// employees. The left join keeps entries that have no accounting row.
    /// </summary>
    public List<VorerfassungStruct> GetModels(int lohnlauf)
    {
        var results = new List<VorerfassungStruct>();

        const string selectText =
            "select distinct " +
            "sal_mitarbeiter.key_mitarbeiter," +
            "key_vorerfassung," +
            "sal_vorerfassung.fk_mastelle," +
            "sal_vorerfassung.fk_lohnart," +
            "sal_vorerfassung.einheit," +
            "sal_vorerfassung.ansatz," +
            "sal_vorerfassung.gueltig_von," +
            "sal_vorerfassung.gueltig_bis," +
            "sal_vorerfassung.einheitnull," +
            "sal_vorerfassung.ansatznull," +
            "RTRIM(sal_vorerfassung.Bezeichnung) as Bezeichnung," +
            "RTRIM(sal_vorerfassung.Zusatzzeile) as Zusatzzeile," +
            "sal_vorerfassung.Zusatzzeilenull," +
            "sal_vorerfassung.vortragen_bis," +
            "sal_vorerfassung.fibuFreeText," +
            "sal_vorerfassung.verteiltyp as VorefVerteilTyp," +
            "sal_fibuvorerfassung.fk_fibuhaben," +
            "sal_fibuvorerfassung.fk_fibusoll," +
            "sal_fibuvorerfassung.fk_kst," +
            "sal_fibuvorerfassung.fk_sicht3," +
            "sal_fibuvorerfassung.fk_sicht4," +
            "sal_fibuvorerfassung.verteiltyp " +
            "from sal_vorerfassung " +
            "inner join sal_xxmitarbeiterstelle " +
            "on sal_xxmitarbeiterstelle.Key_MaStelle = sal_vorerfassung.fk_mastelle " +
            "inner join sal_mitarbeiter " +
            "on sal_mitarbeiter.key_mitarbeiter = sal_xxmitarbeiterstelle.fk_mitarbeiter " +
            "left join sal_fibuvorerfassung " +
            "on sal_fibuvorerfassung.fk_vorerfassung = sal_vorerfassung.key_vorerfassung ";

        // The payroll run key is inserted directly into the SQL text.
        var queryText = selectText +
                        $"where FK_LohnLauf = {lohnlauf} " +
                        " AND sal_mitarbeiter.template = 0 ";

        using var session = new Session();
        // ExecuteQueryWithMetadata returns column metadata in ResultSet[0] and the data rows in
        // ResultSet[1]. columnNames maps each column name to its index in row.Values.
        var result = session.ExecuteQueryWithMetadata(queryText);
        var columnNames = result.ResultSet[0].ColumnNames();

        // The casts require the selected column types to match. The accounting keys go through
        // Convert.ToInt32, which turns a null value into 0. The entry's own verteiltyp is read
        // from the VorefVerteilTyp alias so that it is not confused with the accounting column of
        // the same name.
        return result.ResultSet[1].Rows.Select(row => new VorerfassungStruct
        {
            key_mitarbeiter = (int)row.Values[columnNames["key_mitarbeiter"]],
            key_vorerfassung = (int)row.Values[columnNames["key_vorerfassung"]],
            fk_mastelle = (int)row.Values[columnNames["fk_mastelle"]],
            fk_lohnart = (int)row.Values[columnNames["fk_lohnart"]],
            einheit = (double?)row.Values[columnNames["einheit"]],
            ansatz = (double?)row.Values[columnNames["ansatz"]],
            gueltig_von = (DateTime?)row.Values[columnNames["gueltig_von"]],
            gueltig_bis = (DateTime?)row.Values[columnNames["gueltig_bis"]],
            einheitnull = (int?)row.Values[columnNames["einheitnull"]],
            ansatznull = (int?)row.Values[columnNames["ansatznull"]],
            Bezeichnung = (string)row.Values[columnNames["Bezeichnung"]],
            Zusatzzeile = (string)row.Values[columnNames["Zusatzzeile"]],
            Zusatzzeilenull = Convert.ToBoolean(row.Values[columnNames["Zusatzzeilenull"]]),
            vortragen_bis = (DateTime?)row.Values[columnNames["vortragen_bis"]],
            verteiltyp = (int?)row.Values[columnNames["VorefVerteilTyp"]],

            fibuhaben = Convert.ToInt32(row.Values[columnNames["fk_fibuhaben"]]),
            fibusoll = Convert.ToInt32(row.Values[columnNames["fk_fibusoll"]]),
            kstkey = Convert.ToInt32(row.Values[columnNames["fk_kst"]]),
            s3key = Convert.ToInt32(row.Values[columnNames["fk_sicht3"]]),
            s4key = Convert.ToInt32(row.Values[columnNames["fk_sicht4"]]),
            FibuFreeText = (string)row.Values[columnNames["fibuFreeText"]],

            FK_Firma = 1,
            FK_LohnLauf = lohnlauf
        }).ToList();
    }

    public BindingList<VorerfassungStruct> DataBList(int lohnLauf)
    {
        var result = new BindingList<VorerfassungStruct>();

        // The column list is generated from the VorerfassungStruct property names, so CopyValues
        // can fill the properties from the row values in the same order.
        var selectQuery = $"SELECT {BizHelper.PropertyHelper.GetPropNames<VorerfassungStruct>()}" +
                          " FROM sal_vorerfassung WHERE (fk_lohnlauf = " + lohnLauf + ")";
        SelectedData? data = null;

        data = XpoDefault.Session.ExecuteQuery(selectQuery);

        if (data?.ResultSet != null && data.ResultSet[0].Rows.Any())
        {
            for (int i = 0; i < data.ResultSet[0].Rows.Count(); i++)
            {
                VorerfassungStruct item = PropertyHelper.CopyValues<VorerfassungStruct>(new VorerfassungStruct(),
                    data.ResultSet[0].Rows[i].Values);
                // The employee is not stored on the entry, so it is derived from the position.
                item.key_mitarbeiter = MitarbeiterStelle.StellenKeyToPersKey(item.fk_mastelle);

                // Takes values only from the first accounting row and then sets verteiltyp to 1;
                // entries without an accounting row keep the values read from the table.
                foreach (sal_fibuvorerfassung fibuVorerfassung in _fibuVorerfassungDao.DataVor(item.key_vorerfassung))
                {
                    item.kstkey = fibuVorerfassung.fk_kst;
                    item.fibusoll = fibuVorerfassung.fk_fibusoll;
                    item.fibuhaben = fibuVorerfassung.fk_fibuhaben;
                    item.s3key = fibuVorerfassung.fk_sicht3;
                    item.s4key = fibuVorerfassung.fk_sicht4;
                    item.verteiltyp = 1;
                    break;
                }

                result.Add(item);
            }
        }

        return result;
    }

    /// <summary>
    /// The cloned entries get consecutive keys starting at one fresh key: a start of 100 and three
    /// entries give 100, 101 and 102. Every clone is stamped with the same current time and points
    /// to the new run.
    /// </summary>
    public void CopyFrom(sal_firmaLohnlaeufe lastYearJahresAbschlusLL, sal_firmaLohnlaeufe newLL)
    {
        var date = DateTime.Now;
        var lastYearVorerf = DataFromLL(lastYearJahresAbschlusLL.key_Lohnlauf);
        var newVorerf = new List<sal_vorerfassung>(lastYearVorerf.Count);
        var startKey = GetUniqueKey();
        foreach (var vorerf in lastYearVorerf)
        {
            newVorerf.Add(new sal_vorerfassung
            {
                key_vorerfassung = startKey,
                Bezeichnung = vorerf.Bezeichnung,
                FK_Firma = vorerf.FK_Firma,
                FK_LohnLauf = newLL,
                Zusatzzeile = vorerf.Zusatzzeile,
                Zusatzzeilenull = vorerf.Zusatzzeilenull,
                ansatz = vorerf.ansatz,
                ansatz_korr = vorerf.ansatz_korr,
                ansatznull = vorerf.ansatznull,
                bearbeitetamEff = date,
                einheit = vorerf.einheit,
                einheit_korr = vorerf.einheit_korr,
                einheitnull = vorerf.einheitnull,
                fk_lohnart = vorerf.fk_lohnart,
                fk_mastelle = vorerf.fk_mastelle,
                gueltig_bis = vorerf.gueltig_bis,
                gueltig_von = vorerf.gueltig_von,
                kuerzel = vorerf.kuerzel,
                verarbeitet = vorerf.verarbeitet,
                verteiltyp = vorerf.verteiltyp,
                vortragen_bis = vorerf.vortragen_bis
            });

            startKey++;
        }

        // Saves all new entries through the default session in one call.
        XpoDefault.Session.Save(newVorerf);
    }
}
