/*
 * Implements the release-notes service interface, which declares no members.
 */
using Commons.API.Service;

namespace Commons.Service.ReleaseNotes
{
    public class ReleaseNotesService : IReleaseNotesService
    {
    }
}
