namespace MailClientOauth2.API
{
    /// <summary>
    /// Represents an email message data.
    /// </summary>
    public class EmailData
    {
        /// <summary>
        /// Gets the subject of the email.
        /// </summary>
        public string Subject { get; set; }

        /// <summary>
        /// Gets the body of the email.
        /// Should be in HTML format.
        /// </summary>
        public string Body { get; set; }

        /// <summary>
        /// Gets the recipient's email address.
        /// </summary>
        public string ToAddress { get; set; }
    }
}
