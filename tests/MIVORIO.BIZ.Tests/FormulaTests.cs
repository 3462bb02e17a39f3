using System;
using MIVORIO.BIZ.ioc;
using MIVORIO.BIZ.Parser;
using Xunit;

namespace MIVORIO.BIZ.Tests
{
    /// <summary>
    /// The formula parser of the container evaluates a wage-type formula and reports a faulty one as an error.
    /// </summary>
    public class FormulaTests : IDisposable
    {
        public void Dispose() => Bootstrapper.Dispose();

        [Fact]
        public void FormulaIsEvaluatedAndAFaultyOneGivesAnError()
        {
            var parser = Bootstrapper.GetInstance<IParser>();

            Assert.Equal(6.0, Convert.ToDouble(parser.TryGetValue("IF(3 > 2, MAX(2, 3), 0) * 2", null, out var error)));
            Assert.Null(error);
            Assert.Null(parser.TryGetValue("MAX(2,", null, out error));
            Assert.NotNull(error);
        }
    }
}
