namespace PayrollAdminBIZ.API.Config
{
    /// <summary>
    /// The master (administration) database.
    /// </summary>
    public static class MasterDB
    {
        public const string Database = nameof(Commons.API.DAL.Database.ADM);

        /// <summary>
        /// The SQL login of the master database, set by whoever starts the migration; none is given here.
        /// </summary>
        public static string Login { get; set; }

        public static string PWD { get; set; }
    }
}
