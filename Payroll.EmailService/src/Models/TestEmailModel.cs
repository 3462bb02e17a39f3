/*
 * Empty model used as the type argument of the test mail definition.
 */
namespace Payroll.EmailService.Models
{
    public class TestEmailModel
    {


    }
}
