/*
 * Year or month QST model, with YEAR as 0 and MONTH as 1.
 */
namespace MIVORIO.BIZ.Qst2021.Impl
{
	public enum QSTModelType
	{
		YEAR, MONTH
	}
}
