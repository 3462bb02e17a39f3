/*
 * A log entry that pairs a LogType with its message text, and ToString renders both for debug
 * output.
 */
using System;
using PayrollAdminBIZ.API.Model;
using PayrollAdminBIZ.API.Service.Enums;

namespace PayrollAdminBIZ.BIZ.Model
{
    public class LogItem : ILog
    {
        public LogType Type { get; set; }
        public string Message { get; set; }

        public override string ToString()
        {
            return String.Format("LogItem[Type:{0}, Msg:{1}]", Type, Message);
        }
    }
}
