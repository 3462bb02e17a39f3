/*
 * Container for a report export: a date and a numeric version together with the report items and
 * their labels.
 */
using System;
using System.Collections.Generic;

namespace MIVORIO.BIZ.Model
{
    public class ReportExportModel
    {
        #region Properties
        public DateTime Date { get; set; }

        public double Version { get; set; }

        public List<ReportModel> Items { get; set; }

        public List<ReportLabel> Labels { get; set; } 
        #endregion
    }
}
