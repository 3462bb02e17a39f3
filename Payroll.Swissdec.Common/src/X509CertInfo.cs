/*
 * Builds a distinguished-name style string from optional certificate subject fields in a fixed
 * order.
 */
namespace Payroll.Swissdec.Common
{
    public class X509CertInfo
    {
        public string CommonName;
        public string Organization;
        public string OrganizationUnit;
        public string Country;
        public string State;
        public string Local;
        public string Uid;
        public string BusinessCategory;

        /// <summary>
        /// Each non-null field is appended in the order CN, O, OU, L, ST, C, UID, BusinessCategory,
        /// and every part after CN is prefixed by ", ". Example: CommonName "a" and Country "CH"
        /// give "CN=a, C=CH". With CommonName null, the result starts with ", ". Empty strings are
        /// appended as they are.
        /// </summary>
        public string GetCertInfo()
        {
            string cert = "";
            if (CommonName != null)
                cert = cert + "CN=" + CommonName;
            if (Organization != null)
                cert = cert + ", O=" + Organization;
            if (OrganizationUnit != null)
                cert = cert + ", OU=" + OrganizationUnit;
            if (Local != null)
                cert = cert + ", L=" + Local;
            if (State != null)
                cert = cert + ", ST=" + State;
            if (Country != null)
                cert = cert + ", C=" + Country;
            if (Uid != null)
                cert = cert + ", UID=" + Uid;
            if (BusinessCategory != null)
                cert = cert + ", BusinessCategory=" + BusinessCategory;

            return cert;
        }
    }

}
