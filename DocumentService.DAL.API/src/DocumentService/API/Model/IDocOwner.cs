namespace DocumentService.API.Model
{
    /// <summary>
    /// Owner of stored documents, by which the document metadata is looked up.
    /// </summary>
    public interface IDocOwner
    {
    }
}
