/*
 * Defines a dated calculation record for one employee, with an optional calculation date, forecast
 * and value. It also carries a sent flag, audit stamps and a list of detail items.
 */
using Commons;
using System;
using System.Collections.Generic;
using MIVORIO.BIZ.Dao;

namespace Payroll.Model.API
{
    public interface IBvgData : IModel<int>
    {
        int FkMitarbeiterId { get; set; }
        DateTime Date { get; set; }
        DateTime? Calcdate { get; set; }
        /// <summary>
        /// Forecast and Value are nullable, so a record may exist before either is known.
        /// </summary>
        double? Forecast { get; set; }
        double? Value { get; set; }

        DateTime CreatedOn { get; set; }
        DateTime? UpdatedOn { get; set; }

        int? CreatedBy { get; set; }
        int? UpdatedBy { get; set; }

        bool Sent { get; set; }
        /// <summary>
        /// Each item refers back to this record through FkBvgdata.
        /// </summary>
        List<IBvgDataItem> DataItems { get; set; }
    }
}
