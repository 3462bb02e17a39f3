/*
 * Locates an XML error by node, line and position, along with the person and institution
 * concerned.
 */
namespace Commons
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
