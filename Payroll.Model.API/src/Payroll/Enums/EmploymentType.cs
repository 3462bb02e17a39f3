namespace Payroll.Enums
{
    /// <summary>
    /// Kind of employment; its number is the salary status key (FK_Lohnstatus) it is cast from.
    /// </summary>
    public enum EmploymentType
    {
    }
}
