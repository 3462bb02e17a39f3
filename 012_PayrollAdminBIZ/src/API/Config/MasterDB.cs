namespace PayrollAdminBIZ.API.Config
{
    /// <summary>
    /// The master (administration) database.
    /// </summary>
    public static class MasterDB
    {
        public const string Database = nameof(Commons.API.DAL.Database.ADM);
    }
}
