using System;
using MIVORIO.BIZ.Dao;
using MIVORIO.BIZ.ioc;
using Xunit;

namespace MIVORIO.BIZ.Tests
{
    /// <summary>
    /// The BIZ container hands out 004's classes, a DAO also for its interface IX, and a business object (with the
    /// service it takes) once per container.
    /// </summary>
    public class ContainerTests : IDisposable
    {
        public void Dispose() => Bootstrapper.Dispose();

        [Fact]
        public void HandsOutTheDaosServicesAndOneBusinessObjectPerContainer()
        {
            Assert.IsType<SpracheDao>(Bootstrapper.GetInstance<SpracheDao>());
            Assert.IsType<ConfigDao>(Bootstrapper.GetInstance<IConfigDao>());
            Assert.Same(Bootstrapper.GetInstance<PLZOrt>(), Bootstrapper.GetInstance<PLZOrt>());
        }
    }
}
