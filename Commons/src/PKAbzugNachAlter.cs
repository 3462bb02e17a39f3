/*
 * Kein is 0 and the default, Monatsbemessung is 1, and Jahresbemessung is 2.
 */
namespace Commons
{
    public enum PKAbzugNachAlter
    {
        Kein = 0,
        Monatsbemessung = 1,
        Jahresbemessung = 2
    }
}
