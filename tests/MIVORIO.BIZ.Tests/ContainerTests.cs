using System;
using MIVORIO.BIZ.Dao;
using MIVORIO.BIZ.ioc;
using Xunit;

namespace MIVORIO.BIZ.Tests
{
    /// <summary>The BIZ container hands out 004's DAOs and business objects, the latter once per container.</summary>
    public class ContainerTests : IDisposable
    {
        public void Dispose() => Bootstrapper.Dispose();

        [Fact]
        public void HandsOutTheDaosAndOneBusinessObjectPerContainer()
        {
            Assert.IsType<SpracheDao>(Bootstrapper.GetInstance<SpracheDao>());
            Assert.Same(Bootstrapper.GetInstance<Anrede>(), Bootstrapper.GetInstance<Anrede>());
        }
    }
}
