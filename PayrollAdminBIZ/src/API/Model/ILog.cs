/*
 * A log entry: a message with a LogType, an enum that declares no members.
 */
using PayrollAdminBIZ.API.Service.Enums;

namespace PayrollAdminBIZ.API.Model
{
    public interface ILog
    {
        LogType Type { get; set; }
        string Message { get; set; }
    }
}
