/*
 * Saves and loads export options of type T, constrained to IStoreableExportOptions.
 */
using CommonsUI.Dialogs;

namespace CommonsUI.ExportOptionsOptionsStore
{
    public interface IExportOptionStoreableController<T> where T : IStoreableExportOptions
    {
        void Save(T options);
        T Load();
    }
}
