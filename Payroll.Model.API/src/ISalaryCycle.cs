using Commons;
using System;

namespace Payroll.Model.API
{
    /// <summary>
    /// Payroll run identified by its accounting date.
    /// </summary>
    public interface ISalaryCycle
    {
        int Id { get; set; }

        DateTime AccountingDate { get; set; }

        // ist wegen dem Monat im Februar so gedacht um zu wissen in welcher Zahlperiode letzter Tag
        // des Februars ist - kann man dann bei Berechnungen so compaeren aber auch besser
        // erkennen bei Berichten
        int SortKey { get; set; }
    }
}
