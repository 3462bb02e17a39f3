/*
 * Exposes an application version alongside a master database version, both as System.Version.
 */
using System;

namespace MigrationService.API
{
    public interface IAppMasterDbVersion
    {
        Version MasterDB { get; }
        Version Application { get; }
    }
}
