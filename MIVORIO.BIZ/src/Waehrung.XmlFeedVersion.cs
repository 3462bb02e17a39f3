/*
 * Imports currency names and exchange rates from an XML feed and maintains currency records
 * (sal_waehrungen), which are deleted by setting a flag. Import reads each "devise" element and
 * passes its upper-cased code, four localized names, rate and unit to Actualize. Actualize updates
 * every record whose code matches exactly. The other members look up currencies by key, ISO code,
 * code or default flag, and format a display label as "[code] - name".
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using Commons;
using Commons.API.i18n;
using Commons.Exceptions;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using MIVORIO.BIZ.Connection;
using MIVORIO.BIZ.Model;

namespace MIVORIO.BIZ;

/// <summary>
/// Waehrung
/// </summary>
public class Waehrung : Basis
{
    /// <summary>
    /// Loads the document from the given location and processes each "devise" element in turn. Any
    /// failure, including a wrong number format, is rethrown as a ManagedException that names the
    /// currency being processed.
    /// </summary>
    public void Import(string url)
    {
        // These values are declared outside the loop and reset for each currency, so a currency
        // that lacks an element gets an empty or zero value.
        string kuerzel = string.Empty;
        string bez1 = string.Empty;
        string bez2 = string.Empty;
        string bez3 = string.Empty;
        string bez4 = string.Empty;

        double kurs = 0;
        double einheit = 0;
        try
        {
            XmlDocument document = new XmlDocument();
            // With no resolver, external resources that the document refers to are not fetched
            // while loading.
            document.XmlResolver = null;
            document.Load(url);
            foreach (XmlNode node in document.GetElementsByTagName("devise"))
            {
                kuerzel = bez1 = bez2 = bez3 = bez4 = string.Empty;
                kurs = einheit = 0;
                if (node.Attributes != null)
                {
                    // The code is taken from the element's first attribute, whatever its name.
                    kuerzel = node.Attributes[0].InnerText;
                }

                if (node["land_de"] != null)
                {
                    bez1 = node["land_de"].InnerText;
                }

                if (node["land_fr"] != null)
                {
                    bez2 = node["land_fr"].InnerText;
                }

                if (node["land_it"] != null)
                {
                    bez3 = node["land_it"].InnerText;
                }

                if (node["land_en"] != null)
                {
                    bez4 = node["land_en"].InnerText;
                }

                if (node["kurs"] != null)
                {
                    // The rate is parsed with the invariant culture, so "1.2345" reads as 1.2345
                    // regardless of the machine's locale.
                    if (!double.TryParse(node["kurs"].InnerText, NumberStyles.Any, CultureInfo.InvariantCulture,
                            out kurs))
                    {
                        throw new ManagedException(string.Format(Properties.Resources.Waehrung_Import_Falsches_Zahlenformat_in__0_,
                            kuerzel));
                    }
                }

                if (node["waehrung"] != null)
                {
                    // The unit is the first space-separated token of the currency text: "100 XYZ"
                    // yields 100. Empty text leaves the unit at 0.
                    string[] ss = node["waehrung"].InnerText.Split([" "], StringSplitOptions.RemoveEmptyEntries);
                    if (ss.GetLength(0) > 0)
                    {
                        if (!double.TryParse(ss[0], NumberStyles.Any, CultureInfo.InvariantCulture, out einheit))
                        {
                            throw new ManagedException(string.Format(
                                Properties.Resources.Waehrung_Import_Falsches_Zahlenformat_in__0_,
                                kuerzel));
                        }
                    }

                    // Records are updated only for elements that have a currency child; elements
                    // without one are read but skipped.
                    Actualize(kuerzel.ToUpper(), bez1, bez2, bez3, bez4, kurs, einheit);
                }
            }
        }
        catch (Exception ex)
        {
            throw new ManagedException(string.Format(Properties.Resources.Waehrung_Import_Fehler_in__0___1_,
                kuerzel, ex.Message, ex.InnerException?.Message));
        }
    }

    /// <summary>
    /// Clears the default flag on the loaded records but does not save; the caller must commit
    /// through the same session.
    /// </summary>
    public void ResetVorgabe(Session session)
    {
        GetList(session).ForEach(x => x.Vorgabe = false);
    }

    public List<sal_waehrungen> GetList(Session session)
    {
        var collection = new XPCollection<sal_waehrungen>(session)
        {
            Criteria = CriteriaOperator.Parse("deleted = 0")
        };

        return collection.ToList();
    }

    public sal_waehrungen ByPk(Session session, int pk)
    {
        return session.GetObjectByKey<sal_waehrungen>(pk);
    }

    /// <summary>
    /// Deleting only sets the deleted flag and saves. An unknown key does nothing.
    /// </summary>
    public void Delete(int pk)
    {
        using var session = new Session();
        var currency = ByPk(session, pk);
        if (currency == null)
        {
            return;
        }

        currency.deleted = true;
        currency.Save();
    }

    /// <summary>
    /// Lists currencies that are not deleted. Removing an item from the returned collection deletes
    /// that record.
    /// </summary>
    public XPCollection<sal_waehrungen> Data()
    {
        XPCollection<sal_waehrungen> result = new XPCollection<sal_waehrungen>(XpoDefault.Session)
        {
            Criteria = CriteriaOperator.Parse("deleted = 0"),
            DeleteObjectOnRemove = true
        };
        
        result.Reload();

        return result;
    }

    /// <summary>
    /// Unlike the list methods, this lookup does not skip deleted records. SingleOrDefault throws
    /// if more than one record has the ISO code.
    /// </summary>
    public virtual sal_waehrungen ByISOCode(string code)
    {
        XPCollection<sal_waehrungen> cw = new XPCollection<sal_waehrungen>(XpoDefault.Session)
        {
            Criteria = CriteriaOperator.Parse("isocode == ?", code)
        };

        cw.Reload();
        return cw.SingleOrDefault();
    }

    /// <summary>
    /// Compares both sides in upper case, so the match ignores case. Returns the first match, or -1
    /// when there is none.
    /// </summary>
    public static int GetKeyFromKuerzel(string Code)
    {
        XPCollection<sal_waehrungen> cw = new XPCollection<sal_waehrungen>(XpoDefault.Session)
        {
            Criteria = CriteriaOperator.Parse("Upper(kuerzel) = ?", Code.ToUpper())
        };

        cw.Reload();
        return cw.FirstOrDefault()?.key_waehrung ?? -1;
    }

    /// <summary>
    /// Returns the first currency flagged as default, or -1 when there is none.
    /// </summary>
    public static int GetVorgabe()
    {
        XPCollection<sal_waehrungen> cw = new XPCollection<sal_waehrungen>(XpoDefault.Session)
        {
            Criteria = CriteriaOperator.Parse("Vorgabe == true")
        };

        cw.Reload();
        return cw.FirstOrDefault()?.key_waehrung ?? -1;
    }

    /// <summary>
    /// The code must match exactly, and Import passes it in upper case. Each matching record is
    /// overwritten and saved, and a code with no matching record creates nothing.
    /// </summary>
    public static void Actualize(string code, string bez1, string bez2, string bez3, string bez4, double kurs, double einheit)
    {
        XPCollection<sal_waehrungen> cw = new XPCollection<sal_waehrungen>(XpoDefault.Session)
        {
            Criteria = CriteriaOperator.Parse("kuerzel == ?", code)
        };

        cw.Reload();

        foreach (var w in cw)
        {
            w.Kurs = kurs;
            w.bezeichnung0 = bez1;
            w.bezeichnung1 = bez2;
            w.bezeichnung2 = bez3;
            w.bezeichnung3 = bez4;
            w.Einheit = einheit;
            w.Save();
        }
    }

    /// <summary>
    /// Includes deleted records and keys each record by its primary key.
    /// </summary>
    public static Dictionary<int, sal_waehrungen> Mappings(Session session)
    {
        XPCollection<sal_waehrungen> xpSal_w = new XPCollection<sal_waehrungen>(session);
        xpSal_w.Reload();

        return xpSal_w.ToDictionary(x => x.key_waehrung);
    }

    public static sal_waehrungen? Data(int? key)
    {
        return XpoDefault.Session.GetObjectByKey<sal_waehrungen>(key);
    }

    /// <summary>
    /// A null key returns an empty string without calling render. Otherwise render receives the
    /// record, which is null when the key is unknown.
    /// </summary>
    public static string Bezeichnung(int? key, Func<sal_waehrungen, string> render)
    {
        if (key != null)
        { 
            int valueOrDefault = key.GetValueOrDefault();
            if (key != null)
            {
                return render(Data(valueOrDefault));
            }
        }

        return string.Empty;
    }

    public static string Bezeichnung(int? key)
    {
        return Bezeichnung(Data(key));
    }

    /// <summary>
    /// A null currency or an empty code gives an empty string.
    /// </summary>
    public static string Bezeichnung(sal_waehrungen waehrung)
    {

        if (!string.IsNullOrEmpty(waehrung?.kuerzel))
        {
            return "[" + waehrung.kuerzel.SecureTrim() + "] - " +
                   I18nUtils.GetBezeichnung(waehrung);
        }

        return string.Empty;
    }

    /// <summary>
    /// Uses the same scheme as the pre-entry keys: the DBHelper key when given, otherwise the
    /// highest currency key plus one.
    /// </summary>
    public override int GetUniqueKey(Session? session = null)
    {
        session ??= XpoDefault.Session;

        int UNIQUEKey = -1;

        UNIQUEKey = DBHelper.GetUNIQUEKey("sal_waehrungen");

        if (UNIQUEKey == -1)
        {
            UNIQUEKey = new XPQuery<sal_waehrungen>(session).Max(t => t.key_waehrung) + 1;
        }

        return UNIQUEKey;
    }
}
