/*
 * PERCENT aliases PROZENT (0), and VALUE is 1.
 */
namespace MIVORIO.BIZ.Qst2021.API
{
	public enum QstAnsatzType
	{
		PROZENT, VALUE,
		PERCENT = PROZENT
	}
}
