/*
 * Holds one wage type's values for a year as twelve monthly SalaryItem slots, under an owner of
 * type T. The non-generic base carries only Code, so rows of either owner can be handled together.
 * The generic class adds the row flags, the month slots, a deep copy of those slots and a yearly
 * total that skips empty months.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Payroll.DataAccess.Reports.DataProviders.Lohnkonto.Model;

/// <summary>
/// A salary code row of either owner, as the reports sort the rows: by their wage type number, Code.
/// </summary>
public abstract class SalaryCode
{
    public string Code { get; set; }
}

/// <summary>
/// Its constructors are internal, so only types in the same assembly can derive from it.
/// </summary>
public abstract class SalaryCode<T> : SalaryCode
{
    internal SalaryCode()
    {
    }

    /// <summary>
    /// Scalars and Parent are assigned directly, while each month that is not null gets a new
    /// SalaryItem; changing a month on the copy leaves the source untouched, and null months stay
    /// null.
    /// </summary>
    internal SalaryCode(SalaryCode<T> source)
    {
        Parent = source.Parent;
        Id = source.Id;
        SalaryYear = source.SalaryYear;
        Gender = source.Gender;
        InsuranceCode = source.InsuranceCode;
        Description = source.Description;
        IsAlwaysVisible = source.IsAlwaysVisible;
        IsInvisible = source.IsInvisible;
        IsBase = source.IsBase;
        IsAuxiliary = source.IsAuxiliary;
        YearlyOverviewType = source.YearlyOverviewType;
        IsExcess = source.IsExcess;
        Code = source.Code;
        Insurance = source.Insurance;
        WageStatement = source.WageStatement;

        if (source.January != null)
        {
            January = new SalaryItem(source.January);
        }

        if (source.February != null)
        {
            February = new SalaryItem(source.February);
        }

        if (source.March != null)
        {
            March = new SalaryItem(source.March);
        }

        if (source.April != null)
        {
            April = new SalaryItem(source.April);
        }

        if (source.May != null)
        {
            May = new SalaryItem(source.May);
        }

        if (source.June != null)
        {
            June = new SalaryItem(source.June);
        }

        if (source.July != null)
        {
            July = new SalaryItem(source.July);
        }

        if (source.August != null)
        {
            August = new SalaryItem(source.August);
        }

        if (source.September != null)
        {
            September = new SalaryItem(source.September);
        }

        if (source.October != null)
        {
            October = new SalaryItem(source.October);
        }

        if (source.November != null)
        {
            November = new SalaryItem(source.November);
        }

        if (source.December != null)
        {
            December = new SalaryItem(source.December);
        }
    }

    /// <summary>
    /// XmlSerializer skips Parent, so a row read back from XML has no owner until one is set.
    /// </summary>
    [XmlIgnore]
    public T Parent { get; set; }
    public int Id { get; set; }
    public int SalaryYear { get; set; }
    public string InsuranceCode { get; set; }
    public string Description { get; set; }
    public string Gender { get; set; }
    public bool IsAlwaysVisible { get; set; }
    public bool IsInvisible { get; set; }
    public bool IsBase { get; set; }
    public bool IsAuxiliary { get; set; }
    public int? YearlyOverviewType { get; set; }
    public bool IsExcess { get; set; }
    public int? Insurance { get; set; }
    public string WageStatement { get; set; }
    public SalaryItem January { get; set; }
    public SalaryItem February { get; set; }
    public SalaryItem March { get; set; }
    public SalaryItem April { get; set; }
    public SalaryItem May { get; set; }
    public SalaryItem June { get; set; }
    public SalaryItem July { get; set; }
    public SalaryItem August { get; set; }
    public SalaryItem September { get; set; }
    public SalaryItem October { get; set; }
    public SalaryItem November { get; set; }
    public SalaryItem December { get; set; }

    /// <summary>
    /// Months that are null or have a null Amount are dropped before adding. For example, January
    /// 100 and February with a null Amount, all other months null, gives 100. A row with no amounts
    /// gives 0, not null.
    /// </summary>
    public double? Sum
    {
        get { return SalaryItemsAsList().Where(x => x?.Amount != null).Sum(x => x.Amount); }
    }

    /// <summary>
    /// Returns a new list that always has twelve entries in calendar order, with January at index
    /// 0. Entries can be null, and replacing one in the list does not change the property.
    /// </summary>
    public List<SalaryItem> SalaryItemsAsList()
    {
        return new List<SalaryItem>
        {
            January, February, March,
            April, May, June,
            July, August, September,
            October, November, December
        };
    }
}
