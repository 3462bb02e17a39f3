/*
 * Empty model used as the type argument of the test mail definition.
 */
namespace MIVORIO.BIZ.Mail.Models
{
    public class TestEmailModel
    {


    }
}
