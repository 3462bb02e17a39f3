/*
 * A transmitter for the distributor's salary declaration service of 2020-02-20, built from one configuration.
 * The service is an outside server: nothing here connects to it or sends.
 */
namespace Payroll.Swissdec.Transmitter
{
    public class SwissdecTransmitter20200220
    {
        public SwissdecTransmitter20200220(TransmitterConfig config)
        {
            Config = config;
        }

        public TransmitterConfig Config { get; }
    }
}
