/*
 * Reads and writes sal_ELMResult records through XPO, and most queries are narrowed to results
 * whose status carries the ElmVersion built from the user agent's standard version. Methods that
 * return models open their own Session and convert records to ElmResultModel before that session
 * is disposed. Methods that take or return a Session or XPCollection leave the session's lifetime
 * to the caller. Lookups filter by status key, insurance type, institution reference or the
 * Abgeholt flag, and Save copies an ElmResultModel back onto an existing or new record.
 */
namespace MIVORIO.BIZ
{
    using Commons;
    using DevExpress.Xpo;
    using DevExpress.Data.Filtering;
    using Payroll.Swissdec.Transmitter;
    using SM.Swissdec.Model;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using MIVORIO.BIZ.Model;

    public class ELMResult
    {
        /// <summary>
        /// Built once per ELMResult instance and combined into most queries below. It matches a
        /// result when its status's ElmVersion equals the standard version of a freshly created
        /// user agent, formatted by ELMStatus.FormatElmVersion.
        /// </summary>
        private readonly CriteriaOperator _elm5Filter = new BinaryOperator("ELMStatus.ElmVersion", ELMStatus.FormatElmVersion(Utils20200220.CreateUserAgent().StandardVersion), BinaryOperatorType.Equal);

        /// <summary>
        /// Eruiert alle Status die ein ELM 5.0 Resultat haben
        /// </summary>
        public Dictionary<ElmResultModel, ElmStatusModel> GetStatusMappings()
        {
            // The models are built inside the using block so that each record and its ELMStatus
            // are read while the session is still open.
            using (Session session = new Session())
            {
                XPCollection<sal_ELMResult> results = new XPCollection<sal_ELMResult>(session, _elm5Filter);
                return results.ToDictionary(x => new ElmResultModel(x), y => new ElmStatusModel(y.ELMStatus));
            }
        }

        public List<ElmResultModel> GetElmResults(ElmStatusModel status)
        {
            // A null status gives an empty list without querying the database.
            if (status == null)
            {
                return new List<ElmResultModel>();
            }
            using (Session session = new Session())
            {
                XPCollection<sal_ELMResult> results = new XPCollection<sal_ELMResult>(session,
                                                                                      CriteriaOperator.And(
                                                                                          new BinaryOperator(
                                                                                              "ELMStatus.Key_ELMStatus",
                                                                                              status.Id,
                                                                                              BinaryOperatorType.Equal),
                                                                                          _elm5Filter));
                // Results come back sorted by Name, ascending.
                results.Sorting.Add(new SortProperty("Name", DevExpress.Xpo.DB.SortingDirection.Ascending));
                // ToList loads the records, and ConvertAll maps them to models before the session
                // is disposed.
                return results.ToList().ConvertAll(x => new ElmResultModel(x));
            }
        }

        public sal_ELMResult Get(Session session, int elmResultId)
        {
            // This is a key lookup only, without the version filter, and it returns null when no
            // record has that key.
            return session.GetObjectByKey<sal_ELMResult>(elmResultId);
        }

        public sal_ELMResult Get(DevExpress.Xpo.Session session, int elmStatusId, SwissdecAuswahl type, string idRef = null)
        {
            // A null or empty idRef drops the InstitutionIDRef condition, so any institution
            // matches and the first hit of the unsorted collection is taken. Otherwise the
            // reference must match exactly.
            var filter = idRef.IsNullOrEmpty()
                ? CriteriaOperator.And(new BinaryOperator("ELMStatus.Key_ELMStatus", elmStatusId, BinaryOperatorType.Equal),
                                                                                        new BinaryOperator("VersicherungsTyp", (int)type, BinaryOperatorType.Equal),
                                                                                         _elm5Filter)
                : CriteriaOperator.And(new BinaryOperator("ELMStatus.Key_ELMStatus", elmStatusId, BinaryOperatorType.Equal),
                                                                                        new BinaryOperator("VersicherungsTyp", (int)type, BinaryOperatorType.Equal),
                                                                                        new BinaryOperator("InstitutionIDRef", idRef, BinaryOperatorType.Equal),
                        _elm5Filter);
            XPCollection<sal_ELMResult> results = new XPCollection<sal_ELMResult>(session,
                                                                                  filter);
            sal_ELMResult result = results.FirstOrDefault();
            // When nothing matches, a new record is created in the caller's session with type and
            // status set but InstitutionIDRef left unset. It stays unsaved until the caller saves
            // it.
            if (result == null)
            {
                result = new sal_ELMResult(session);
                result.VersicherungsTyp = (int)type;
                result.ELMStatus = session.GetObjectByKey<sal_ELMStatus>(elmStatusId);
            }
            return result;
        }

        public bool HatNichtAbgeholteResult(Session session, sal_ELMStatus ID)
        {
            XPCollection<sal_ELMResult> results = new XPCollection<sal_ELMResult>(session,
                                                                                  CriteriaOperator
                                                                                      .And(new BinaryOperator("ELMStatus",
                                                                                                              ID,
                                                                                                              BinaryOperatorType
                                                                                                                  .Equal),
                                                                                           new BinaryOperator("Abgeholt",
                                                                                                              true,
                                                                                                              BinaryOperatorType
                                                                                                                  .Equal),
                                                                                           _elm5Filter));
            // Returns true when no result of this status within the version filter has Abgeholt
            // set to true. This also holds for a status that has no results at all.
            return results.Count == 0;
        }


