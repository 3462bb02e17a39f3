namespace Commons
{
    /// <summary>
    /// Display on payroll statements.
    /// Remark marks whether a remark is associated with a company, employee or a job.
    /// </summary>
    public enum LohnblattBemerkung
    {
        /// <summary>
        /// Decides whether a remark belongs to the company, the employee or the job. 0 is the
        /// company.
        /// </summary>
        [LocalizedDescription("LohnblattBemerkung_Firma", typeof(Properties.Resources))]
        Firma = 0,

        [LocalizedDescription("LohnblattBemerkung_Mitarbeiter", typeof(Properties.Resources))]
        Mitarbeiter = 1,

        [LocalizedDescription("LohnblattBemerkung_Stelle", typeof(Properties.Resources))]
        Stelle = 2,

        /// <summary>
        /// The job (fk_mastelle) under the name the remark code uses.
        /// </summary>
        [LocalizedDescription("LohnblattBemerkung_Stelle", typeof(Properties.Resources))]
        Mastelle = Stelle
    }
}
