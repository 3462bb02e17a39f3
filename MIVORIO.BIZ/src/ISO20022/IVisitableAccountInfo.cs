/*
 * Accept side of the account-info visitor: an implementation hands itself to the matching
 * IAccountInfoVisitor.Visit overload.
 */
using Payroll.Serializers.API;

namespace MIVORIO.BIZ.ISO20022
{
	public interface IVisitableAccountInfo
	{
		IModelEntry Accept(IAccountInfoVisitor visitor);
	}
}
