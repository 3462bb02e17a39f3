/*
 * Lists the channels a report can be published through, in a fixed order: printer and document
 * always, then mail and EPost only when their configuration is active.
 */
using System.Collections.Generic;
using Commons;
using MIVORIO.BIZ.Dao;
using MIVORIO.BIZ.Mail;
using StructureMap;

namespace MIVORIO.BIZ.Service;

[AlwaysUnique]
public class ReportPublishServiceProvider
{
    private readonly SMTPConfig _smtpConfig;
    private readonly EPostConfig _epostConfig;

    /// <summary>
    /// Both configurations are built once per provider, and the attribute gives every resolve its
    /// own provider.
    /// </summary>
    public ReportPublishServiceProvider(IConfigDao configDao)
    {
        _smtpConfig = new SMTPConfig(configDao);
        _epostConfig = new EPostConfig(configDao);
    }

    public List<LinkServiceType> Get()
    {
        var result = new List<LinkServiceType>
                     {
                         LinkServiceType.PrinterService,
                         LinkServiceType.DocumentService
                     };

        if (_smtpConfig.IsActive)
        {
            result.Add(LinkServiceType.SMTPService);
        }

        if (_epostConfig.IsActive)
        {
            result.Add(LinkServiceType.EPostService);
        }

        return result;
    }
}
