namespace MIVORIO.BIZ.Service
{
    /// <summary>
    /// Only the registries name it (BizRegistry, PayrollBiz, Services); no caller reads a member (a session is
    /// opened through SessionManager).
    /// </summary>
    public class LoginService
    {
    }
}
