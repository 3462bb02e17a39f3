/*
 * Exposes an application version alongside a nullable numeric client database version.
 */
using System;

namespace MigrationService.API
{
    public interface IAppDbVersion
    {
        double? ClientDB { get; }
        Version Application { get; }
    }
}
