namespace PayrollAdminBIZ.BIZ.Model
{
    /// <summary>
    /// Milliseconds taken to write and to read back a test file.
    /// </summary>
    public class ReadWriteTime
    {
        public long WriteTime { get; set; }
        public long ReadTime { get; set; }
    }
}
