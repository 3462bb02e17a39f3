/*
 * Implicitly numbered 0 to 3 in order, so Debug is the default, and reordering the members
 * renumbers them.
 */
namespace Commons
{
    public enum LogLevel
    {
        Debug,
        Event,
        Changed,
        ERROR
    }
}
