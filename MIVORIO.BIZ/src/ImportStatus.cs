/*
 * Result of a report import: its outcome state, the imported version and a message.
 */
namespace MIVORIO.BIZ
{
    public class ImportStatus
    {
        public State Successful { get; set; }
        public double Version { get; set; }
        public string Message { get; set; }
        public enum State { SUCCESSFUL, ERROR,SKIP}
    }
}
