/*
 * A configuration entry stored as a string key and a string value, with four numbered description
 * texts.
 */
using Commons.API.Model;

namespace PayrollAdminBIZ.API.Model
{
    public interface IConfigItem : IModel
    {
        string Key { get; set; }
        string Value { get; set; }
        string Bezeichnung0 { get; set; }
        string Bezeichnung1 { get; set; }
        string Bezeichnung2 { get; set; }
        string Bezeichnung3 { get; set; }
    }
}
