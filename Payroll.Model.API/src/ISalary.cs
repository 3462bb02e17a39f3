/*
 * A view of one salary amount for an employee and employment. It carries an accounting date,
 * optional entry and leave dates, and its accounting period and cycle.
 */
using Commons;
using System;
using MIVORIO.BIZ.SwissDecXml.Models;

namespace Payroll.Model.API
{
    public interface ISalary
    {
        DateTime AccountingDate { get; }

        int EmployeeId { get; }

        int EmploymentId { get; }

        DateTime? EmploymentEntryDate { get; }

        DateTime? EmploymentLeaveDate { get; }

        /// <summary>
        /// Only AccountingPeriod and SalaryCycle are settable; every other member is read-only.
        /// </summary>
        AccountingPeriod AccountingPeriod { get; set; }

        ISalaryCycle SalaryCycle { get; set; }

        double Amount { get; }
    }
}
