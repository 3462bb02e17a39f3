/*
 * Three kinds of Nebenbesch entry: PROZENT, BRUTTOLOHN or DETAILS, valued 0 to 2.
 */
namespace MIVORIO.BIZ.Model
{
	public enum NebenbeschType {
		PROZENT,
		BRUTTOLOHN,
		DETAILS
	}
}
