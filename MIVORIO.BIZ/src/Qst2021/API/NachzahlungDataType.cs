/*
 * Marks the kind of a Nachzahlung entry: None (0) is the default value and Correction is 1, each
 * with a localized description.
 */
using Commons;
using MIVORIO.BIZ.Properties;

namespace MIVORIO.BIZ.Qst2021.API
{
    public enum NachzahlungDataType
    {
        [LocalizedDescription("NachzahlungDataType_None", typeof(Resources))]
        None,
        [LocalizedDescription("NachzahlungDataType_Correction", typeof(Resources))]
        Correction
    }
}
