using System;
using MIVORIO.BIZ.Fibu;
using MIVORIO.BIZ.Fibu.REST;
using MIVORIO.BIZ.Model;
using Xunit;

namespace MIVORIO.BIZ.Tests
{
    /// <summary>
    /// Choosing the accounting link from the options (<see cref="FibuServiceProvider"/>): 0 is the installed COM client,
    /// 1 the REST server; without the accounting software the COM link reports its client as unavailable.
    /// </summary>
    public class FibuServiceTests
    {
        [Fact]
        public void ConnectionTypeChoosesTheServiceAndAMissingComClientIsReportedNotThrown()
        {
            Assert.IsType<RestFibuService>(FibuServiceProvider.GetFibuService(new OptionenStru { TopalConnType = 1 }));
            Assert.Throws<ArgumentOutOfRangeException>(() => FibuServiceProvider.GetFibuService(new OptionenStru { TopalConnType = 2 }));

            var connection = FibuServiceProvider.GetFibuService(new OptionenStru { TopalConnType = 0 }).Connect("localhost", "user", "pw", false);

            Assert.True(connection.HasError);
            Assert.Equal(ConnectionError.CLIENT_UNAVAILABLE, connection.Error);
            Assert.Null(connection.Handle);
        }
    }
}
