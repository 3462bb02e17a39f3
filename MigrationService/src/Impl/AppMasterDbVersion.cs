/*
 * Mutable holder pairing the application and master database versions, both System.Version, mainly
 * for logging through ToString.
 */
using System;

namespace MigrationService.Impl
{
    public class AppMasterDbVersion : API.IAppMasterDbVersion
    {
        public Version MasterDB { get; set; }
        public Version Application { get; set; }

        public override string ToString()
        {
            return $"AppDBVersion[Application:{Application}, MasterDB:{MasterDB}]";
        }
    }
}
