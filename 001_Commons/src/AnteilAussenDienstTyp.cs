using Commons.Properties;

namespace Commons
{
    /// <summary>
    /// The values start at 1, so a default(AnteilAussenDienstTyp) of 0 matches no member.
    /// </summary>
    public enum AnteilAussenDienstTyp
    {
        [LocalizedDescription("AnteilAussenDienstTyp_Effektiv", typeof(Resources))]
        Effektiv = 1,
        [LocalizedDescription("AnteilAussenDienstTyp_PauschalNachFkBerufsGruppe", typeof(Resources))]
        PauschalNachFkBerufsGruppe = 2,
        [LocalizedDescription("AnteilAussenDienstTyp_Pauschal_VorabbescheidKt", typeof(Resources))]
        Pauschal_VorabbescheidKt = 3
    }
}
