/*
 * Groups the ordinary tasks and the schema tasks of one version step. T is declared covariant, so
 * a suite of a more derived version type can be used where a base type is expected.
 */
using System;
using Commons;
using System.Collections.Generic;
using DevExpress.Xpo;

namespace MigrationService.API
{
    public interface IMigrationTaskSuite<out T>
    {
        Version MasterDBVersion { get; }
        Version AssemblyVersion { get; }
        T Version { get; }
        List<IMigrationTask> Tasks { get; }
        List<IMigrationTask> SchemaTasks { get; }
        event EventHandler<ProgressEventArgs> NotifyProgress;
        void Execute(UnitOfWork uow);
    }
}
