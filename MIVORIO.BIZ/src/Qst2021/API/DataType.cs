/*
 * Kind of QST entry data. Final aliases MonthlyData, both 0, so they compare equal. Transient is 2
 * and has no localized description.
 */
using Commons;
using MIVORIO.BIZ.Properties;

namespace MIVORIO.BIZ.Qst2021.API
{
    public enum DataType
    {
        [LocalizedDescription("DataType_MonthlyData", typeof(Resources))]
        MonthlyData,
        [LocalizedDescription("DataType_Nachzahlung", typeof(Resources))]
        Nachzahlung,
        Transient,
        Final = MonthlyData
    }
}
