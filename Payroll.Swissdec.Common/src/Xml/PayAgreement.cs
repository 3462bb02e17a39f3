/*
 * The values of the company's pay agreement (Statistic/PayAgreement) that the wage statistics report; the
 * statistic builder reads the one that matches the company's agreement.
 */
namespace Obbenix.Payroll.Swissdec.Xml
{
    public class PayAgreement
    {
        public string CLA_Association => "CLA-Association";

        public string CLA_BusinessOrGovernment => "CLA-BusinessOrGovernment";

        public string CollectiveContractOutside_CLA => "CollectiveContractOutside-CLA";

        public string IndividualContract => "IndividualContract";
    }
}
