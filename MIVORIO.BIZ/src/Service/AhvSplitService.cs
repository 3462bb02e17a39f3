namespace MIVORIO.BIZ.Service
{
    /// <summary>
    /// Only the registries name it (BizRegistry, PayrollBiz); no caller reads a member (the AHV income splits are
    /// read through AhvSplitDao and AhvSplitItemDao).
    /// </summary>
    public class AhvSplitService
    {
    }
}
