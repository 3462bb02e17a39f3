/*
 * Defines one dated income portion of a split. It holds a reference back to its parent split, plus
 * audit stamps.
 */
using System;
using MIVORIO.BIZ.Dao;

namespace Payroll.Model.API
{
    public interface IAhvSplitItem : IModel<int>
    {
        IAhvSplit FkAhvSplit { get; set; }
        DateTime Date { get; set; }
        decimal Income { get; set; }

        DateTime CreatedOn { get; set; }
        DateTime? UpdatedOn { get; set; }

        int? CreatedBy { get; set; }
        int? UpdatedBy { get; set; }
    }
}
