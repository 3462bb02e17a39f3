namespace MIVORIO.BIZ.Service
{
    /// <summary>
    /// Only the registries name it (BizRegistry, PayrollBiz); no caller reads a member.
    /// </summary>
    public class VersicherungsService
    {
    }
}
