/*
 * Visitor over three account-info kinds. Each Visit overload turns one kind into an IModelEntry,
 * and it pairs with IVisitableAccountInfo.Accept for double dispatch.
 */
namespace MIVORIO.BIZ.ISO20022
{
	using static MIVORIO.BIZ.ISO20022.IsoModel;
	using Payroll.Serializers.API;

	public interface IAccountInfoVisitor
	{
		IModelEntry Visit(BicAccountInfo accountInfo);
		IModelEntry Visit(ClearingAccountInfo accountInfo);
		IModelEntry Visit(BicAccountAuslandNonEurInfo accountInfo);
	}
}
