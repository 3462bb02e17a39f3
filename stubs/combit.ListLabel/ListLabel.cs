// Stand-in for List & Label's (combit) ListLabel component: only the data-source settings a report is configured
// with (the root table bound as fields, and how it is bound).
namespace combit.Reporting
{
    public enum LlAutoMasterMode
    {
        None,
        AsFields
    }

    public class ListLabel
    {
        public string DataMember { get; set; }

        public LlAutoMasterMode AutoMasterMode { get; set; }
    }
}
