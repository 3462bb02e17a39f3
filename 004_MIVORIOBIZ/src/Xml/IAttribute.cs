namespace MIVORIO.BIZ.Xml
{
    public interface IAttribute
    {
        string Name { get; }
        string Value { get; }
        string NameSpace { get; }
    }
}
