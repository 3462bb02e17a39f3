namespace PayrollAdminBIZ.API.Service.Enums
{
    /// <summary>
    /// The type of a log entry. No file names a member, so it has none yet.
    /// </summary>
    public enum LogType
    {
    }
}
