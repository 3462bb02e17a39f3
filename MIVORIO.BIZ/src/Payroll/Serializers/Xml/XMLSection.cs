/*
 * The entries of one document, built with the settings of their model.
 */
using System.Collections.Generic;
using System.Linq;
using Payroll.Serializers.API;

namespace Payroll.Serializers.Xml
{
    /// <summary>
    /// Collects the entries of one document in insertion order; Add returns the section so that
    /// calls can be chained.
    /// </summary>
    public class XMLSection<T> where T : IModelEntry
    {
        private readonly IModelConfig _config;
        private readonly List<T> _entries = new List<T>();

        public XMLSection(IModelConfig config)
        {
            _config = config;
        }

        public XMLSection<T> Add(T entry)
        {
            _entries.Add(entry);
            return this;
        }

        public List<T> GetList()
        {
            return _entries;
        }

        public int Count()
        {
            // Sums the tree count of each entry, so two entries of three nodes each give 6, and an
            // empty section gives 0.
            return _entries.Sum(entry => entry.Count());
        }
    }
}
