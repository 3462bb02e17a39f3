using System.Linq;
using Payroll.Model;
using Commons;

namespace MIVORIO.BIZ.Model
{
    public class ElmDialogModel : ModelBase<int>
    {
        private string _xml;

        public ElmDialogModel()
        {
        }

        /// <summary>
        /// A null source leaves every property at its default, so Id is 0 and Data is null.
        /// </summary>
        public ElmDialogModel(Mdo.sal_ELMDialog source)
        {
            if (source == null)
            {
                return;
            }
            this.Id = source.Id;
            this.StoryID = source.Storyid.SecureTrim();
            this.RequestID = source.Requestid.SecureTrim();
            this.ResponseID = source.Responseid.SecureTrim();
            this.Data = source.Data;
        }

        public override int Id { get; set; }

        //Story ID ist die ID, welche SWissdec generiert und III zurückschickt (kommt von III zurück)
        public string StoryID { get; set; }

        // ELM-Request
        public string RequestID { get; set; }

        // ELM-Response
        public string ResponseID { get; set; }

        // deflated byte[] from (zipped) XML
        public byte[] Data { get; set; }

        /// <summary>
        /// Provides access to the deflated (unzipped) XML data, returns null when there is no XML data
        /// </summary>
        public string XML
        {
            get
            {
                // An empty cached string counts as not cached, so the XML is unzipped from Data
                // again on each read until a non-empty value is stored.
                if (_xml.IsNullOrEmpty())
                {
                    // Without Data the getter returns null rather than an empty string.
                    _xml = Data != null ? ZipUtils.Unzip(Data) : null;
                }
                return _xml;
            }
            set
            {
                // The text is cached and zipped at the same time, so XML and Data always describe
                // the same content after a set.
                _xml = value;
                Data = ZipUtils.Zip(value);
            }
        }
    }
}
