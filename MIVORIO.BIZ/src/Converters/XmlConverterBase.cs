/*
 * Gives subclasses two-way conversion between T and XML text: Serialize writes the tree from the
 * subclass's ToXml through an indented XmlTextWriter, and Deserialize parses text into an
 * XmlDocument for the subclass's FromXml. ToFile saves a string as UTF-8, logging and rethrowing
 * failures.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using NLog;
using MIVORIO.BIZ.DeSerializer;
using Payroll.Serializers.Xml;

namespace MIVORIO.BIZ.Converters
{
    public abstract class XmlConverterBase<T> : IStringDeSerializer<T>
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        public abstract XMLEntryBase ToXml(T toBeSerialized);
        public abstract T FromXml(XmlDocument xml);

        public string Serialize(T toBeSerialized)
        {
            Logger.Debug(String.Format("Start serializing {0}", typeof (T)));
            return CreateXml(ToXml(toBeSerialized));
        }

        public T Deserialize(XmlDocument doc)
        {
            Logger.Debug(String.Format("Start deserializing {0}", typeof (T)));
            return FromXml(doc);
        }

        public T Deserialize(string toBeDeserialized)
        {
            Logger.Debug(String.Format("Start deserializing {0}", typeof(T)));
            var xml = Load(toBeDeserialized);
            return FromXml(xml);
        }

        public static void ToFile(string sOutputFileName, string xml)
        {
            try
            {
                File.WriteAllText(sOutputFileName, xml, Encoding.UTF8);
            }
            catch (Exception ex)
            {
                Logger.Error("Error writing file " + sOutputFileName + ": " + ex.Message);
                throw;
            }
        }

        protected XmlDocument Load(string xml)
        {
            // A null XmlResolver keeps LoadXml from fetching external DTDs or entities the input
            // refers to; malformed text still throws XmlException.
            var doc = new XmlDocument { XmlResolver = null };
            doc.LoadXml(xml);
            return doc;
        }

        
        /// <summary>
        /// Reads the first child element named nodeName and passes its untrimmed text to convert; a
        /// missing element or blank text returns defaultValue instead, e.g. with int.Parse,
        /// &lt;n&gt;7&lt;/n&gt; gives 7 and &lt;n&gt; &lt;/n&gt; gives the default.
        /// </summary>
        protected static TW ExtractValueFomNode<TW>(XmlNode node, string nodeName, TW defaultValue, Func<string, TW> convert)
        {
            var txt = node[nodeName]?.InnerText;
            if (string.IsNullOrWhiteSpace(txt))
            {
                if (defaultValue != null)
                {
                    return defaultValue;
                }
                else
                {
                    return default(TW);
                }

            }
            else
            {
                return convert(txt);
            }
        }

        private static string CreateXml(XMLEntryBase xmlModel)
        {
            var strBuilder = new StringBuilder();
            using (var stringWriterWithEncoding = new StringWriterWithEncoding(strBuilder, Encoding.UTF8))
            {
                using (var writer = new XmlTextWriter(stringWriterWithEncoding) {Formatting = Formatting.Indented})
                {
                    writer.WriteStartDocument();
                    // The model gets the writer before Process runs, and both happen between
                    // WriteStartDocument and WriteEndDocument, so anything they write lands inside
                    // the document.
                    xmlModel.XmlTextWriter(writer);
                    xmlModel.Process();
                    writer.WriteEndDocument();
                    writer.Flush();
                }
            }

            // Read only after both using blocks end, so the writers are flushed and disposed
            // first.
            return strBuilder.ToString();
        }
    }
}
