/*
 * Builds the list of insurance items for one insurance and one LohncodePerson category.
 * GetVersicherungItems looks up the insurance history valid at Lohnlauf.Abrechnungsdatum and
 * dispatches on the category. AHV and KK items come from lohncode rows alone. SUVA/NBU, BVG/BVG2
 * and PK pair every lohncode row with every dynamic code row of the history. KTG and UVGZ items
 * come from the DynAHV rows alone. Each item carries an insurance key, a code and four Bezeichnung
 * texts, and fluent setters attach the lohncode key or the dynamic row key. The class keeps no
 * state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Commons;
using static Commons.API.Data;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using StructureMap;

namespace MIVORIO.BIZ.Manager;

[Singleton]
public class VersicherungItemManager
{
    public List<IVersicherungItem> GetVersicherungItems(int versKey, LohncodePerson lcp)
    {
        // The history is looked up for every category, but AHV and KK ignore it and use versKey
        // directly.
        var vh = VersicherungsHistory.GetActualData(versKey, Lohnlauf.Abrechnungsdatum);

        // Several categories share one query. An NBU request reads the SUVA lohncodes, and a BVG2
        // request reads the BVG lohncodes. Any other category throws NotSupportedException.
        return lcp switch
        {
            LohncodePerson.AHV => GetAHVItems(versKey),
            LohncodePerson.KK => GetKKItems(versKey),
            LohncodePerson.SUVA or LohncodePerson.NBU => GetSUVAItems(vh),
            LohncodePerson.BVG or LohncodePerson.BVG2 => GetBVGItems(vh),
            LohncodePerson.PK => GetPKItems(vh),
            LohncodePerson.KTG1 or LohncodePerson.KTG2 => GetKTGItems(vh),
            LohncodePerson.UVGZ1 or LohncodePerson.UVGZ2 => GetUVGZItems(vh),
            _ => throw new NotSupportedException($"LohncodePerson {lcp} is not supported for VersicherungItems, supperted are [AHV,KK,NBU,SUVA,BVG,BVG2,PK,KTG1/2,UVGZ1/2]")
        };
    }

    /// <summary>
    /// Produces one AHVVersItem per lohncode whose fk_lohncode is the AHV value, in ascending
    /// lohncodenr order, using the caller's versId.
    /// </summary>
    private static List<IVersicherungItem> GetAHVItems(int versId)
    {
        // The enum's integer value is formatted into the criteria string.
        var lohncodes = new XPCollection<sal_lohncodes>(XpoDefault.Session)
        {
            Criteria = CriteriaOperator.Parse($"key.fk_lohncode == {(int)LohncodePerson.AHV}")
        };
        lohncodes.Sorting.Add(new SortProperty("key.lohncodenr", DevExpress.Xpo.DB.SortingDirection.Ascending));
        // Reload runs the query with the criteria and sorting set above; items are built only
        // after this.
        lohncodes.Reload();

        var versItems = new List<IVersicherungItem>(lohncodes.Count);
        versItems.AddRange(lohncodes.Select(item =>
            new AHVVersItem(versId, item.key.lohncodenr, item.Bezeichnung0, item.Bezeichnung1, item.Bezeichnung2, item.Bezeichnung3)
                .LohnCodeKey(item.key)));

        return versItems;
    }

    /// <summary>
    /// Follows the same pattern as AHV, but filters on the KK category and builds KKVersItem
    /// objects.
    /// </summary>
    private static List<IVersicherungItem> GetKKItems(int versId)
    {
        var lohncodes = new XPCollection<sal_lohncodes>(XpoDefault.Session)
        {
            Criteria = CriteriaOperator.Parse($"key.fk_lohncode == {(int)LohncodePerson.KK}")
        };
        lohncodes.Sorting.Add(new SortProperty("key.lohncodenr", DevExpress.Xpo.DB.SortingDirection.Ascending));
        lohncodes.Reload();

        var versItems = new List<IVersicherungItem>(lohncodes.Count);

        versItems.AddRange(lohncodes.Select(item =>
            new KKVersItem(versId, item.key.lohncodenr, item.Bezeichnung0, item.Bezeichnung1, item.Bezeichnung2, item.Bezeichnung3)
                .LohnCodeKey(item.key)));

        return versItems;
    }

    /// <summary>
    /// Builds the cross product of PK lohncodes and distinct DynPK codes. For example, 2 lohncodes
    /// and 3 codes give 6 items, grouped lohncode by lohncode. The insurance key comes from
    /// hist.fk_versicherung, not from versKey. A null history yields an empty list.
    /// </summary>
    private static List<IVersicherungItem> GetPKItems(sal_versicherungenHist hist)
    {
        if (hist == null)
        {
            return [];
        }

        var lohncodes = new XPCollection<sal_lohncodes>(XpoDefault.Session)
        {
            Criteria = CriteriaOperator.Parse($"key.fk_lohncode == {(int)LohncodePerson.PK}")
        };
        lohncodes.Reload();
        lohncodes.Sorting.Add(new SortProperty("key.lohncodenr", DevExpress.Xpo.DB.SortingDirection.Ascending));

        var versItems = new List<IVersicherungItem>(lohncodes.Count);

        // Grouping by Code and taking First keeps one row per code, so duplicate codes yield one
        // item, and that row's Key_dynpk is attached. The query is deferred, so the grouping is
        // evaluated again for each lohncode in the loop.
        var dynPK = DynPK.Data(hist)
            .GroupBy(x => x.Code)
            .Select(grp => grp.First());

        foreach (var lohncode in lohncodes)
        {
            versItems.AddRange(dynPK.Select(item =>
                new PKVersItem(hist.fk_versicherung.key_versicherung,
                        item.Code, lohncode.key.lohncodenr, lohncode.Bezeichnung0, lohncode.Bezeichnung1, lohncode.Bezeichnung2, lohncode.Bezeichnung3)
                    .LohnCodeKey(lohncode.key).FkDynPk(item.Key_dynpk)
            ));
        }

        return versItems;
    }

    /// <summary>
    /// Builds the same cross product as PK, using BVG lohncodes and DynAHV rows. A null history
    /// yields an empty list.
    /// </summary>
    private static List<IVersicherungItem> GetBVGItems(sal_versicherungenHist hist)
    {
        if (hist == null)
        {
            return [];
        }

        var lohncodes = new XPCollection<sal_lohncodes>(XpoDefault.Session)
        {
            Criteria = CriteriaOperator.Or(
                    CriteriaOperator.Parse($"key.fk_lohncode == {(int)LohncodePerson.BVG}"))
        };
        lohncodes.Sorting.Add(new SortProperty("key.lohncodenr", DevExpress.Xpo.DB.SortingDirection.Ascending));
        lohncodes.Reload();

        var versItems = new List<IVersicherungItem>(lohncodes.Count);

        // Distinct compares whole rows using the row type's default equality, rather than
        // comparing by Code as the PK grouping does.
        var dynAHV = DynAHV.Data(hist)
            .Distinct();

        foreach (var lohncode in lohncodes)
        {
            versItems.AddRange(dynAHV.Select(item =>
                new BVGVersItem(hist.fk_versicherung.key_versicherung,
                        item.Code, lohncode.key.lohncodenr, lohncode.Bezeichnung0, lohncode.Bezeichnung1, lohncode.Bezeichnung2, lohncode.Bezeichnung3)
                    .LohnCodeKey(lohncode.key).FkDynAhv(item.Key_dynahv)
            ));
        }

        return versItems;
    }

    /// <summary>
    /// Serves both SUVA and NBU requests: it pairs SUVA lohncodes with DynSUVA rows and builds
    /// NBUVersItem objects linked by Key_dynsuva. A null history yields an empty list.
    /// </summary>
    private static List<IVersicherungItem> GetSUVAItems(sal_versicherungenHist hist)
    {
        if (hist == null)
        {
            return [];
        }

        var lohncodes = new XPCollection<sal_lohncodes>(XpoDefault.Session)
        {
            Criteria = CriteriaOperator.Parse($"key.fk_lohncode == {(int)LohncodePerson.SUVA}")
        };
        lohncodes.Reload();
        lohncodes.Sorting.Add(new SortProperty("key.lohncodenr", DevExpress.Xpo.DB.SortingDirection.Ascending));

        var versItems = new List<IVersicherungItem>(lohncodes.Count);

        var dynSUVA = DynSUVA.Data(hist).Distinct();

        foreach (var lohncode in lohncodes)
        {
            // NBUVersItem receives lohncodenr before item.Code, whereas the PK and BVG
            // constructors take the code first.
            versItems.AddRange(dynSUVA.Select(item =>
                new NBUVersItem(hist.fk_versicherung.key_versicherung,
                        lohncode.key.lohncodenr, item.Code, lohncode.Bezeichnung0, lohncode.Bezeichnung1, lohncode.Bezeichnung2, lohncode.Bezeichnung3)
                    .LohnCodeKey(lohncode.key).FkDynSuva(item.Key_dynsuva)
            ));
        }

        return versItems;
    }

    /// <summary>
    /// Uses no lohncode rows. Each DynAHV row becomes one KTGVersItem that takes its Zeile, Code
    /// and texts from the row itself. A null history yields an empty list.
    /// </summary>
    private static List<IVersicherungItem> GetKTGItems(sal_versicherungenHist hist)
    {
        if (hist == null)
        {
            return [];
        }

        var dynAHV = DynAHV.Data(hist);

        var versItems = new List<IVersicherungItem>(dynAHV.Count);
        versItems.AddRange(dynAHV.Select(dynAHV =>
            new KTGVersItem(hist.fk_versicherung.key_versicherung,
                    dynAHV.Zeile, dynAHV.Code, dynAHV.Bezeichnung0, dynAHV.Bezeichnung1, dynAHV.Bezeichnung2, dynAHV.Bezeichnung3)
                .FkDynAhv(dynAHV.Key_dynahv)
        ));

        return versItems;
    }

    /// <summary>
    /// Has the same shape as KTG, with one UVGZVersItem per DynAHV row of the history, linked by
    /// Key_dynahv.
    /// </summary>
    private static List<IVersicherungItem> GetUVGZItems(sal_versicherungenHist hist)
    {
        var dynAHV = DynAHV.Data(hist);
        var versItems = new List<IVersicherungItem>(dynAHV.Count);
        versItems.AddRange(dynAHV.Select(dynAHV =>
            new UVGZVersItem(hist.fk_versicherung.key_versicherung,
                    dynAHV.Zeile, dynAHV.Code, dynAHV.Bezeichnung0, dynAHV.Bezeichnung1, dynAHV.Bezeichnung2, dynAHV.Bezeichnung3)
                .FkDynAhv(dynAHV.Key_dynahv)
        ));

        return versItems;
    }

}