        /// <summary>
        /// Gibt alle abgeholten Resultate eines bestimmten VersicherungsTyp zurück, die bereits an ein
        /// SalaryResultObj gebunden sind, neueste zuerst
        /// </summary>
        public XPCollection<sal_ELMResult> Data(SwissdecAuswahl typ, Session session = null)
        {
            // Without a session, the shared XpoDefault.Session is used. The returned collection
            // stays bound to that session, so nothing here disposes it.
            if (session == null)
                session = XpoDefault.Session;

            // The formatted criterion reads Abgeholt == True. The type is compared as an exact
            // integer, unlike the bit test in GetLastUsedDecID, and only results already linked to
            // a SalaryResultObj pass.
            XPCollection<sal_ELMResult> b = new XPCollection<sal_ELMResult>(session, CriteriaOperator.And(CriteriaOperator.Parse(string.Format("Abgeholt == {0} ", true)),
                                                                                                                             CriteriaOperator.Parse(string.Format("VersicherungsTyp == {0}",
                                                                                                                            Convert.ToInt32(typ))),
                                                                                                                             CriteriaOperator.Parse("!IsNull(SalaryResultObj)"),
                                                                                                                            _elm5Filter));
            b.Sorting.Add(new SortProperty("ELMStatus.TransmissionDate", DevExpress.Xpo.DB.SortingDirection.Descending));
            // Reload makes the collection query the database again instead of relying on objects
            // already loaded.
            b.Reload();
            return b;
        }

        public List<ElmResultModel> Data(bool abgeholteAnzeigen)
        {
            using (Session session = new Session())
            {
                // The private overload only builds the collection. It is listed and converted
                // here, before the using block disposes its session.
                return Data(session, abgeholteAnzeigen).ToList().ConvertAll(x => new ElmResultModel(x));
            }
        }

        private XPCollection<sal_ELMResult> Data(Session session, bool abgeholteAnzeigen)
        {
            XPCollection<sal_ELMResult> b = new XPCollection<sal_ELMResult>(session);
            if (!abgeholteAnzeigen)
            {
                // When only unfetched results are shown, Abgeholt == 0 is added. Otherwise every
                // result within the version filter is listed, with the oldest transmission first.
                b.Criteria = CriteriaOperator.And(CriteriaOperator.Parse("Abgeholt == 0"), _elm5Filter);
            }
            else
            {
                b.Criteria = _elm5Filter;
            }
            b.Sorting.Add(new SortProperty("ELMStatus.TransmissionDate", DevExpress.Xpo.DB.SortingDirection.Ascending));
            return b;
        }


        public string GetLastUsedDecID(Commons.SwissdecAuswahl versich)
        {
            using (Session session = new Session())
            {
                XPCollection<sal_ELMResult> results = new XPCollection<sal_ELMResult>(session,
                                                                          CriteriaOperator
                                                                              .And(new BinaryOperator("Status",
                                                                                                      SwissdecIf.Status.
                                                                                                          Success.ToString(),
                                                                                                      BinaryOperatorType.
                                                                                                          Equal),
                                                                                   _elm5Filter));

                results.Sorting.Add(new SortProperty("ELMStatus.TransmissionDate",
                                                     DevExpress.Xpo.DB.SortingDirection.Descending));

                // Walks successful results with the newest transmission first and returns the
                // declarations ID of the first one whose type shares a bit with versich. A stored
                // 6 and a requested 2 give 6 & 2 = 2, which is a match, while 4 and 2 give 0.
                // Without a match, an empty string is returned.
                foreach (sal_ELMResult result in results)
                {
                    if ((result.VersicherungsTyp & ((long)versich)) != 0)
                        return result.ELMStatus.Declarations_ID;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Speichert das Result in der Datenbank
        /// </summary>
        /// <param name="model"></param>
        public void Save(ElmResultModel model)
        {
            using (Session session = new Session())
            {
                // A model whose Id matches no record, such as one not yet stored, gets a new
                // record. Otherwise the existing record is overwritten field by field.
                sal_ELMResult result = session.GetObjectByKey<sal_ELMResult>(model.Id) ?? new sal_ELMResult(session);

                result.Status = model.Status;
                result.Name = model.Name;
                result.URL = model.URL;
                result.Key = model.Key;
                result.VersicherungsTyp = model.VersicherungsTyp;
                result.InstitutionIDRef = model.InstitutionIDRef;
                result.Abgeholt = model.Abgeholt;
                result.DialogRequest = model.DialogRequest;
                result.DialogResponse = model.DialogResponse;
                result.Gueltig_bis = model.GueltigBis;
                result.Meldung = model.Meldung;
                result.Passwort = model.Passwort;
                result.ReplyRequest = model.ReplyRequest;
                result.ReplyResponse = model.ReplyResponse;
                result.SalaryResultObj = model.SalaryResultObj;
                result.Warnungen = model.Warnungen;
                // Save runs inside the using block, so the record is written before the session is
                // disposed.
                result.Save();
            }
        }
    }
}
