// TEMPORARY placeholders (loop branch only) - to be replaced by real code by the svc helper, then deleted
namespace PayrollAdminBIZ.API.Service { public interface IVersHistService {} public interface IFakService {} }
namespace PayrollAdminBIZ.Model { class _Tmp {} }
namespace Payroll.StructureMapDFactory { class _Tmp {} }
