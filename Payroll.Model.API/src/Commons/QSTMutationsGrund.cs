namespace Commons
{
    /// <summary>
    /// Reason of a tax-at-source entry, withdrawal or change; its number is the stored reason key.
    /// </summary>
    public enum QSTMutationsGrund
    {
        EinstiegImLaufesJahrGemassEinwandsrecht,
        BeendigungNachfrist,
        AustrittImLaufenedenJahrVorFernsehsaison,
        AustrittImLaufesJahrGemassEinwandsrecht,
        ZivilstandAenderungImLaufenedenJahr,
        KinderzahlAenderungImLaufenedenJahr,
        UebergangAusGesetzlichenGrunden2StuBei1Erwachsener,
        UebergangAusGesetzlichenGrunden1StuBei2Erwachsener,
        UebergangAusGesetzlichenGrunden3StuBei1Erwachsener,
        UebergangAusGesetzlichenGrunden4StuBei2Erwachsener,
        ErwachseneHatLohnsteuerVerheiratetGratis,
        BerufswechselImLaufendenJahr
    }
}
