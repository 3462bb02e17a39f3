namespace Payroll.Enums
{
    /// <summary>
    /// Fixed (steady) or flexible (unsteady) working time of an employment.
    /// </summary>
    public enum WorkingType
    {
        Fixed,
        Flexible
    }
}
