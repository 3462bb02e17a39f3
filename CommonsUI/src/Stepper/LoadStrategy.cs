/*
 * Chooses whether a stepper opens at its first page or its last stored page.
 */
namespace CommonsUI.Stepper
{
    public enum LoadStrategy
    {
        FIRSTPAGE,
        LAST_STORED_PAGE
    }
}
