/*
 * Describes a pipeline that moves one database from CurrentVersion toward TargetVersion by running
 * its executable task suites. Process and UpdateSchema return false and hand back an error text
 * instead of throwing.
 */
using System;
using Commons;
using System.Collections.Generic;
using Commons.API.Model;

namespace MigrationService.API
{
    public interface IMigrationPipeline<T>
    {
        T TargetVersion { get; set; }

        T CurrentVersion { get; set; }

        string Client { get; }

        IDbServer Server { get; }

        List<IMigrationTaskSuite<T>> ExecutableTaskSuites { get; }

        string ConnectionString { get; }
        event EventHandler<ProgressEventArgs> NotifyProgress;

        bool Process(out string error);

        bool UpdateSchema(out string error);
    }
}
