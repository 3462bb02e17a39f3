/*
 * Carries the values the error mail templates can fill in: application, name, task and error text.
 */
using Commons;

namespace Payroll.EmailService.Models
{
    public class ErrorEmailModel
    {

        public string Application { get; set; }

        public string Name { get; set; }

        public string Task { get; set; }

        public string Error { get; set; }

    }
}
