using System;

namespace Commons
{
    /// <summary>
    /// The institutions of a Swissdec declaration, stored as a bit mask in sal_ELMResult.VersicherungsTyp.
    /// The code gives no numbers, so each member takes the next bit in the order the code first
    /// names them.
    /// </summary>
    [Flags]
    public enum SwissdecAuswahl
    {
        [LocalizedDescription("SwissdecAuswahl_QST", typeof(Properties.Resources))]
        QST = 1,
        StratSpezial = 2,
        [LocalizedDescription("SwissdecAuswahl_AHV", typeof(Properties.Resources))]
        AHVIV = 4,
        ALV = 8,
        [LocalizedDescription("SwissdecAuswahl_KTG", typeof(Properties.Resources))]
        KTG = 16,
        [LocalizedDescription("SwissdecAuswahl_UVG", typeof(Properties.Resources))]
        UVG = 32,
        [LocalizedDescription("SwissdecAuswahl_UVGZ", typeof(Properties.Resources))]
        UVGZusatz = 64,
        [LocalizedDescription("SwissdecAuswahl_STEUER", typeof(Properties.Resources))]
        Steuer = 128,
        [LocalizedDescription("SwissdecAuswahl_STATISTIK", typeof(Properties.Resources))]
        STAT = 256,
        QSTGrenzgaenger = 512,
        [LocalizedDescription("SwissdecAuswahl_BVG", typeof(Properties.Resources))]
        BVG = 1024
    }
}
