/*
 * Declares two choices, AUTOMATIC and MANUAL, for a proxy type.
 */
namespace MIVORIO.BIZ.Elm
{
    public enum ProxyType
    {
        AUTOMATIC,

        MANUAL
    }
}
