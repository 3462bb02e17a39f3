/*
 * Lists the report output channels currently offered. PDF and the Achsen report are always
 * included, while mail and e-post are added only when their configuration is active. Both
 * configuration objects are built in the constructor from the injected config DAO.
 */
using Commons;
using System.Collections.Generic;
using StructureMap;
using MIVORIO.BIZ.Dao;
using MIVORIO.BIZ.Mail;

namespace MIVORIO.BIZ.Service
{
    [AlwaysUnique]
    public class ReportPublishServiceProvider
    {
        private readonly SMTPConfig _smtpConfig;
        private readonly EPostConfig _epostConfig;

        public ReportPublishServiceProvider(IConfigDao configDao)
        {
            _smtpConfig = new SMTPConfig(configDao);
            _epostConfig = new EPostConfig(configDao);
        }

        /// <summary>
        /// The result is ordered ReportPdf, ReportAchsen, then ReportMail and ReportEpost when
        /// those are active.
        /// </summary>
        public List<LinkServiceType> Get()
        {
            var link = new List<LinkServiceType>()
                {LinkServiceType.ReportPdf, LinkServiceType.ReportAchsen};

            if (_smtpConfig.IsActive)
                link.Add(LinkServiceType.ReportMail);
            if (_epostConfig.IsActive)
                link.Add(LinkServiceType.ReportEpost);

            return link;
        }
    }
}
