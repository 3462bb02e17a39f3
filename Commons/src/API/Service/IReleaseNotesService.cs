namespace Commons.API.Service
{
    /// <summary>
    /// Release notes of the application.
    /// </summary>
    public interface IReleaseNotesService
    {
    }
}
