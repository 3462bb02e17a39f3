/*
 * Writes an IVersion as a VersionsData element with a Version child, holding the number in
 * InvariantCulture, and a Datum child. Datum holds the creation date in the general "G" format of
 * the current culture, so its text depends on the machine's regional settings. FromXml reads back
 * only the version number and gives the result the current local time as its creation date. It
 * returns null when the document has no VersionsData root or the number is not positive.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using NLog;
using Payroll.Serializers;
using Payroll.Serializers.Xml;
using MIVORIO.BIZ.Model;

namespace MIVORIO.BIZ.Converters
{
    public class XmlVersionConverter : XmlConverterBase<IVersion>
    {
        #region Public methods

        public override XMLEntryBase ToXml(IVersion version)
        {
            var root = new XMLEntry("VersionsData");
            root.AddChildren(new List<XMLEntryBase>
            {
                new XMLValueEntry("Version",
                    version.Version.ToString(System.Globalization.CultureInfo.InvariantCulture)),
                new XMLValueEntry("Datum", string.Format("{0:G}", version.CreationDate))
            });

            return root;
        }

        public override IVersion FromXml(XmlDocument xmlDoc)
        {
            var versionNode = xmlDoc.SelectNodes("/VersionsData");
            if (versionNode == null || versionNode.Count == 0)
            {
                return null;
            }

            // The number is parsed with NumberStyles.Any in InvariantCulture; text that does not
            // parse, such as "abc", is logged and becomes 0, so FromXml then returns null.
            var version = ExtractValueFomNode(versionNode[0], "Version", 0.0, val =>
            {
                if (double.TryParse(val,
                        NumberStyles.Any,
                        CultureInfo.InvariantCulture,
                        out var converted))
                {
                    return converted;
                }

                Logger.Error($"Unable to parse {val}, check decimal separator in the Region settings");

                return 0;
            });

            // Written as a negated comparison so that 0, negative numbers and NaN all give null;
            // for example, 1.5 gives a BaseVersion of 1.5.
            return !(version > 0) ? null : new BaseVersion(version, DateTime.Now);
        }

        #endregion

        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
    }
}
