/*
 * Holds one stored dialog message keyed by an int Id. The constructor copies the row with trimmed
 * story, request and response ids, and XML converts between the zipped Data bytes and text.
 */
using Commons;
using Payroll.Model;
using MIVORIO.BIZ.Dao;

namespace MIVORIO.BIZ.Model
{
    public class ElmDialogModel : ModelBase<int>
    {
        private string _xml;

        public ElmDialogModel()
        {
        }

        public ElmDialogModel(Mdo.sal_ELMDialog source)
        {
            // A null source leaves every property at its default.
            if(source==null)
                return;

            Id = source.Id;
            StoryID= Extensions.SecureTrim(source.Storyid);
            RequestID = Extensions.SecureTrim(source.Requestid);
            ResponseID = Extensions.SecureTrim(source.Responseid);
            Data = source.Data;
        }

        public override int Id { get; set; }  
        public string StoryID { get; set; }
        public string RequestID { get; set; }
        public string ResponseID { get; set; }
        public byte[] Data { get; set; }

        public string XML
        {
            get
            {
                // A null or empty _xml is rebuilt from Data on each read, and the setter zips at
                // once so Data stays in step.
                if (_xml.IsNullOrEmpty())
                    _xml = Data != null ? ZipUtils.Unzip(Data) : null;
                return _xml;
            }
            set
            {
                _xml = value;
                Data = ZipUtils.Zip(value);
            }
        }
    }
}
