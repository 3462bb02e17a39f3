namespace Commons
{
    /// <summary>
    /// Which database dialect the SQL that formats dates and limits rows is written for. The
    /// program's database is SQL Server.
    /// </summary>
    public static class DateTimeFormat
    {
        public static bool MSSQL { get; set; } = true;

        public static bool MYSQL { get; set; }
    }
}
