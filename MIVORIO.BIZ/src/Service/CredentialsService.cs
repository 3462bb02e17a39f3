namespace MIVORIO.BIZ.Service
{
    /// <summary>
    /// Only the registries name it (BizRegistry, PayrollBiz, Services); BizRegistry sets its CredentialsConfig after
    /// building it, and no caller reads a member.
    /// </summary>
    public class CredentialsService
    {
        public CredentialsConfig CredentialsConfig { get; set; }
    }
}
