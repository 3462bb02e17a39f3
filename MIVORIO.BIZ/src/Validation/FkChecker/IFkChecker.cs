/*
 * Checks a nullable foreign key and returns a result flag with a list of error messages.
 */
namespace MIVORIO.BIZ.Validation.FkChecker
{
    public interface IFkChecker
    {
        (bool Result, System.Collections.Generic.List<string> errorMessage) CheckFk(int? fk);
    }
}
