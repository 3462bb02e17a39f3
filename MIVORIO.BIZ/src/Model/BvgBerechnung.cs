/*
 * Builds one BVG calculation line per employee position and wage type from a raw query row. Each
 * value is read through a map from column name to index in that row. A missing column name or a
 * value of another boxed type makes the row constructor fail. Two instances count as equal when
 * they share a wage type and an employee position, so a hash set or dictionary keeps one line per
 * pair. Periods, MonthAmount, YearAmount and SvTage are not read from the row and have to be set
 * afterwards.
 */
using DevExpress.Xpo.DB;
using Commons;
using Commons.API.i18n;
using StructureMap;
using MIVORIO.BIZ;
using System;
using System.Collections.Generic;
using System.Xml.XPath;

namespace MIVORIO.BIZ.Model;

public class BvgBerechnung : I18nBezeichnung
{
    /// <summary>
    /// Starts as an empty list so callers can add ranges without a null check.
    /// </summary>
    public List<IRange<DateTime>> Periods { get; set; } = [];

    public BvgBerechnung()
    {
        
    }

    /// <summary>
    /// Each field is taken from the column whose index columnNames gives. The casts unbox directly,
    /// so the query must return exactly the types cast here.
    /// </summary>
    public BvgBerechnung(SelectStatementResultRow row, IReadOnlyDictionary<String, Int32> columnNames)
    {
        KeyJahr = (Int32)row.Values[columnNames["KeyJahr"]];
        Einheit = (Double)row.Values[columnNames["Einheit"]];
        Ansatz = (Double)row.Values[columnNames["Ansatz"]];
        Betrag = (Double)row.Values[columnNames["Betrag"]];
        KeyLohnart = (Int32)row.Values[columnNames["KeyLohnart"]];
        Bezeichnung0 = (String)row.Values[columnNames["Bezeichnung0"]];
        Bezeichnung1 = (String)row.Values[columnNames["Bezeichnung1"]];
        Bezeichnung2 = (String)row.Values[columnNames["Bezeichnung2"]];
        Bezeichnung3 = (String)row.Values[columnNames["Bezeichnung3"]];
        // The flag is stored as an integer. Any value other than 0 gives true, so both 1 and 2
        // mean true.
        IsBvgPflichtig = Convert.ToBoolean((Int32)row.Values[columnNames["IsBvgPflichtig"]]);
        // Only the value 1 selects RÜCKWIRKEND. Every other value, such as 0 or 2, falls back to
        // VORAUSSICHTLICH.
        Typ = (Int32)row.Values[columnNames["IsBvgRückwirkend"]] is 1 ? BvgCalculationType.RÜCKWIRKEND : BvgCalculationType.VORAUSSICHTLICH;
        BVGFaktor = Convert.ToDouble(row.Values[columnNames["BvgFaktor"]]);
        KeyMitarbeiter = (Int32)row.Values[columnNames["KeyMitarbeiter"]];
        Name = (String)row.Values[columnNames["Name"]];
        Vorname = (String)row.Values[columnNames["Vorname"]];
        PersNr = (String)row.Values[columnNames["PersNr"]];
        KeyMitarbeiterStelle = (Int32)row.Values[columnNames["KeyMitarbeiterStelle"]];
        Eintritt = (DateTime?)row.Values[columnNames["Eintritt"]];
        Austritt = (DateTime?)row.Values[columnNames["Austritt"]];
        Lohnstatus = (Lohnstatus)row.Values[columnNames["Lohnstatus"]];
        KeyLohnlauf = (Int32)row.Values[columnNames["KeyLohnlauf"]];
        Abrechnungsdatum = (DateTime)row.Values[columnNames["Abrechnungsdatum"]];
    }

    public Int32 KeyJahr { get; set; }

    public Double Einheit { get; set; }

    public Double Ansatz { get; set; }

    public Double Betrag { get; set; }

    public Int32 KeyLohnart { get; set; }

    public String Bezeichnung0 { get; set; }

    public String Bezeichnung1 { get; set; }

    public String Bezeichnung2 { get; set; }

    public String Bezeichnung3 { get; set; }

    public Boolean IsBvgPflichtig { get; set; }

    public BvgCalculationType Typ { get; set; }

    public Double? BVGFaktor { get; set; }

    public Int32 KeyMitarbeiter { get; set; }

    public String Name { get; set; }

    public String Vorname { get; set; }

    public String PersNr { get; set; }

    public Int32 KeyMitarbeiterStelle { get; set; }

    public DateTime? Eintritt { get; set; }

    public DateTime? Austritt { get; set; }

    public Lohnstatus Lohnstatus { get; set; }

    public Int32 KeyLohnlauf { get; set; }

    public DateTime Abrechnungsdatum { get; set; }

    /// <summary>
    /// Nullable, unlike YearAmount, so "not yet computed" can be told apart from a real zero.
    /// </summary>
    public Double? MonthAmount { get; set; }

    public Double YearAmount { get; set; }

    public Int32 SvTage { get; set; }

    /// <summary>
    /// Identity is the pair of KeyLohnart and KeyMitarbeiterStelle. Year, amounts and employee data
    /// are ignored, so lines from different years for the same pair compare equal.
    /// </summary>
    public override Boolean Equals(Object obj)
    {
        if(obj is not null && KeyLohnart.Equals(((BvgBerechnung)obj).KeyLohnart))
        {
            return KeyMitarbeiterStelle.Equals(((BvgBerechnung)obj).KeyMitarbeiterStelle);
        }

        return false;
    }

    public override Int32 GetHashCode()
    {
        // XORs the same two keys that Equals compares, so equal objects always hash alike.
        return KeyLohnart.GetHashCode() ^ KeyMitarbeiterStelle.GetHashCode();
    }

    public override String ToString()
    {
        return String.Format("BvgBerechnung[KeyJahr:{0}, KeyLohnart:{1}, Betrag:{2},KeyMitarbeiter:{3} ]", KeyJahr, KeyLohnart, Betrag, KeyMitarbeiter);
    }
}
