namespace Commons
{
    /// <summary>
    /// Channel a report is published through, stored as a number in sal_publishing_status.PublishingType and
    /// sal_publishing_profile.PublishType. Numbered as the publishing profile gives them: 0 file, 1 printer,
    /// 2 mail, 3 e-post.
    /// </summary>
    public enum LinkServiceType
    {
        DocumentService = 0,
        PrinterService = 1,
        SMTPService = 2,
        EPostService = 3
    }
}
