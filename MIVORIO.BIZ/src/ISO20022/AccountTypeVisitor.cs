/*
 * Produces the Id element of an account for IsoXmlModel: an IBAN is written directly as IBAN,
 * while a post or bank account number goes under Othr/Id.
 */
using NLog;
using Payroll.Serializers.API;
using Payroll.Serializers.Xml;

namespace MIVORIO.BIZ.ISO20022
{
    internal class AccountTypeVisitor : IAccountTypeVisitor
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        public IModelEntry Visit(IsoModel.IBAN account)
        {
            Logger.Debug("Adding IBAN Account..");

            return new XMLEntry(@"Id").AddChild(new XMLValueEntry(@"IBAN", account.AccountNr));
        }

        public IModelEntry Visit(IsoModel.PostOrBank account)
        {
            Logger.Debug("Adding Post or Bank Account..");
            return new XMLEntry(@"Id").AddChild(new XMLEntry(@"Othr").AddChild(new XMLValueEntry(@"Id", account.AccountNr)));
        }
    }
}
