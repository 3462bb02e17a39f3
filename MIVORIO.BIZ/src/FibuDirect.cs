/*
 * Looks up a bookkeeping client by the identifier held in the given options, using its own sandbox
 * instance.
 */
namespace MIVORIO.BIZ
{
    public class FibuDirect
    {
        private readonly FibuSandbox _sandBox = new FibuSandbox();

        public TopalServerAPI.IClient GetFibuClientByGuid(TopalServerAPI.Manager manager, Model.OptionenStru optionen)
        {
            return _sandBox.GetFibuClientByGuid(manager, optionen);
        }
    }
}
