// TEMPORARY placeholders (loop branch only) - to be replaced by real code by the svc helper, then deleted
namespace MIVORIO.BIZ.Parser { public class FormulaError { public string Message { get; set; } } }
namespace PayrollAdminBIZ.API.Service { public interface IVersHistService {} public interface IFakService {} }
namespace PayrollAdminBIZ.Model { class _Tmp {} }
namespace Payroll.StructureMapDFactory { class _Tmp {} }
