/*
 * Reports where an MwSt key is still in use by sal_fibuconfigloa rows. CheckFk opens a session and
 * loads every row whose MWSTCodeKey or MWSTSoll equals the key. It then builds one message for
 * each matching column. A null key counts as unused.
 */
using Commons.API.i18n;

using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using MIVORIO.BIZ.Connection;

using System.Collections.Generic;

namespace MIVORIO.BIZ.Validation.FkChecker.FkCheckers
{
    internal class MwStFkChecker : IFkChecker
    {
        /// <summary>
        /// Returns (true, empty list) when nothing refers to fk. Otherwise it returns false plus
        /// one message per matching column.
        /// </summary>
        public (bool, List<string>) CheckFk(int? fk)
        {
            // A null key cannot be referenced, so it passes without a database query.
            if (!fk.HasValue)
                return (true, new List<string>());

            using Session session = ConnectionFactory.GetSession();
                XPCollection<sal_fibuconfigloa> col = new XPCollection<sal_fibuconfigloa>(session);
                // The OR fetches rows that match either column in one query. The loop below then
                // works out which column matched.
                col.Criteria = CriteriaOperator.Parse($"MWSTCodeKey == {fk.Value} || MWSTSoll == {fk.Value}");
                bool isValidFk = true;
                List<string> errors = new List<string>();
                // Enumerating the collection loads the rows. This happens while the session is
                // still open, before the using declaration disposes it at method end.
                foreach (sal_fibuconfigloa x in col)
                {
                    // A row whose MWSTCodeKey and MWSTSoll both equal fk passes both checks, so it
                    // adds two identical messages.
                    if (x.MWSTCodeKey == fk.Value)
                    {
                        isValidFk = false;
                        // Each message joins two resource formats. The first takes the config's
                        // description and fk_lohnlauf.abrechnungsdatum; the second takes the row's
                        // fk_loa, fk_fibuhaben and fk_fibusoll.
                        errors.Add(string.Format(Properties.Resources.MwStFibukontoFkChecker_CheckFk_MwSt___0____1_dd_MM_yyyy___,
                            I18nUtils.GetBezeichnung(x.key.fk_config), x.key.fk_config.fk_lohnlauf.abrechnungsdatum) +
                            string.Format(Properties.Resources.MwStFkChecker_CheckFk__Lohnart___0___Konto_Haben__1___Konto_Soll__2_,
                                x.key.fk_loa,
                                x.fk_fibuhaben,
                                x.fk_fibusoll));
                    }
                    if (x.MWSTSoll == fk.Value)
                    {
                        isValidFk = false;
                        errors.Add(string.Format(Properties.Resources.MwStFibukontoFkChecker_CheckFk_MwSt___0____1_dd_MM_yyyy___,
                            I18nUtils.GetBezeichnung(x.key.fk_config), x.key.fk_config.fk_lohnlauf.abrechnungsdatum) +
                            string.Format(Properties.Resources.MwStFkChecker_CheckFk__Lohnart___0___Konto_Haben__1___Konto_Soll__2_,
                                x.key.fk_loa,
                                x.fk_fibuhaben,
                                x.fk_fibusoll));
                    }
                }
                // isValidFk is false exactly when errors holds at least one message.
                return (isValidFk, errors);
            }
        }
    }
