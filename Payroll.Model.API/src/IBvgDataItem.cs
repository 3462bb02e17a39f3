/*
 * Defines one detail line of a calculation record, keyed by FkLohnartId and a BvgCalculationType.
 * It carries optional monthly and yearly amounts, a factor and a day count, plus audit stamps.
 */
using Commons;
using System;
using MIVORIO.BIZ.Dao;

namespace Payroll.Model.API
{
    public interface IBvgDataItem : IModel<int>
    {
        IBvgData FkBvgdata { get; set; }
        int FkLohnartId { get; set; }
        BvgCalculationType Type { get; set; }
        double? Monthlyamount { get; set; }
        double? Yearlyamount { get; set; }
        double? Bvgfactor { get; set; }
        int? Nrdays { get; set; }
        /// <summary>
        /// Periods is plain text, and this interface puts no format on it.
        /// </summary>
        string Periods { get; set; }

        DateTime CreatedOn { get; set; }
        DateTime? UpdatedOn { get; set; }

        int? CreatedBy { get; set; }
        int? UpdatedBy { get; set; }
    }
}
