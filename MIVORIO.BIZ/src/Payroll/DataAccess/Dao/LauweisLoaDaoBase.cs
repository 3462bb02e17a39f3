/*
 * Base of LA_Loa (the wage type to salary certificate box mapping, sal_lauweis_loa): the box numbers a mapping row
 * ticks, and the statement that gives every wage type a mapping row with the default flags.
 */
using System.Collections.Generic;
using MIVORIO.BIZ;

namespace Payroll.DataAccess.Dao
{
    public abstract class LauweisLoaDaoBase
    {
        protected const string SetStandardValuesSql =
            "INSERT INTO sal_lauweis_loa (fk_loa) SELECT DISTINCT Key_Lohnart FROM sal_lohnarten";

        /// <summary>
        /// The certificate boxes the row ticks, e.g. "1, 13.1.1"; empty for no row.
        /// </summary>
        protected static string MapSalLauweisLoa(sal_lauweis_loa l)
        {
            if (l == null)
                return string.Empty;
            var boxes = new List<string>();
            void Add(bool set, string box) { if (set) boxes.Add(box); }
            Add(l.LA_1, "1"); Add(l.LA_21, "2.1"); Add(l.LA_22, "2.2"); Add(l.LA_23, "2.3");
            Add(l.LA_3, "3"); Add(l.LA_4, "4"); Add(l.LA_5, "5"); Add(l.LA_6, "6"); Add(l.LA_7, "7");
            Add(l.LA_8, "8"); Add(l.LA_9, "9"); Add(l.LA_101, "10.1"); Add(l.LA_102, "10.2");
            Add(l.LA_11, "11"); Add(l.LA_12, "12"); Add(l.LA_1311, "13.1.1"); Add(l.LA_1312, "13.1.2");
            Add(l.LA_1321, "13.2.1"); Add(l.LA_1322, "13.2.2"); Add(l.LA_1323, "13.2.3"); Add(l.LA_133, "13.3");
            Add(l.LA_14, "14"); Add(l.LA_15, "15"); Add(l.LA_F, "F"); Add(l.LA_G, "G");
            return string.Join(", ", boxes);
        }
    }
}
