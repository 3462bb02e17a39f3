/*
 * Collects per-recipient outcomes in two dictionaries, one for errors and one for messages, keyed
 * by the address string. Repeated entries for the same key are joined with newlines, and results
 * from several sends can be merged in. Successful is true only when no error has been recorded,
 * whatever messages exist.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Payroll.EmailService
{
    public class SendMailResult
    {
        private Dictionary<string, string> Errors { get; }

        private Dictionary<string, string> Messages { get; }

        public bool Successful
        {
            get { return Errors.Any() == false; }
        }

        public SendMailResult()
        {
            Errors = new Dictionary<string, string>();
            Messages = new Dictionary<string, string>();

        }

        /// <summary>
        /// Joins all error texts with newlines, one recipient's block after another. Each block may
        /// itself span several lines.
        /// </summary>
        public string ErrorMessages => string.Join(Environment.NewLine, Errors.Values);

        public SendMailResult AddError(string mailTo, string error)
        {
            return AddOrUpdate(Errors, mailTo, error);
        }

        public SendMailResult AddMessage(string mailTo, string msg)
        {
            return AddOrUpdate(Messages, mailTo, msg);
        }

        public SendMailResult AddResponses(List<SendMailResult> responses)
        {
            foreach (var response in responses)
            {
                AddResponse(response);
            }
            return this;
        }

        /// <summary>
        /// Merges another result key by key, so an address present in both ends up with both texts.
        /// It returns void, unlike the other adders, so it cannot be chained.
        /// </summary>
        public void AddResponse(SendMailResult response)
        {
            foreach (var err in response.Errors)
            {
                AddError(err.Key, err.Value);
            }
            foreach (var suc in response.Messages)
            {
                AddMessage(suc.Key, suc.Value);
            }
        }

        /// <summary>
        /// Example: AddError("a", "timeout") followed by AddError("a", "refused") leaves
        /// Errors["a"] as "timeout", a newline, then "refused". A null key throws
        /// ArgumentNullException from the dictionary.
        /// </summary>
        private SendMailResult AddOrUpdate(IDictionary<string, string> dict, string mailTo, string msg)
        {
            if (dict.ContainsKey(mailTo))
            {
                string oldMessage;
                if (dict.TryGetValue(mailTo, out oldMessage)) dict[mailTo] = oldMessage + Environment.NewLine + msg;
            }
            else dict.Add(mailTo, msg);

            return this;
        }

        public override string ToString()
        {
            return $"SendResponse[ errors:{Errors.Count}, messages:{Messages.Count}]";
        }
    }
}
