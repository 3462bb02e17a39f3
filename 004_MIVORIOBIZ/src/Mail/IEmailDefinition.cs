namespace MIVORIO.BIZ.Mail
{
    public interface IEMailDefinition<out T>
    {
        string BodyKey { get; }
        string SubjectKey { get; }
        T Model { get; }
    }
}
