using System.Collections.Generic;
using System.Linq;
using Commons;
using ImportExportService.API.Model;
using ImportExportService.PersonenData;

namespace TopalLohnDataExporter.Reader
{
    /// <summary>
    /// Reads the export items through the provider and validates each one. Items the builder could
    /// not make (null) are left out; their errors stay in the list.
    /// </summary>
    public class TopalLohnDataReader
    {
        private TopalLohnDataProvider _dataProvider;
        private PersonDataValidator _validator;

        public TopalLohnDataReader DataProvider(TopalLohnDataProvider dataProvider)
        {
            _dataProvider = dataProvider;
            return this;
        }

        public TopalLohnDataReader ModelValidator(PersonDataValidator validator)
        {
            _validator = validator;
            return this;
        }

        /// <summary>
        /// No options are read yet; the window passes null.
        /// </summary>
        public List<ImportExportDataItem> Read(object options, out List<IErrorLog> errors)
        {
            var items = _dataProvider.Read(out errors).Where(x => x != null).ToList();
            foreach (var item in items)
            {
                errors.AddRange(_validator.Validate(item));
            }
            return items;
        }
    }
}
