/*
 * Stores and reads the status of salary declarations sent over the Swissdec transmitter, together
 * with one result row per institution from the status response. Every query and new record is
 * limited to the ELM version produced by FormatElmVersion from the transmitter's standard version,
 * so records of other versions are never returned. Speichern is the main entry point: it
 * serializes the response and optional request to XML, loads or creates the status row by
 * declaration ID through GetOrCreate, and passes the plausibility job state to the SaveResults and
 * SaveResult overloads. Those overloads write each institution's outcome through the ELMResult
 * dao, keyed by status ID, type and institution name.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Commons;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Payroll.Swissdec.Model;
using Payroll.Swissdec.Transmitter;
using MIVORIO.BIZ.Dao;
using MIVORIO.BIZ.Model;
using MIVORIO.BIZ.Properties;

namespace MIVORIO.BIZ
{
    public class ELMStatus : BaseModelDao<sal_ELMStatus, ElmStatusModel, int>
    {
        /// <summary>
        /// Built once per instance from the version string, for example a standard version of 5m
        /// gives the criteria ElmVersion == '5.0'; Data and GetOrCreate both apply it.
        /// </summary>
        private readonly DevExpress.Data.Filtering.CriteriaOperator _elm5Filter = CriteriaOperator.Parse($"ElmVersion == '{FormatElmVersion(Utils20200220.CreateUserAgent().StandardVersion)}'");
        /// <summary>
        /// Used to look up or obtain result rows, and by Data to decide which status rows still
        /// have results that haven't been fetched.
        /// </summary>
        private readonly ELMResult _elmResultDao;
        /// <summary>
        /// Turns error and information blocks of a response into the text stored in Warnungen.
        /// </summary>
        private readonly Utils20200220 _utils20200220;

        /// <summary>
        /// The ELMResult dao is supplied by the caller, while the rendering helper is created here.
        /// </summary>
        public ELMStatus(ELMResult elmResultDao)
        {
            _elmResultDao = elmResultDao;
            _utils20200220 = new Utils20200220();
        }

        /// <summary>
        /// Key generation isn't supported by this dao, so any call throws NotImplementedException.
        /// </summary>
        public override int GetNextKey(object arg = null)
        {
            throw new NotImplementedException();
        }

        public override void MdoToModel(sal_ELMStatus mdo, ElmStatusModel model)
        {
            // Both arguments are checked before any copy, so a null argument throws and no field
            // is touched.
            DevExpress.Utils.Guard.ArgumentNotNull(model, nameof(model));
            DevExpress.Utils.Guard.ArgumentNotNull(mdo, nameof(mdo));

            model.Id = mdo.Id;
            // The second assignment wins, so model.Id ends up holding Key_ELMStatus.
            model.Id = mdo.Key_ELMStatus;
            model.Name = mdo.Name.SecureTrim();
            model.DeclarationsId = mdo.Declarations_ID.SecureTrim();
            model.RequestId = mdo.Request_ID.SecureTrim();
            model.ResponseId = mdo.Response_ID.SecureTrim();
            model.StatusReqId = mdo.StatusReq_ID.SecureTrim();
            model.StatusResId = mdo.StatusRes_ID.SecureTrim();
            model.Status = mdo.Status.SecureTrim();
            model.TransmissionDate = mdo.TransmissionDate;
            model.GueltigBis = mdo.Gueltig_bis;
            model.SalaryRequestObj = mdo.SalaryRequestObj.SecureTrim();
            model.SalaryResponseObj = mdo.SalaryResponseObj.SecureTrim();
            model.MAKeys = mdo.MAKeys.SecureTrim();
            model.TestCase = mdo.TestCase;
            model.ErsatzMeldung = mdo.ErsatzMeldung;
            model.OrgXML = mdo.OrgXML.SecureTrim();
            model.FKLohnLauf = mdo.FK_LohnLauf;
            model.ElmVersion = mdo.ElmVersion.SecureTrim();
            model.BVGDate = mdo.BVGDate;
            model.Period = mdo.Period;
            model.JobFinished = mdo.JobFinished;
            model.VersicherungsTyp = mdo.VersicherungsTyp;
        }

        public override void ModelToMdo(Session session, ElmStatusModel model, sal_ELMStatus mdo)
        {
            // Id and Key_ELMStatus both receive model.Id, which keeps the two keys equal on the
            // stored object. Unlike MdoToModel, no null check is made here.
            mdo.Id = model.Id;
            mdo.Id = model.Id;
            mdo.Key_ELMStatus = model.Id;
            mdo.Name = model.Name.SecureTrim();
            mdo.Declarations_ID = model.DeclarationsId.SecureTrim();
            mdo.Request_ID = model.RequestId.SecureTrim();
            mdo.Response_ID = model.ResponseId.SecureTrim();
            mdo.StatusReq_ID = model.StatusReqId.SecureTrim();
            mdo.StatusRes_ID = model.StatusResId.SecureTrim();
            mdo.Status = model.Status.SecureTrim();
            mdo.TransmissionDate = model.TransmissionDate;
            mdo.Gueltig_bis = model.GueltigBis;
            mdo.SalaryRequestObj = model.SalaryRequestObj.SecureTrim();
            mdo.SalaryResponseObj = model.SalaryResponseObj.SecureTrim();
            mdo.MAKeys = model.MAKeys.SecureTrim();
            mdo.TestCase = model.TestCase;
            mdo.ErsatzMeldung = model.ErsatzMeldung;
            mdo.OrgXML = model.OrgXML.SecureTrim();
            mdo.FK_LohnLauf = model.FKLohnLauf;
            mdo.ElmVersion = model.ElmVersion.SecureTrim();
            mdo.BVGDate = model.BVGDate;
            mdo.Period = model.Period;
            mdo.JobFinished = model.JobFinished;
            mdo.VersicherungsTyp = model.VersicherungsTyp;
        }

        /// <summary>
        /// With abgeholteAnzeigen true every status row of the current ELM version is returned;
        /// with false, only rows for which HatNichtAbgeholteResult is true.
        /// </summary>
        public List<ElmStatusModel> Data(bool abgeholteAnzeigen)
        {
            // The session is disposed on return, so ToList runs the query and the models are built
            // before the session closes.
            using (var session = new Session())
            {
                var data = new XPCollection<sal_ELMStatus>(session) { Criteria = _elm5Filter, DeleteObjectOnRemove = true };

                if (abgeholteAnzeigen)
                {
                    return data.ToList().ConvertAll(x => new ElmStatusModel(x));
                }

                return data.Where(i => _elmResultDao.HatNichtAbgeholteResult(session, i)).ToList().ConvertAll(x => new ElmStatusModel(x));
            }
        }

        /// <summary>
        /// Returns the status row of the current ELM version for a declaration ID, or creates and
        /// saves one. Without a session argument the default XPO session is used.
        /// </summary>
        public sal_ELMStatus GetOrCreate(string declarationId, Session session = null)
        {
            if (session == null)
            {
                session = XpoDefault.Session;
            }

            var data = new XPCollection<sal_ELMStatus>(session) { Criteria = CriteriaOperator.And(CriteriaOperator.Parse("Declarations_ID == ?", declarationId), _elm5Filter) };

            // Reload makes the collection query the database again instead of using objects
            // already held in the session.
            data.Reload();
            var result = data.FirstOrDefault();
            if (result != null)
            {
                return result;
            }

            // A new row gets only the declaration ID and the current ELM version. Save on a plain
            // XPO Session writes it at once, so the caller gets a stored object.
            result = new sal_ELMStatus(session) { Declarations_ID = declarationId, ElmVersion = FormatElmVersion(Utils20200220.CreateUserAgent().StandardVersion) };
            result.Save();

            return result;
        }

        /// <summary>
        /// Records one status response for a declaration and returns it as a model. Optional
        /// arguments only overwrite stored values when they are given (period,
        /// mitarbeiterSelection, name, xmlData, request), while bvgDate, isTestCase,
        /// isErsatzMeldung and uart are always written, so a null bvgDate clears a stored date.
        /// response must not be null, since its runtime type is read first.
        /// </summary>
        public ElmStatusModel Speichern(string name, GetStatusFromDeclareSalaryResponse response, GetStatusFromDeclareSalaryRequest request, int uart, bool isTestCase = false, bool isErsatzMeldung = false, string xmlData = null, List<int> mitarbeiterSelection = null, DateTime? bvgDate = null, IRange<DateTime> period = null)
        {
            var ser = new XmlSerializer(response.GetType());
            using (var writer = new StringWriter(CultureInfo.InvariantCulture))
            {
                using (var session = new Session())
                {
                    // The response is written to XML before the row is loaded; the resulting
                    // string becomes SalaryResponseObj.
                    ser.Serialize(writer, response);
                    // The row is found or created inside this method's own session, so the later
                    // changes and Save act on the same session.
                    var mdo = GetOrCreate(response.ResponseContext.DeclarationID, session);
                    mdo.SalaryResponseObj = writer.ToString();
                    mdo.Declarations_ID = response.ResponseContext.DeclarationID;
                    mdo.ElmVersion = FormatElmVersion(Utils20200220.CreateUserAgent().StandardVersion);
                    if (period != null)
                    {
                        mdo.Period = Render(period);
                    }
                    if (mitarbeiterSelection.IsNotNullOrEmpty())
                    {
                        // Employee keys are stored as one comma-separated string, for example a
                        // selection of 3 and 17 becomes "3,17".
                        mdo.MAKeys = string.Join(",", mitarbeiterSelection);
                    }

                    mdo.BVGDate = bvgDate;
                    mdo.TestCase = isTestCase;
                    mdo.ErsatzMeldung = isErsatzMeldung;
                    mdo.VersicherungsTyp = uart;

                    if (request != null)
                    {
                        using (var requestWriter = new StringWriter(CultureInfo.InvariantCulture))
                        {
                            var requestSer = new XmlSerializer(request.GetType());
                            requestSer.Serialize(requestWriter, request);
                            mdo.SalaryRequestObj = requestWriter.ToString();
                        }
                    }

                    // The request ID is only filled while empty, so the first request ID seen for
                    // a declaration is kept on later status calls.
                    if (string.IsNullOrWhiteSpace(mdo.Request_ID))
                    {
                        mdo.Request_ID = response.ResponseContext.RequestID;
                    }
                    mdo.Response_ID = response.ResponseContext.ResponseID;
                    mdo.TransmissionDate = response.ResponseContext.TransmissionDate;
                    if (name.IsNotNullOrEmpty())
                    {
                        mdo.Name = name;
                    }

                    if (xmlData.IsNotNullOrEmpty())
                    {
                        mdo.OrgXML = xmlData;
                    }
                    
                    // The link to the payroll run is taken from the current run key at save time,
                    // not from an argument.
                    mdo.FK_LohnLauf = Lohnlauf.AktuellerKey;
                    mdo.JobFinished = response.JobFinished;

                    // A job that isn't finished gets the validity and plausibility check text, a
                    // finished one gets the finished text.
                    mdo.Status = !response.JobFinished ? Resources.ELMStatus_Speichern_Gültigkeits__und_Plausibilitätskontrolle__ : Resources.ELMStatus_Speichern_Fertig;

                    // Institution results are written before the status row itself is saved; they
                    // are keyed by mdo.Id, which already refers to a stored row because
                    // GetOrCreate saves new rows.
                    SaveResults(session, mdo.Id, response, uart);

                    mdo.Save();
                    return new ElmStatusModel(mdo);
                }
            }
        }

        /// <summary>
        /// Writes nothing when the response has no plausibility state or only an empty one. Any
        /// other item is cast to PlausibleNotificationsType, so an item of another type throws
        /// InvalidCastException.
        /// </summary>
        private void SaveResults(Session session, int elmStatusId, GetStatusFromDeclareSalaryResponse response, int uart)
        {
            var plausibilityState = response.PlausibilityState?.Item;

            if (plausibilityState == null || plausibilityState is EmptyType)
            {
                return;
            }

            var x = ((PlausibleNotificationsType)response.PlausibilityState.Item).JobState;

            // Each job-state list goes to the overload matching its element type, and a null list
            // is passed on as null and skipped there. Statistic is a single WorkingStateType and
            // uses its own overload.
            SaveResults(session, elmStatusId, x.TaxAtSource?.ToList(), SwissdecAuswahl.QST);
            // When uart includes StratSpezial, the AHV, FAK and BVG results are all filed under
            // StratSpezial instead of their own types, so the name and type stored for them change
            // with uart.
            SaveResults(session, elmStatusId, x.AHVAVS?.ToList(), Commons.Utils.IsOfType(uart, SwissdecAuswahl.StratSpezial) ? SwissdecAuswahl.StratSpezial : SwissdecAuswahl.AHVIV);
            SaveResults(session, elmStatusId, x.FAKCAF?.ToList(), Commons.Utils.IsOfType(uart, SwissdecAuswahl.StratSpezial) ? SwissdecAuswahl.StratSpezial : SwissdecAuswahl.ALV);
            SaveResults(session, elmStatusId, x.KTGAMC?.ToList(), SwissdecAuswahl.KTG);
            SaveResults(session, elmStatusId, x.UVGLAA?.ToList(), SwissdecAuswahl.UVG);
            SaveResults(session, elmStatusId, x.UVGZLAAC?.ToList(), SwissdecAuswahl.UVGZusatz);
            SaveResults(session, elmStatusId, x.Tax?.ToList(), SwissdecAuswahl.Steuer);
            SaveResults(session, elmStatusId, x.Statistic, SwissdecAuswahl.STAT);
            SaveResults(session, elmStatusId, x.TaxCrossborder?.ToList(), SwissdecAuswahl.QSTGrenzgaenger);
            SaveResults(session, elmStatusId, x.BVGLPP?.ToList(), Commons.Utils.IsOfType(uart, SwissdecAuswahl.StratSpezial) ? SwissdecAuswahl.StratSpezial : SwissdecAuswahl.BVG);
        }

        /// <summary>
        /// Writes the outcome of one institution into its result row; a null entry is skipped.
        /// Status gets the enum name of the chosen response element, for example "Success" or
        /// "Error".
        /// </summary>
        private void SaveResult(Session session, int elmStatusId, WorkingStateMultiType w, SwissdecAuswahl type)
        {
            if (w == null)
            {
                return;
            }

            // The institution name from GetName is both the lookup key and the stored
            // InstitutionIDRef, so the same institution on a later response updates the same row.
            var mdo = _elmResultDao.Get(session, elmStatusId, type, GetName(type, w));
            mdo.InstitutionIDRef = GetName(type, w);
            mdo.Status = w.ItemElementName.ToString();
            mdo.VersicherungsTyp = Convert.ToInt32(type);
            mdo.Name = type.GetDescription();
            switch (w.ItemElementName)
            {
                case ItemChoiceType9.Error:
                    if (w.Item is ErrorResponseType err)
                    {
                        mdo.Warnungen = _utils20200220.RenderErrors(err);
                    }
                    break;
                case ItemChoiceType9.Ignored:
                    mdo.Warnungen = Resources.ELMStatus_SaveResult_Ignoriert;
                    break;
                case ItemChoiceType9.Processing:
                    mdo.Warnungen = Resources.ELMStatus_Speichern_Gültigkeits__und_Plausibilitätskontrolle__;
                    break;
                case ItemChoiceType9.Success:
                    if (w.Item is SuccessResponseType success)
                    {
                        // Credentials are taken from the first block present in this order:
                        // completion with result, dialog with result, then result alone. Only the
                        // completion block also sets URL and expiry date.
                        if (success.CompletionAndResult != null)
                        {
                            mdo.URL = success.CompletionAndResult.Completion.Url;
                            mdo.Key = success.CompletionAndResult.Credentials.Key;
                            mdo.Passwort = success.CompletionAndResult.Credentials.Password;
                            mdo.Gueltig_bis = success.CompletionAndResult.Completion.ExpiryDate;
                        }
                        else if (success.DialogAndResult?.Credentials != null)
                        {
                            mdo.Key = success.DialogAndResult.Credentials.Key;
                            mdo.Passwort = success.DialogAndResult.Credentials.Password;
                        }
                        else if (success.Result?.Credentials != null)
                        {
                            mdo.Key = success.Result.Credentials.Key;
                            mdo.Passwort = success.Result.Credentials.Password;
                        }

                        // On success Warnungen is always replaced by the rendered informations,
                        // clearing any earlier text.
                        mdo.Warnungen = _utils20200220.RenderInformations(success.ResponseState);
                    }
                    break;
            }

            mdo.Save();
        }

        /// <summary>
        /// Tax results carry a canton, which is added to the display name and, through GetName, to
        /// the lookup key, so each canton gets its own row.
        /// </summary>
        private void SaveResult(Session session, int elmStatusId, TaxWorkingStateType w, SwissdecAuswahl type)
        {
            if (w == null)
            {
                return;
            }

            var mdo = _elmResultDao.Get(session, elmStatusId, type, GetName(type, w));
            mdo.InstitutionIDRef = GetName(type, w);
            mdo.Status = w.ItemElementName.ToString();
            mdo.VersicherungsTyp = Convert.ToInt32(type);
            mdo.Name = string.Format("{0} {1}", type.GetDescription(), w.canton);
            mdo.Status = w.ItemElementName.ToString();
            switch (w.ItemElementName)
            {
                case ItemChoiceType10.Error:
                    if (w.Item is ErrorResponseType err)
                    {
                        mdo.Warnungen = _utils20200220.RenderErrors(err);
                    }
                    break;
                case ItemChoiceType10.Ignored:
                    mdo.Warnungen = Resources.ELMStatus_SaveResult_Ignoriert;
                    break;
                case ItemChoiceType10.Processing:
                    mdo.Warnungen = Resources.ELMStatus_Speichern_Gültigkeits__und_Plausibilitätskontrolle__;
                    break;
                case ItemChoiceType10.Success:
                    // Warnungen is only set on success when the response has a warning; otherwise
                    // the stored text is left as it was.
                    if (w.Item is TaxStateSuccessType success)
                    {
                        if (success.ResponseState?.Warning != null)
                        {
                            mdo.Warnungen = _utils20200220.RenderInformations(success.ResponseState);
                        }
                    }
                    break;
            }

            mdo.Save();
        }

        /// <summary>
        /// Handles the single statistic result. GetName accepts only STAT here and throws for other
        /// types.
        /// </summary>
        private void SaveResults(Session session, int elmStatusId, WorkingStateType w, SwissdecAuswahl type)
        {
            if (w == null)
            {
                return;
            }

            var institutionIdRef = GetName(type, w);
            var mdo = _elmResultDao.Get(session, elmStatusId, type, institutionIdRef);
            mdo.InstitutionIDRef = institutionIdRef;
            mdo.Status = w.ItemElementName.ToString();
            mdo.VersicherungsTyp = Convert.ToInt32(type);
            mdo.Name = type.GetDescription();
            mdo.Status = w.ItemElementName.ToString();
            switch (w.ItemElementName)
            {
                case ItemChoiceType9.Error:
                    if (w.Item is ErrorResponseType err)
                    {
                        mdo.Warnungen = _utils20200220.RenderErrors(err);
                    }
                    break;
                case ItemChoiceType9.Ignored:
                    mdo.Warnungen = Resources.ELMStatus_SaveResult_Ignoriert;
                    break;
                case ItemChoiceType9.Processing:
                    mdo.Warnungen = Resources.ELMStatus_Speichern_Gültigkeits__und_Plausibilitätskontrolle__;
                    break;
                case ItemChoiceType9.Success:
                    if (w.Item is SuccessResponseType success)
                    {
                        // Here a present result block is preferred over a dialog block, the
                        // reverse of the order in the WorkingStateMultiType overload.
                        if (success.CompletionAndResult != null)
                        {
                            mdo.Gueltig_bis = success.CompletionAndResult.Completion.ExpiryDate;
                            mdo.URL = success.CompletionAndResult.Completion.Url;
                            mdo.Key = success.CompletionAndResult.Credentials.Key;
                            mdo.Passwort = success.CompletionAndResult.Credentials.Password;
                        }
                        else if (success.Result?.Credentials != null)
                        {
                            mdo.Key = success.Result.Credentials.Key;
                            mdo.Passwort = success.Result.Credentials.Password;
                        }
                        else if (success.DialogAndResult?.Credentials != null)
                        {
                            mdo.Key = success.DialogAndResult.Credentials.Key;
                            mdo.Passwort = success.DialogAndResult.Credentials.Password;
                        }

                        mdo.Warnungen = _utils20200220.RenderInformations(success.ResponseState);
                    }
                    break;
            }

            mdo.Save();
        }

        /// <summary>
        /// Tax rows are named by canton, for example canton "ZH" gives "STEUER ZH"; any type other
        /// than Steuer throws.
        /// </summary>
        private string GetName(SwissdecAuswahl type, TaxWorkingStateType item)
        {
            if (type == SwissdecAuswahl.Steuer)
            {
                return $"STEUER {item.canton}";
            }

            throw new ArgumentOutOfRangeException(nameof(type), type, null);
        }

        private string GetName(SwissdecAuswahl type, WorkingStateType item)
        {
            if (type == SwissdecAuswahl.STAT)
            {
                return "STATISTIK";
            }

            throw new ArgumentOutOfRangeException(nameof(type), type, null);
        }

        /// <summary>
        /// Institution types use the institutionIDRef sent in the response, while STAT always maps
        /// to the fixed name "STATISTIK". Any other type throws ArgumentOutOfRangeException, which
        /// ends the save of the remaining results.
        /// </summary>
        private string GetName(SwissdecAuswahl type, WorkingStateMultiType item)
        {
            switch (type)
            {
                case SwissdecAuswahl.QST:
                case SwissdecAuswahl.AHVIV:
                case SwissdecAuswahl.ALV:
                case SwissdecAuswahl.KTG:
                case SwissdecAuswahl.UVG:
                case SwissdecAuswahl.UVGZusatz:
                case SwissdecAuswahl.BVG:
                case SwissdecAuswahl.QSTGrenzgaenger:
                case SwissdecAuswahl.StratSpezial:
                    return item.institutionIDRef;
                case SwissdecAuswahl.STAT:
                    return "STATISTIK";
            }

            throw new ArgumentOutOfRangeException(nameof(type), type, null);
        }

        /// <summary>
        /// Null and empty lists write nothing; otherwise each entry is saved in list order.
        /// </summary>
        private void SaveResults(Session session, int elmStatusId, List<TaxWorkingStateType> data, SwissdecAuswahl type)
        {
            if (data.IsNullOrEmpty())
            {
                return;
            }

            data?.ForEach(x => SaveResult(session, elmStatusId, x, type));
        }

        private void SaveResults(Session session, int elmStatusId, List<WorkingStateMultiType> data, SwissdecAuswahl type)
        {
            if (data.IsNullOrEmpty())
            {
                return;
            }

            data?.ForEach(x => SaveResult(session, elmStatusId, x, type));
        }

        /// <summary>
        /// Formats the period as start and end date joined by " - ", using the current culture; a
        /// null period gives an empty string.
        /// </summary>
        private string Render(IRange<DateTime> period)
        {
            if (period != null)
            {
                return $"{period.Start: dd.MM.yyyy} - {period.End: dd.MM.yyyy}";
            }
            return string.Empty;
        }

        /// <summary>
        /// Uses the invariant culture with one decimal place, so 5m becomes "5.0" no matter the
        /// user's locale; the filter, GetOrCreate and Speichern all rely on this single format
        /// matching stored values.
        /// </summary>
        public static string FormatElmVersion(decimal version) => version.ToString("n1", CultureInfo.InvariantCulture);
    }
}
