using Commons.Properties;

namespace Commons
{
    /// <summary>
    /// Monatlich is 0 and Jährlich is 2; the value 1 is unused.
    /// </summary>
    public enum AHVFreiGrenzeTyp
    {
        [LocalizedDescription("AHVFreiGrenzeTyp_Monatlich", typeof(Resources))]
        Monatlich = 0,
        [LocalizedDescription("AHVFreiGrenzeTyp_Jährlich", typeof(Resources))]
        Jährlich = 2,
        // The payroll reads the two models by their first letters: M (monthly) and W (yearly).
        [LocalizedDescription("AHVFreiGrenzeTyp_Monatlich", typeof(Resources))]
        M = Monatlich,
        [LocalizedDescription("AHVFreiGrenzeTyp_Jährlich", typeof(Resources))]
        W = Jährlich,
    }
}
