/*
 * A single migration step that can report progress and runs against a unit of work.
 */
using System;
using Commons;
using DevExpress.Xpo;

namespace MigrationService.API
{
    public interface IMigrationTask
    {
        string Text { get; set; }

        event EventHandler<ProgressEventArgs> NotifyProgress;
        void Execute(UnitOfWork uow);
    }
}
