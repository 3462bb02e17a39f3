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
        Unbekannt
    }
}
