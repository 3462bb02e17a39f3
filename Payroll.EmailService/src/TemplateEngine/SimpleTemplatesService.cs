/*
 * Replaces each placeholder made of "{$", one or more digits 1 to 9, and "}" with the model's
 * value indexed by the whole match, so "{$1}" becomes model["{$1}"] through dynamic binding. The
 * model needs a string indexer, and the culture argument is ignored.
 */
using Payroll.EmailService.API;
using System;
using System.Text.RegularExpressions;

namespace Payroll.EmailService.TemplateEngine
{
    public class SimpleTemplatesService : ITemplatesService
    {
        private static readonly Regex regex = new Regex(@"({\$[1-9]+\})", RegexOptions.Compiled);

        public string Parse(string template, object model, System.Globalization.CultureInfo cultureInfo)
        {
            return regex.Replace(
                template,
                match => ((dynamic)model)[match.Groups[1].Value]);
        }
    }
}
