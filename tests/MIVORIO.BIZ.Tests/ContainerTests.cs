using System;
using MIVORIO.BIZ.Dao;
using MIVORIO.BIZ.ioc;
using Xunit;

namespace MIVORIO.BIZ.Tests
{
    /// <summary>
    /// The BIZ container hands out what BizRegistry maps (a DAO for its interface, a business object once per
    /// container) and builds a class that no registry names (KantonDao, which the declaration's data provider takes).
    /// </summary>
    public class ContainerTests : IDisposable
    {
        public void Dispose() => Bootstrapper.Dispose();

        [Fact]
        public void HandsOutTheDaosServicesAndOneBusinessObjectPerContainer()
        {
            Assert.IsType<KantonDao>(Bootstrapper.GetInstance<KantonDao>());
            Assert.IsType<ConfigDao>(Bootstrapper.GetInstance<IConfigDao>());
            Assert.Same(Bootstrapper.GetInstance<PLZOrt>(), Bootstrapper.GetInstance<PLZOrt>());
        }
    }
}
