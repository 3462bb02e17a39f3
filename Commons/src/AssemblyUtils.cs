using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Commons
{
    /// <summary>
    /// Versions of installed assemblies.
    /// </summary>
    public static class AssemblyUtils
    {
        /// <summary>
        /// The highest version of the assembly name.dll found anywhere below folder (e.g. the
        /// global assembly cache); null when there is none.
        /// </summary>
        public static Version FindAssemblyVersion(string name, string folder) =>
            Directory.EnumerateFiles(folder, name + ".dll", SearchOption.AllDirectories)
                .Select(file => AssemblyName.GetAssemblyName(file).Version)
                .OrderByDescending(v => v)
                .FirstOrDefault();
    }
}
