/*
 * Defines a split record that ties an income amount and date to one employee and employment by id.
 * It keeps its dated income pieces as a list of items, plus audit stamps.
 */
using Commons;
using Commons.API.i18n;
using System;
using System.Collections.Generic;
using MIVORIO.BIZ.Dao;

namespace Payroll.Model.API
{
    public interface IAhvSplit : IModel<int>, I18nBemerkung
    {
        int FkEmployeeId { get; set; }

        int FkEmploymentId { get; set; }

        decimal Income { get; set; }

        DateTime Date { get; set; }

        /// <summary>
        /// Nullable, so a split can exist without an additional delivery date.
        /// </summary>
        DateTime? Additionaldeliverydate { get; set; }
        /// <summary>
        /// Each item links back to its split through its own FkAhvSplit property.
        /// </summary>
        List<IAhvSplitItem> SplitItems { get; set; }


        DateTime CreatedOn { get; set; }
        DateTime? UpdatedOn { get; set; }

        int? CreatedBy { get; set; }
        int? UpdatedBy { get; set; }
    }
}
