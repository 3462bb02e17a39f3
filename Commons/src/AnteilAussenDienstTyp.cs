/*
 * Three ways of setting the field-service share, each with a localized description; the later
 * names are aliases that share those numbers, so they are the same values.
 */
using Commons.Properties;

namespace Commons
{
    public enum AnteilAussenDienstTyp
    {
        [LocalizedDescription("AnteilAussenDienstTyp_Effektiv", typeof(Resources))]
        Effektiv = 1,
        [LocalizedDescription("AnteilAussenDienstTyp_PauschalNachFkBerufsGruppe", typeof(Resources))]
        PauschalNachFkBerufsGruppe = 2,
        [LocalizedDescription("AnteilAussenDienstTyp_Pauschal_VorabbescheidKt", typeof(Resources))]
        Pauschal_VorabbescheidKt = 3,

        // the names the NLA code uses; Pauschal is the type with the canton's approval (date, canton)
        [LocalizedDescription("AnteilAussenDienstTyp_PauschalNachFkBerufsGruppe", typeof(Resources))]
        PausschalBerufsgruppe = PauschalNachFkBerufsGruppe,
        /// <summary>
        /// Pauschal and PausschalVorabbescheid both equal 3, so a switch may name only one of the
        /// three for that value.
        /// </summary>
        [LocalizedDescription("AnteilAussenDienstTyp_Pauschal_VorabbescheidKt", typeof(Resources))]
        PausschalVorabbescheid = Pauschal_VorabbescheidKt,
        [LocalizedDescription("AnteilAussenDienstTyp_Pauschal_VorabbescheidKt", typeof(Resources))]
        Pauschal = Pauschal_VorabbescheidKt
    }
}
