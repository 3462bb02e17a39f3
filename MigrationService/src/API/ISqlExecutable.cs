/*
 * Lets a class carry its own migration logic, run against a unit of work.
 */
using DevExpress.Xpo;

namespace MigrationService.API
{
    public interface ISqlExecutable
    {
        void Execute(UnitOfWork uow);
    }
}
