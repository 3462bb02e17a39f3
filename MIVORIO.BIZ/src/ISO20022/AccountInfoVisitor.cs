/*
 * Builds the creditor-agent (CdtrAgt) XML element of a credit transfer for each kind of account
 * info, acting as the visitor IsoXmlModel passes to an account info's Accept. Both BIC variants
 * produce the same CdtrAgt/FinInstnId/BIC shape, while clearing accounts put the number under
 * ClrSysMmbId instead.
 */
using NLog;
using Payroll.Serializers.API;
using Payroll.Serializers.Xml;

namespace MIVORIO.BIZ.ISO20022
{
    internal class AccountInfoVisitor : IAccountInfoVisitor
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        public IModelEntry Visit(IsoModel.BicAccountInfo accountInfo)
        {
            Logger.Debug("Adding BIC Account..");
            var identification = accountInfo.Identification;
            return new XMLEntry(@"CdtrAgt")
                    .AddChild(new XMLEntry(@"FinInstnId")
                        .AddChild(new XMLValueEntry(@"BIC", identification.ClearingOrBIC)));
        }

        /// <summary>
        /// Gives the same output as the BicAccountInfo overload; only the input type differs.
        /// </summary>
        public IModelEntry Visit(IsoModel.BicAccountAuslandNonEurInfo accountInfo)
        {
            Logger.Debug("Adding BIC Account..");
            var identification = accountInfo.Identification;
            return new XMLEntry(@"CdtrAgt")
                    .AddChild(new XMLEntry(@"FinInstnId")
                    .AddChild(new XMLValueEntry(@"BIC", identification.ClearingOrBIC)));
        }

        /// <summary>
        /// Nests the fixed code "CHBCC" under ClrSysId and the account's ClearingOrBIC as MmbId, so
        /// no BIC element is written for this kind.
        /// </summary>
        public IModelEntry Visit(IsoModel.ClearingAccountInfo accountInfo)
        {
            Logger.Debug("Adding Clearing Account..");
            return new XMLEntry(@"CdtrAgt")
                .AddChild(
                    new XMLEntry(@"FinInstnId")
                    .AddChild(new XMLEntry(@"ClrSysMmbId")
                        .AddChild(new XMLEntry(@"ClrSysId")
                        .AddChild(new XMLValueEntry(@"Cd", "CHBCC")))
                        .AddChild(new XMLValueEntry(@"MmbId", accountInfo.Identification.ClearingOrBIC))));
        }
    }
}
