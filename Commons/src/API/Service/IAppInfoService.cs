/*
 * Supplies the application's data directory and executable path as strings.
 */
namespace Commons.API.Service
{
    public interface IAppInfoService
    {
        string AppDataDir { get; }
        string ExecutablePath { get; }
    }
}
