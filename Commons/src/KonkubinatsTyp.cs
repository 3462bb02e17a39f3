/*
 * Repeats ConcubinageCustody's three members and values 0 to 2 under KonkubinatsTyp_ keys, without
 * aliases. The two are separate types, so moving a value from one to the other needs an int cast.
 */
namespace Commons
{
    /// <summary>
    /// the type of the custody
    /// </summary>
    public enum KonkubinatsTyp
    {
        [LocalizedDescription("KonkubinatsTyp_SoleCustody", typeof(Properties.Resources))]
        SoleCustody = 0,

        [LocalizedDescription("KonkubinatsTyp_ShareCustodyAndHigherIncome", typeof(Properties.Resources))]
        ShareCustodyAndHigherIncome = 1,

        [LocalizedDescription("KonkubinatsTyp_AdultChildAndHigherIncome", typeof(Properties.Resources))]
        AdultChildAndHigherIncome = 2
    }
}
