/*
 * Numbers three custody cases from 0 to 2, with SoleCustody as the default. Two of the cases get a
 * second name. The resource keys use the prefix KonkubinatCustody_, not the type name.
 */
namespace Commons
{
    /// <summary>
    /// the type of the custody
    /// </summary>
    public enum ConcubinageCustody
    {
        [LocalizedDescription("KonkubinatCustody_SoleCustody", typeof(Properties.Resources))]
        SoleCustody = 0,

        /// <summary>
        /// ShareCustodyAndHigherIncome, value 1, is the only case without a second name.
        /// </summary>
        [LocalizedDescription("KonkubinatCustody_ShareCustodyAndHigherIncome", typeof(Properties.Resources))]
        ShareCustodyAndHigherIncome = 1,

        [LocalizedDescription("KonkubinatCustody_AdultChildAndHigherIncome", typeof(Properties.Resources))]
        AdultChildAndHigherIncome = 2,
        // the names the tax-at-source code proposer reads
        [LocalizedDescription("KonkubinatCustody_SoleCustody", typeof(Properties.Resources))]
        Has_alone_parental_authority = SoleCustody,
        [LocalizedDescription("KonkubinatCustody_AdultChildAndHigherIncome", typeof(Properties.Resources))]
        Is_adult_child_studies_higher_income = AdultChildAndHigherIncome,
    }
}
