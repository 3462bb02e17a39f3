/*
 * One XML validation error: its node, line and column, the message, and the person and institution
 * it concerns.
 */
namespace MIVORIO.BIZ.SwissDecXml.Validation
{
    public interface IXmlError
    {
        string NodeName { get; }
        int LineNumber { get; }
        int LinePosition { get; }
        string Error { get; }
        string Person { get; }
        string InstitutionId { get; }
    }
}
