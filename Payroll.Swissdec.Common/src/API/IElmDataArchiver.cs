/*
 * Keeps the four forms of one salary declaration message (signed and encrypted, outgoing and incoming) under its
 * message id and the transmitter environment (the configured type number) that sent it.
 */
namespace Payroll.Swissdec.API
{
    public interface IElmDataArchiver
    {
        void SetOutSigned(string msgId, int environment, string data);

        void SetOutEncrypted(string msgId, int environment, string data);

        void SetInSigned(string msgId, int environment, string data);

        void SetInEncrypted(string msgId, int environment, string data);
    }
}
