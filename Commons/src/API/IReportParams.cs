namespace Commons.API
{
    /// <summary>
    /// Marks the parameter objects that a report's data is requested with.
    /// </summary>
    public interface IReportParams
    {
    }
}
