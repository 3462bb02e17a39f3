namespace MIVORIO.BIZ.Xml
{
    public interface IProcessor
    {
        void Process();
    }
}
