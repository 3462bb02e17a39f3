namespace Commons
{
    /// <summary>
    /// Subtype of a BVG mutation, stored as a number in sal_ema.Subtype. The code gives no numbers,
    /// so the members are numbered in the order the EMA export lists them, and MonthlySalary after
    /// them. ChangeOfDegreeOfEmployment is another name of Beschaeftigungsgrad (a workload change).
    /// </summary>
    public enum BVGMutationType
    {
        Versicherungsrelevante_Pat_Abwesenheit,
        Jahreslohnsumme,
        Beschaeftigungsgrad,
        LPP_Code,
        Adresse,
        MonthlySalary,
        ChangeOfDegreeOfEmployment = Beschaeftigungsgrad
    }
}
