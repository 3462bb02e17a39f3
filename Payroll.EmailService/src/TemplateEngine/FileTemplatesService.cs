/*
 * Resolves a template name and optional culture to a .template file in one directory and renders
 * it with RazorEngine against a dynamic model. The constructor fixes the directory under the
 * file system service's current directory and picks HTML-encoded or raw output once, so one instance renders only one
 * kind of output. Parse looks for name_lang.template, then name_de.template, then name.template.
 * It throws FileNotFoundException when none of them exists, and otherwise hands the full path to
 * the engine.
 */
using System;
using System.Globalization;
using System.IO;
using Commons.API.Service;
using Microsoft.CSharp.RuntimeBinder;
using NLog;
using Payroll.EmailService.API;
using Payroll.EmailServiceMIVORIO.BIZ.TemplateEngine;
using RazorEngine;
using RazorEngine.Configuration;
using RazorEngine.Templating;
using RazorEngine.Text;

namespace Payroll.EmailService.TemplateEngine
{
    public class FileTemplatesService : ITemplatesService
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Fallback language. It is tried when the requested language has no file, and it is used
        /// directly when no culture is given.
        /// </summary>
        private const string DefaultLanguage = "de";
        private const string TemplateFileNameWithCultureTemplate = "{0}_{1}.template";
        private const string TemplateFileNameWithoutCultureTemplate = "{0}.template";

        private readonly IFileSystemService _fileSystemService;
        private ITemplateEngine _templateEngine;
        private readonly string _templatesDirectoryFullName;

        // ReSharper disable once MemberCanBePrivate.Global
        public FileTemplatesService(IFileSystemService fileSystemService, string templatesDirectoryName, bool isHtml)
        {
            _fileSystemService = fileSystemService;
            // The full directory path is computed once here, so a later change of the current
            // directory does not move where templates are looked up.
            _templatesDirectoryFullName = Path.Combine(_fileSystemService.GetCurrentDirectory(), templatesDirectoryName);
            Init(isHtml);
        }

        private void Init(bool isHtml)
        {
            Logger.Debug("Initializing Template Service..");
            var templateServiceConfiguration = new TemplateServiceConfiguration
            {
                Language = Language.CSharp
            };

            if (isHtml)
            {
                // HTML mode encodes the values written into the template, while raw mode writes
                // them unchanged for plain-text output.
                templateServiceConfiguration.EncodedStringFactory = new HtmlEncodedStringFactory();
            }
            else
            {
                templateServiceConfiguration.EncodedStringFactory = new RawStringFactory();
            }

            _templateEngine = new RazorTemplateEngine(new TemplateService(templateServiceConfiguration));
        }

        public string Parse(string templateName, dynamic model, CultureInfo cultureInfo = null)
        {
            var file = GetFile(templateName, cultureInfo);
            return _templateEngine.Parse(file, model);
        }

        private string GetFile(string templateName, CultureInfo cultureInfo)
        {
            var fileName = TryGetFileName(templateName, cultureInfo);
            if (string.IsNullOrEmpty(fileName))
            {
                throw new FileNotFoundException("Template file not found for template '" + templateName + "' in '" + _templatesDirectoryFullName + "'");
            }
            return fileName;
        }

        private string TryGetFileName(string templateName, CultureInfo cultureInfo)
        {
            var language = GetLanguageName(cultureInfo);
            var fileName = GetFullFileName(templateName, language);
            if (_fileSystemService.FileExists(fileName))
            {
                return fileName;
            }

            // When the requested language already is the default, this skips a second lookup of
            // the same file.
            if (language != DefaultLanguage)
            {
                fileName = GetFullFileName(templateName, DefaultLanguage);
                if (_fileSystemService.FileExists(fileName))
                {
                    return fileName;
                }
            }

            // Last resort is the file without a language suffix. For example, name "lohn" with
            // culture fr-CH tries lohn_fr.template, then lohn_de.template, then lohn.template.
            fileName = GetFullFileName(templateName, string.Empty);
            if (!_fileSystemService.FileExists(fileName))
            {
                return string.Empty;
            }

            return fileName;
        }

        private static string GetLanguageName(CultureInfo cultureInfo)
        {
            // A null culture yields "de"; otherwise the two-letter code is lower-cased, so de-CH
            // gives "de".
            return cultureInfo?.TwoLetterISOLanguageName.ToLower() ?? DefaultLanguage;
        }

        private string GetFullFileName(string templateName, string language)
        {
            // An empty language selects the pattern without a suffix, so ("lohn", "") gives
            // "lohn.template" and ("lohn", "de") gives "lohn_de.template".
            var fileName = string.Format(string.IsNullOrEmpty(language) ? TemplateFileNameWithoutCultureTemplate : TemplateFileNameWithCultureTemplate, templateName, language);
            return Path.Combine(_templatesDirectoryFullName, fileName);
        }

        public override string ToString()
        {
            return "TemplatesService[ dir:" + _templatesDirectoryFullName + "]";
        }
    }
}
