namespace MIVORIO.BIZ
{
    /// <summary>
    /// Which precondition RWManager.IsKontierungPossible checks for a step of the posting wizard.
    /// </summary>
    public enum RWWizardPruefung
    {
        Bewegungsdaten,
        Kontierungsloa,
        Ausstehend,
        Loakonto,
        TopalZwingend
    }
}
