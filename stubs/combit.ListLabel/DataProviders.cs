// Stand-in for List & Label's (combit) data providers: a collection of object data providers, each holding the
// object (a list, an array, a query result or a single model) a report's data was built into.
using System.Collections;
using System.Collections.Generic;

namespace combit.Reporting.DataProviders
{
    public class ObjectDataProvider
    {
        public ObjectDataProvider(object data)
        {
            Data = data;
        }

        public object Data { get; }
    }

    public class DataProviderCollection : IEnumerable<ObjectDataProvider>
    {
        private readonly List<ObjectDataProvider> _providers = new List<ObjectDataProvider>();

        public void Add(ObjectDataProvider provider) => _providers.Add(provider);

        public IEnumerator<ObjectDataProvider> GetEnumerator() => _providers.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
