/*
 * Records and reads payroll-run error rows (sal_lohnlauferrors) through XPO. AddLohnlaufError
 * creates and saves one row in its own session, resolving employee, position, run, period and the
 * standard company by key. The read and delete methods filter by run key, where -1 stands for the
 * current run (Lohnlauf.AktuellerKey). Deletions, key generation and the private lookup go through
 * XpoDefault.Session. The nested LohnlaufError copies a row's fields into a plain object and can
 * build a row again from it.
 */
using System;
using System.Linq;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Commons;
using StructureMap;

namespace MIVORIO.BIZ.Dao
{
    [Singleton]
    public class LohnLaufErrorDao : BaseDao<sal_lohnlauferrors, int>
    {
        /// <summary>
        /// The error enum is stored as its int value, the user id comes from SessionManager.Current
        /// and the time is taken when the row is built.
        /// </summary>
        public void AddLohnlaufError(BerechnungErrors error, string details, int perKey, int stelleKey, int llId)
        {
            using (var session = new Session())
            {
                // The payroll period is derived from the run id, not passed in.
                var lohnPeriode = LohnPeriode.GetLohnperiodeFromLL(llId, session);

                new sal_lohnlauferrors(session)
                {
                    // GetNextKey ignores its argument and reads XpoDefault.Session, not the local
                    // session.
                    Key_Errors = GetNextKey(session),
                    ErrorTyp = (int)error,
                    FK_Pers = session.GetObjectByKey<sal_mitarbeiter>(perKey),
                    FK_PersStelle = session.GetObjectByKey<sal_xxmitarbeiterstelle>(stelleKey),
                    fk_user = SessionManager.Current.LoggedInUser.Id,
                    Zeit = DateTime.Now,
                    FK_Firma = Firma.StandardFirmaData(session),
                    FK_Lohnlauf = session.GetObjectByKey<sal_firmaLohnlaeufe>(llId),
                    Details = details,
                    fk_lohnperiode = lohnPeriode
                }.Save();
            }
        }

        /// <summary>
        /// With llauf -1, a current run of 7 and employeeId 42, the criteria read "FK_Lohnlauf == 7
        /// &amp;&amp; FK_Pers ==42". The rows are fetched when the collection is first read.
        /// </summary>
        public XPCollection<sal_lohnlauferrors> DataByPers(int employeeId, int llauf = -1, Session session = null)
        {
            if (session == null)
            {
                // A fresh session is created when the caller passes none.
                session = new Session();
            }

            var set = new XPCollection<sal_lohnlauferrors>(session);
            set.Criteria = CriteriaOperator.Parse(string.Format("FK_Lohnlauf == {0}  && FK_Pers =={1}",
                llauf == -1 ? Lohnlauf.AktuellerKey : llauf, employeeId));
            return set;
        }

        public XPCollection<sal_lohnlauferrors> DataAll(int llauf = -1, Session session = null)
        {
            if (session == null)
            {
                session = new Session();
            }

            var set = new XPCollection<sal_lohnlauferrors>(session);
            set.Criteria = CriteriaOperator.Parse(string.Format("FK_Lohnlauf == {0}", llauf == -1 ? Lohnlauf.AktuellerKey : llauf));

            return set;
        }

        /// <summary>
        /// Unlike DeleteAll, -1 is not mapped to the current run here, so llauf is used as given.
        /// </summary>
        public void DeleteAllByPerson(int llauf, int pers)
        {
            var set = new XPCollection<sal_lohnlauferrors>(XpoDefault.Session);
            set.Criteria = CriteriaOperator.Parse(string.Format("FK_Lohnlauf == {0} && FK_Pers =={1}", llauf, pers));
            // Every object in the filtered collection is deleted through the default session.
            XpoDefault.Session.Delete(set);
        }

        public void DeleteAll(int llauf = -1)
        {
            var set = new XPCollection<sal_lohnlauferrors>(XpoDefault.Session);
            set.Criteria = CriteriaOperator.Parse(string.Format("FK_Lohnlauf == {0}", llauf == -1 ? Lohnlauf.AktuellerKey : llauf));
            XpoDefault.Session.Delete(set);
        }

        /// <summary>
        /// Removes the errors of one position, limited to the current run.
        /// </summary>
        public void Delete(int stellenKey)
        {
            var set = Data(stellenKey);
            XpoDefault.Session.Delete(set);
        }

        public override int GetNextKey(Object arg = null)
        {
            var query = new XPQuery<sal_lohnlauferrors>(XpoDefault.Session);
            // The key is the highest existing key plus one, or 1 when the table is empty. Existing
            // keys 3 and 8 give 9.
            return query.Any() ? query.Max(t => t.Key_Errors) + 1 : 1;
        }

        /// <summary>
        /// The default here is XpoDefault.Session, whereas the public query methods create a new
        /// Session.
        /// </summary>
        private XPCollection<sal_lohnlauferrors> Data(int stellenKey, Session session = null)
        {
            if (session == null)
            {
                session = XpoDefault.Session;
            }

            var set = new XPCollection<sal_lohnlauferrors>(session);
            set.Criteria = CriteriaOperator.Parse(string.Format("FK_PersStelle == {0} && FK_Lohnlauf == {1}", stellenKey, Lohnlauf.AktuellerKey));
            return set;
        }

        /// <summary>
        /// Plain copy of an error row. Only FkPers, FkPersStelle and FkLohnlauf can be changed
        /// after construction.
        /// </summary>
        public class LohnlaufError
        {
            public int Id { get; }
            public sal_mitarbeiter FkPers { get; set; }
            public sal_firma FkFirma { get; }
            public sal_xxmitarbeiterstelle FkPersStelle { get; set; }
            public sal_firmaLohnlaeufe FkLohnlauf { get; set; }
            public int ErrorTyp { get; }
            public sal_firmaLohnperioden FkLohnperiode { get; }
            public DateTime Zeit { get; }
            public int FkUser { get; }
            public string Details { get; }

            public LohnlaufError()
            { }

            public LohnlaufError(sal_lohnlauferrors source)
            {
                Id = source.Id;
                FkPers = source.FK_Pers;
                FkFirma = source.FK_Firma;
                FkPersStelle = source.FK_PersStelle;
                FkLohnlauf = source.FK_Lohnlauf;
                ErrorTyp = source.ErrorTyp;
                FkLohnperiode = source.fk_lohnperiode;
                Zeit = source.Zeit;
                FkUser = source.fk_user;
                // Details is trimmed with SecureTrim.
                Details = source.Details.SecureTrim();
            }

            /// <summary>
            /// Builds a new row without a session, taking Key_Errors from the copied Id.
            /// </summary>
            public sal_lohnlauferrors Get()
            {
                return new sal_lohnlauferrors
                {
                    Key_Errors = Id,
                    FK_Pers = FkPers,
                    FK_Firma = FkFirma,
                    FK_PersStelle = FkPersStelle,
                    FK_Lohnlauf = FkLohnlauf,
                    ErrorTyp = ErrorTyp,
                    fk_lohnperiode = FkLohnperiode,
                    Zeit = Zeit,
                    fk_user = FkUser,
                    Details = Details
                };
            }
        }
    }
}
