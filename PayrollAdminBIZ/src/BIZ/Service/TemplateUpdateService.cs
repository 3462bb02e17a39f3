/*
 * Keeps the database templates on a set of servers in line with a template embedded in the
 * resources. It uses an MD5 checksum stored on the template record named "Payroll_Leer" to decide
 * whether anything needs doing. UpdateTemplates first compares the hash of the embedded bytes with
 * the stored hash and returns without reporting progress if they match. Otherwise it updates each
 * server in turn through the server service. Only after the loop finishes does it store the new
 * hash, so an exception part-way through leaves the old hash in place and the next run tries
 * again.
 */
using Commons.API.Model;
using NLog;
using PayrollAdminBIZ.API.Model;
using PayrollAdminBIZ.API.Service;
using System.Collections.Generic;
using System.Linq;
using System;
using System.Security.Cryptography;

namespace PayrollAdminBIZ.BIZ.Service
{
    internal class TemplateUpdateService: ITemplateUpdateService
    {
        public TemplateUpdateService(IDbServerService serverService, IDbTemplateService dbTemplateService)
        {
            _serverService = serverService;
            _dbTemplateService = dbTemplateService;
        }
        public void UpdateTemplates(List<IDbServer> servers, Action<int,int,string> progressAction)
        {
            // A missing template record or a null stored hash counts as different, so the update
            // runs.
            if (!HasToUpdateTemplates())
            {
                Logger.Debug("No need to update templates");
                return;
            }

            Logger.Debug("Start updating templates");
            // Progress is (step, total, message): step 0 announces the start, then steps 1..N are
            // reported before each server is updated. With 3 servers the calls are (0,3), (1,3),
            // (2,3), (3,3).
            progressAction?.Invoke(0, servers.Count, Properties.Resources.TemplateUpdateService_UpdateTemplates_Vorlagen_werden_aktualisiert);

            int count = 1;

            foreach (var s in servers)
            {
                Logger.Debug("Start updating server " + s.Name + " templates");

                progressAction?.Invoke(count, servers.Count, string.Format(Properties.Resources.TemplateUpdateService_UpdateTemplates_Vorlagen_auf__0__werden_aktualisiert,s.Name));
                _serverService.UpdateTemplates(s);

                count++;

                Logger.Debug("server " + s.Name + " templates updated");
            }

            UpdateMD5();
            Logger.Debug("templates sucessfully updated");
        }

        private void UpdateMD5()
        {
            Logger.Debug("Updating MD5");

            var templates = _dbTemplateService.GetAll();

            UpdateMD5ForTemplate(templates, "Payroll_Leer", Template);
            Logger.Debug("MD5 updated");
        }

        private void UpdateMD5ForTemplate(List<IDbTemplate> templates, string templateName, byte[] content)
        {
            // The template list is fetched again after the servers are updated rather than reusing
            // the copy read by HasToUpdateTemplates.
            var template = templates.FirstOrDefault(x => x.Name == templateName);

            // Without a matching record nothing is saved, so the next call will again find the
            // hashes different and update every server.
            if (template == null)
            {
                return;
            }

            Logger.Debug("Updating MD5 for " + templateName);

            Logger.Debug("=>Checksum Template: " + Utils.ToHex(template.MD5, false));

            using (var md5 = MD5.Create())
            {
                // One TransformFinalBlock over the whole array hashes it in a single pass, after
                // which Hash holds the 16-byte digest.
                md5.TransformFinalBlock(content, 0, content.Length);
                template.MD5 = md5.Hash;


                Logger.Debug("=>Checksum toStore: " + Utils.ToHex(md5.Hash,false));

                _dbTemplateService.Save(template);

                Logger.Debug("=>Checksum stored: " + Utils.ToHex(template.MD5, false));

                Logger.Debug("MD5 for " + templateName + " saved : " + Utils.ToHex(md5.Hash, false));
            }

        }

        private bool HasToUpdateTemplates()
        {
            Logger.Debug("Check if templates needs to be updated");
            var template = _dbTemplateService.GetAll().FirstOrDefault(x => x.Name == "Payroll_Leer");

            return !HasSameCheckSum(template, Template);
        }

        /// <summary>
        /// The property returns a new lambda each time it is read; HasToUpdateTemplates reads it
        /// once per check.
        /// </summary>
        private Func<IDbTemplate, byte[], bool> HasSameCheckSum => (template, content) =>
        {
            if (template == null)
            {
                return false;
            }

            using (var md5 = MD5.Create())
            {
                md5.TransformFinalBlock(content, 0, content.Length);
                Logger.Debug("=>Checksum FILE: " + Utils.ToHex(md5.Hash, false));
                Logger.Debug("=>Checksum STORED: " + Utils.ToHex(template.MD5, false));

                // SequenceEqual compares the bytes themselves; a null stored hash short-circuits
                // to false before the comparison.
                var result = template.MD5 != null && md5.Hash.SequenceEqual(template.MD5);

                Logger.Debug($"=>Checksum Equal: {result}");

                return result;
            }
        };
        private readonly IDbServerService _serverService;
        private readonly IDbTemplateService _dbTemplateService;
        /// <summary>
        /// The embedded template bytes are read once per instance and used both for the check and
        /// for the hash that gets stored.
        /// </summary>
        private readonly byte[] Template = Properties.Resources.Payroll_Vorlage_3_5_20220712;

        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
    }
}
