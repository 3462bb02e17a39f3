/*
 * Visitor with one IModelEntry-producing overload for IBAN accounts and one for PostOrBank
 * accounts.
 */
namespace MIVORIO.BIZ.ISO20022 {
	using static MIVORIO.BIZ.ISO20022.IsoModel;
	using Payroll.Serializers.API;

	public interface IAccountTypeVisitor
	{
		IModelEntry Visit(IBAN account);
		IModelEntry Visit(PostOrBank account);
	}
}
