/*
 * Settings of one pain.001 payment file: its message id, whether the generator fills in the
 * control sums, and the software that wrote it (name, maker and version).
 */
namespace Payroll.Iso20022Service
{
    public class Configuration
    {
        /// <summary>
        /// The message id of the file (GrpHdr/MsgId), at most 35 characters.
        /// </summary>
        public string UniqueDocumentId { get; set; }

        /// <summary>
        /// When set, the file and each payment-info block carry the sum of their amounts (CtrlSum).
        /// </summary>
        public bool AutoCalculateControlSum { get; set; }

        public string Version { get; set; }
        public string Product { get; set; }
        public string Company { get; set; }
    }
}
