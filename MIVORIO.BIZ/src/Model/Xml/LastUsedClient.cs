namespace MIVORIO.BIZ.Model.Xml
{
    /// <summary>
    /// A client of the login file's list of last used clients (element LastUsedItems); no caller reads a member.
    /// </summary>
    public class LastUsedClient
    {
    }
}
