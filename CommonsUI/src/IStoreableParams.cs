namespace CommonsUI
{
    /// <summary>
    /// Report parameters that can be stored per user and loaded again.
    /// </summary>
    public interface IStoreableParams
    {
    }
}
