/*
 * Collects per-recipient outcomes of mail sends in two dictionaries, errors and success messages,
 * each keyed by recipient address text. Responses from several sends are merged with AddResponse,
 * where repeated keys have their texts joined by line breaks. Convert then maps the keys to
 * employees and produces one status entry per matched address and outcome.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Commons;
using MIVORIO.BIZ.Mail.Models;

namespace MIVORIO.BIZ.Mail
{

    public class SendResponse
    {


        private Dictionary<string, string> Errors { get; }

        private Dictionary<string, string> Messages { get; }

        /// <summary>
        /// True whenever no error was recorded, including a response with no entries at all.
        /// </summary>
        public bool Successful => !Errors.Any();

        public SendResponse()
        {
            Errors = new Dictionary<string, string>();
            Messages = new Dictionary<string, string>();
        }

        public string ErrorMessages => string.Join(Environment.NewLine, Errors.Values);

        public SendResponse AddError(string mailTo, string error)
        {
            return AddOrUpdate(Errors, mailTo, error);
        }

        public SendResponse AddMessage(string mailTo, string msg)
        {
            return AddOrUpdate(Messages, mailTo, msg);
        }

        public SendResponse AddResponses(List<SendResponse> responses)
        {
            foreach (SendResponse response in responses)
            {
                AddResponse(response);
            }
            return this;
        }

        /// <summary>
        /// Copies errors first, then messages, each through AddOrUpdate, so an address already
        /// present here gets the new text appended rather than replaced.
        /// </summary>
        public void AddResponse(SendResponse response)
        {
            foreach (KeyValuePair<string, string> error in response.Errors)
            {
                AddError(error.Key, error.Value);
            }
            foreach (KeyValuePair<string, string> message in response.Messages)
            {
                AddMessage(message.Key, message.Value);
            }
        }

        /// <summary>
        /// Keys must match the mapping keys exactly, that is the text MailService took from the
        /// first To address; unmatched keys, such as "&lt;empty&gt;", are dropped. Errors come
        /// first in the list, then successes, and an address that has both gets two entries.
        /// </summary>
        public List<EmployeeMailState> Convert(IDictionary<string, sal_mitarbeiter> mappings)
        {
            List<EmployeeMailState> list = new List<EmployeeMailState>();
            foreach (KeyValuePair<string, string> error in Errors)
            {
                string key = error.Key;
                if (mappings.TryGetValue(key, out sal_mitarbeiter employee))
                {
                    list.Add(new EmployeeMailState
                    {
                        PersNr = employee.PersNr.SecureTrim(),
                        FirstName = employee.Vorname.SecureTrim(),
                        LastName = employee.Name.SecureTrim(),
                        EmailAddress = employee.persinfo5.SecureTrim(),
                        Status = new SendMailStatus
                        {
                            Status = SendStatus.ERROR,
                            Error = string.Join(",", error.Value)
                        }
                    });
                }
            }
            foreach (KeyValuePair<string, string> message in Messages)
            {
                string key = message.Key;
                sal_mitarbeiter employee;
                if (mappings.TryGetValue(key, out employee))
                {
                    list.Add(new EmployeeMailState
                    {
                        PersNr = employee.PersNr.SecureTrim(),
                        FirstName = employee.Vorname.SecureTrim(),
                        LastName = employee.Name.SecureTrim(),
                        EmailAddress = employee.persinfo5.SecureTrim(),
                        Status = new SendMailStatus
                        {
                            Status = SendStatus.SUCCESSFUL,
                            Error = null
                        }
                    });
                }
            }
            return list;
        }

        /// <summary>
        /// A new key stores the text as is; an existing key gets the new text appended after a line
        /// break, so "timeout" followed by "refused" becomes "timeout", a newline, then "refused".
        /// </summary>
        private SendResponse AddOrUpdate(IDictionary<string, string> dict, string mailTo, string msg)
        {
            if (dict.ContainsKey(mailTo))
            {
                if (dict.TryGetValue(mailTo, out string text))
                {
                    dict[mailTo] = text + Environment.NewLine + msg;
                }
            }
            else
            {
                dict.Add(mailTo, msg);
            }
            return this;
        }

        public override string ToString() => $"SendResponse[ errors:{Errors.Count}, messages:{Messages.Count}]";
    }
}
