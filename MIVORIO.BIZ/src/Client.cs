/*
 * Carries the client's optional identifier; null means none is stored.
 */
using System;

namespace MIVORIO.BIZ
{
    public class Client: IClient
    {
        public Guid? GUID { get; set; }
    }
}
