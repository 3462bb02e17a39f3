using StructureMap;

namespace DocumentService.IOC
{
    /// <summary>
    /// Registry of the document service, added by the BIZ layer's bootstrapper.
    /// </summary>
    public class DocumentServiceRegistry : Registry
    {
    }
}
