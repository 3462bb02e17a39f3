namespace Commons
{
    /// <summary>
    /// Civil status of an employee; its number is the stored civil status key.
    /// </summary>
    public enum Zivilstand
    {
        Ledig,
        Verheiratet,
        Geschieden,
        Verwitwet,
        Eingetragene_Partnerschaft,
        Partnerschaft_Aufgehoben,
        Partnerschaft_Aufgeloest,
        Verstorben,
        Union_Civile_Separee,
        Unbekannt,
        // The names ZivilStand (004) uses: the same states under another spelling are aliases; the others
        // follow Unbekannt in the order that code names them.
        ledig = Ledig,
        verheiratet = Verheiratet,
        getrennt = 10,
        geschieden = Geschieden,
        verwitwet = Verwitwet,
        PartnerschaftAktiv = Eingetragene_Partnerschaft,
        PartnerschaftAufgeloest = Partnerschaft_Aufgeloest,
        PartnerschaftVerstorben = 11,
        PartnerschaftVerschollen = 12,
        // The English names the employee validator uses.
        Single = Ledig,
        Seperated = getrennt,
        Divorced = Geschieden,
        Widowed = Verwitwet
    }
}
