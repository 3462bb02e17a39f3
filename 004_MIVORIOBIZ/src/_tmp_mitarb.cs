// TEMPORARY placeholders (loop branch only) - to be replaced by real code by the mitarb helper, then deleted
namespace Payroll.DataAccess.Reports { public class GetMitarbeiterResultRow {} public class GetMitarbeiterCall { public System.Linq.IQueryable<GetMitarbeiterResultRow> Execute(object o) => null; } }
