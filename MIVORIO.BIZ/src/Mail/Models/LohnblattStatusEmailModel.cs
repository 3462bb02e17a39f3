/*
 * Model for the Lohnblatt status mail: run details, the per-employee outcomes from
 * SendResponse.Convert, an optional exception, and the platform line break.
 */
using System;
using System.Collections.Generic;
using Commons;

namespace MIVORIO.BIZ.Mail.Models
{
    public class LohnblattStatusEmailModel
    {


        public string Application { get; set; }

        public string Name { get; set; }

        public string DB { get; set; }

        public string Report { get; set; }

        public string Date { get; set; }

        public List<EmployeeMailState> EmployeeMailStates { get; set; }

        public Exception Exception { get; set; }

        public string NewLine => Environment.NewLine;

    }
}
