namespace MIVORIO.BIZ
{
    /// <summary>
    /// Only the registries name it (BizRegistry, PayrollBiz, SimpleDaoRegistry); no caller reads a member.
    /// </summary>
    public class TaskNotification
    {
    }
}
