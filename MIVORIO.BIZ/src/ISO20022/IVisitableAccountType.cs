/*
 * Accept side of the account-type visitor: an implementation hands itself to the matching
 * IAccountTypeVisitor.Visit overload.
 */
using Payroll.Serializers.API;


namespace MIVORIO.BIZ.ISO20022
{
	public interface IVisitableAccountType
	{
		IModelEntry Accept(IAccountTypeVisitor visitor);
	}
}
