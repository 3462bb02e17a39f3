namespace CommonsUI.Dialogs
{
    /// <summary>
    /// Export options that can be stored per user and loaded again.
    /// </summary>
    public interface IStoreableExportOptions
    {
    }
}
