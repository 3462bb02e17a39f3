namespace TopalLohnDataExporter.Connections
{
    /// <summary>
    /// The login the user types into the window.
    /// </summary>
    public class DbConnection
    {
        public string ServerName { get; set; }
        public string Catalog { get; set; }
        public string DBUser { get; set; }
        public string DBPassword { get; set; }
        public bool IntegratedSecurity { get; set; }
    }
}
