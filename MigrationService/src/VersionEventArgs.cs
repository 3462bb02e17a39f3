/*
 * Event payloads. VersionEventArgs carries a unit of work with a version, where null becomes 0.
 * MaxEventArgs carries the total task count that MigrationEngine.Start reports before migrating.
 */
using System;
using DevExpress.Xpo;

namespace MigrationService
{
    public class VersionEventArgs : EventArgs
    {
        public VersionEventArgs(UnitOfWork uow, double? version)
        {
            Version = version ?? 0;
            UoW = uow;
        }

        public double Version { get; set; }

        public UnitOfWork UoW { get; set; }
    }

    public class MaxEventArgs : EventArgs
    {
        public MaxEventArgs(int max)
        {
            Max = max;
        }

        public int Max { get; set; }
    }
}
