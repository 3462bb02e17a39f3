// Plain stand-in for the e-post delivery service: only the configuration contract that 004's EPostConfig implements
// and the registry that 004's container adds. The delivery itself (an outside platform) is not rebuilt; nothing in
// this repository sends through it.
using System;
using Payroll.EPostService.API;
using StructureMap;

namespace Payroll.EPostService.API
{
    /// <summary>The settings the e-post service reads; the program hands them in through its own configuration.</summary>
    public interface IEPostRestConfiguration
    {
    }
}

namespace Payroll.EPostService.IOC
{
    public class EPostServiceRegistry : Registry
    {
        public EPostServiceRegistry(Func<IContext, IEPostRestConfiguration> configurationFactory)
        {
            For<IEPostRestConfiguration>().Use("E-post configuration", configurationFactory);
        }
    }
}
