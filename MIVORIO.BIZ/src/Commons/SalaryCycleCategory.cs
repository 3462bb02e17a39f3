namespace Commons
{
    /// <summary>
    /// Kind of a payroll run, compared with the stored sal_firmaLohnlaeufe.lohnlauftyp; the ordinary
    /// monthly run is stored as 0 (Lohnlauf.LohnlaufTyp.DEFAULT).
    /// </summary>
    public enum SalaryCycleCategory
    {
        Monthly = 0
    }
}
