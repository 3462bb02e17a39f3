/*
 * Plain data for employment history: WorkingPeriods groups EmploymentPeriod entries under one
 * employee id, each with a start and an optional end.
 */
using System;
using System.Collections.Generic;

namespace MIVORIO.BIZ.Model
{
    public class WorkingPeriods
    {
        public int EmployeeId { get; set; }

        public List<EmploymentPeriod> EmploymentPeriods { get; set; }= new List<EmploymentPeriod>();
    }

    public class EmploymentPeriod
    {
        public override string ToString()
        {
            // A null To formats as empty text, so an open-ended period prints with nothing after
            // the dash.
            return $"EmploymentPeriod:{From:dd.MM.yyyy} - {To:dd.MM.yyyy}";
        }
        public int EmployeeId { get; set; }

        public int EmploymentId { get; set; }

        public DateTime From { get; set; }

        public DateTime? To { get; set; }
    }
}
