/*
 * Hands out template services by TemplateType. Simple gets a new SimpleTemplatesService on every
 * call. TemplateHtml and TemplateRaw share two file-based services that are built lazily into a
 * pool keyed by the HTML flag. The pool is built on the first Get and rebuilt after
 * TemplateDirectory changes, because the setter clears it.
 */
using System;
using System.Collections.Generic;
using NLog;
using Commons.Service;
using Payroll.EmailService.API;
using Payroll.EmailService.Enums;

namespace Payroll.EmailService.TemplateEngine
{
    public class TemplateServiceProvider : ITemplateServiceProvider
    {
        
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Keyed by isHtml: true holds the HTML file service and false the raw one. Null means the
        /// pool has not been built for the current directory.
        /// </summary>
        private Dictionary<bool, ITemplatesService> _pool;

        private string _directory = "MailTemplates";

        public string TemplateDirectory
        {
            get { return _directory; }
            set 
            { 
                _directory = value;
                // Clearing the pool makes the next Get create services for the new directory.
                // Services returned earlier were built with the old directory.
                _pool = null;
            }
        }

        public ITemplatesService Get(TemplateType type)
        {
            // The pool is built even when the type is Simple, which never uses it.
            if (_pool == null)
            {
                InitPool();
            }
            ITemplatesService creator = null;
            switch (type)
            {
                case TemplateType.Simple:
                    creator = new SimpleTemplatesService();
                    break;
                case TemplateType.TemplateHtml:
                    _pool.TryGetValue(true, out creator);
                    break;
                case TemplateType.TemplateRaw:
                    _pool.TryGetValue(false, out creator);
                    break;
                default:
                    // Any value outside the three handled types throws here.
                    throw new ArgumentOutOfRangeException("type", type, null);
            }


            return creator;
        }

      
        private void InitPool()
        {
            _pool = new Dictionary<bool, ITemplatesService>
                {
                    {
                        true, CreateFileTemplateService(true)
                    },
                    {
                        false, CreateFileTemplateService(false)
                    }
                };
        }

        /// <summary>
        /// Each file service gets its own FileSystemService and the directory current at the time
        /// it is created.
        /// </summary>
        private ITemplatesService CreateFileTemplateService(bool isHtml)
        {
            var service = new FileTemplatesService(new FileSystemService(), TemplateDirectory, isHtml);
            Logger.Debug("Template Service initialized");
            return service;
        }
    }
}
