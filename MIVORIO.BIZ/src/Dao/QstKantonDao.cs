/*
 * Finds withholding-tax canton rows (sal_qstkantone) through the withholding-tax insurance of a
 * canton. It first asks IVersicherungDao for the canton's insurance, then VersicherungsHistory for
 * the history entry valid at a date. It then matches the canton and that history entry; -1 means
 * nothing was found.
 */
using System.Collections.Generic;
using System.Linq;
using Commons;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using NLog;
using StructureMap;

namespace MIVORIO.BIZ.Dao {
    [Singleton]
    public class QstKantonDao : BaseDao<sal_qstkantone, int> {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        private readonly IVersicherungDao _versicherungDao;

        private readonly KantonDao        _kantonDao;

        public QstKantonDao(IVersicherungDao versicherungDao, KantonDao kantonDao) {
            _versicherungDao = versicherungDao;
            _kantonDao = kantonDao;
        }

        public override int GetNextKey(object arg = null) {
            return new XPQuery<sal_qstkantone>(XpoDefault.Session).Max(kt => kt.key_qstkanton) + 1;
        }

        /// <summary>
        /// The canton code is trimmed for the insurance lookup, and the history entry is the one
        /// valid at abrechnungsDatum; with no insurance, -1 comes back before any query.
        /// </summary>
        public int DataKey(string kt, System.DateTime abrechnungsDatum) {
            sal_versicherungen versicherung = _versicherungDao.GetQstVersicherungByKanton(Helper.SecureTrim(kt));
            if (versicherung == null)
            {
                return -1;
            }
            sal_versicherungenHist vh = VersicherungsHistory.GetActualData(versicherung.key_versicherung, abrechnungsDatum);

            XPCollection<sal_qstkantone> collection = new XPCollection<sal_qstkantone>(XpoDefault.Session);
            collection.Criteria = CriteriaOperator.Parse("kanton == ? && fk_versichhist.key_versicherungshist == ?", kt, vh.key_versicherungshist);
            // With several matching rows the first one returned wins; with none the result is -1.
            return collection.FirstOrDefault()?.key_qstkanton ?? -1;
        }

        /// <summary>
        /// Repairs rows whose kanton is empty or whose history link is missing by linking them to
        /// the insurance history valid at Lohnlauf.Abrechnungsdatum and saving each one. Rows
        /// without fk_kanton or without an insurance stay as they are. The result is always null.
        /// </summary>
        public List<IErrorLog>  CheckKantone() {
            foreach (var qstkt in new XPCollection<sal_qstkantone>(XpoDefault.Session, CriteriaOperator.Parse("IsNullOrEmpty(kanton) || IsNull(fk_versichhist)"))) {
                if (qstkt.fk_kanton != null)
                {
                    sal_versicherungen versicherung = _versicherungDao.GetQstVersicherungByKanton(qstkt.fk_kanton.FK_Kanton);
                    if (versicherung != null)
                    {
                        sal_versicherungenHist vh = VersicherungsHistory.GetActualData(versicherung.key_versicherung, Lohnlauf.Abrechnungsdatum);
                        qstkt.fk_versichhist = vh;
                        qstkt.Save();
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Same lookup by canton id, dated by Lohnlauf.Abrechnungsdatum rather than by a passed
        /// date.
        /// </summary>
        public int DataKey(int kantonId) {
            sal_versicherungen versicherung = _versicherungDao.GetQstVersicherungByKanton(kantonId);
            if (versicherung == null) {
                return -1;
            }

            sal_versicherungenHist vh = VersicherungsHistory.GetActualData(versicherung.key_versicherung, Lohnlauf.Abrechnungsdatum);
            return new XPQuery<sal_qstkantone>(XpoDefault.Session).FirstOrDefault(t => t.fk_kanton.FK_Kanton == kantonId && t.fk_versichhist.key_versicherungshist == vh.key_versicherungshist)?.key_qstkanton ?? -1;
        }

        public int DataVersicherungsKey(int key)
        {
            // -1 when ByPk finds no row for key.
            return ByPk(key)?.fk_versicherung ?? -1;
        }
    }
}
