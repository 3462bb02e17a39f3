/*
 * Mutable holder for an application version and a nullable client DB version; ToString prints a
 * null ClientDB as empty text.
 */
using System;

namespace MigrationService.Impl
{
    public class AppDbVersion : API.IAppDbVersion
    {
        public double? ClientDB { get; set; }

        public Version Application { get; set; }

        public override string ToString()
        {
            return $"AppDBVersion[Application:{Application},  ClientDB:{ClientDB}]";
        }
    }
}
