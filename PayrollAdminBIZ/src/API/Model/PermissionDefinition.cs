namespace PayrollAdminBIZ.API.Model
{
    /// <summary>
    /// A permission as the program checks it, matched against a user's permissions by OldId.
    /// </summary>
    public class PermissionDefinition
    {
        public int? OldId { get; set; }
    }
}
