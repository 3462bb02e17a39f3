/*
 * A named database template held as raw bytes, with a separate MD5 byte field.
 */
using Commons.API.Model;

namespace PayrollAdminBIZ.API.Model
{
    public interface IDbTemplate : IModel
    {
        string Name { get; set; }
        byte[] MD5 { get; set; }
        byte[] Content { get; set; }
    }
}
