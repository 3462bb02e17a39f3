/*
 * Maps a LicenseModel to and from an XML document rooted at Lizenz with sections Allgemein,
 * Lohnarten, Firmenstamm and Zusatzprogramme. ToXml builds the tree by chaining AddChild calls and
 * returns the result of the last one. FromXml selects each section by XPath, throws the localized
 * LizenzFehlerhaftOderHatKeineDaten error if one is absent, and sets only fields whose elements
 * exist.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using MIVORIO.BIZ.Model;
using MIVORIO.BIZ.Properties;
using Payroll.Serializers.Xml;

namespace MIVORIO.BIZ.Converters
{
    public class XmlLicenseConverter : XmlConverterBase<LicenseModel>
    {
        public override XMLEntryBase ToXml(LicenseModel toBeSerialized)
        {
            var root = new XMLEntry("Lizenz");

            // Each section is added to whatever the previous AddChild returned, while FromXml
            // looks for all four sections directly under Lizenz. GueltigBis is written with
            // InvariantCulture to match the invariant DateTime.Parse in FromXml, so the round trip
            // does not depend on the machine's culture.
            var lizenz = root
                .AddChild(new XMLEntry("Allgemein")
                    .AddChildren(new List<XMLEntryBase>
                    {
                        new XMLValueEntry("SerienNr", toBeSerialized.SerienNr),
                        new XMLValueEntry("LizenzNehmer", toBeSerialized.LizenzNehmer),
                        new XMLValueEntry("GueltigBis", toBeSerialized.GueltigBis.ToString(CultureInfo.InvariantCulture)),
                        new XMLValueEntry("AnzahlPersonen", toBeSerialized.AnzahlPersonen.ToString())
                    }));
                

            var loarten = lizenz
                .AddChild(new XMLEntry("Lohnarten")
                    .AddChildren(new List<XMLEntryBase>
                    {
                        new XMLValueEntry("ProgrammierbareLoa", toBeSerialized.ProgrammierbareLoa.ToString())
                    }));

            var firmenstamm = loarten
                .AddChild(new XMLEntry("Firmenstamm")
                    .AddChildren(new List<XMLEntryBase>
                    {
                        new XMLValueEntry("Gehaltssystemtabellen", toBeSerialized.Gehaltssystemtabellen.ToString())
                    }));
            // Booleans are written by bool.ToString as True or False, which bool.Parse in FromXml
            // reads back.
            return firmenstamm
                .AddChild(new XMLEntry("Zusatzprogramme")
                    .AddChildren(new List<XMLEntryBase>
                    {
                        new XMLValueEntry("Kostenstelle", toBeSerialized.Kostenstelle.ToString()),
                        new XMLValueEntry("Sichten", toBeSerialized.Sichten.ToString()),
                        new XMLValueEntry("Statistik", toBeSerialized.Statistik.ToString())
                    }));
        }

        public override LicenseModel FromXml(XmlDocument xmlDoc)
        {
            var allgemeineNodes = xmlDoc.SelectNodes("/Lizenz/Allgemein");
            // Only a missing section fails here; a present but empty section passes and leaves the
            // model's values untouched.
            if (allgemeineNodes == null || allgemeineNodes.Count == 0)
            {
                throw new Exception(Resources.LizenzFehlerhaftOderHatKeineDaten);
            }

            var lic = new LicenseModel();

            // Several Allgemein elements are all read in document order, so a later one overwrites
            // values set by an earlier one.
            foreach (XmlNode xmlnode in allgemeineNodes)
            {
                if (xmlnode["SerienNr"] != null)
                {
                    lic.SerienNr = xmlnode["SerienNr"].InnerText;
                }

                if (xmlnode["LizenzNehmer"] != null)
                {
                    lic.LizenzNehmer = xmlnode["LizenzNehmer"].InnerText;
                }

                if (xmlnode["GueltigBis"] != null)
                {
                    // Malformed date text throws FormatException rather than falling back to a
                    // default.
                    lic.GueltigBis = DateTime.Parse(xmlnode["GueltigBis"].InnerText, CultureInfo.InvariantCulture);
                }
                if (xmlnode["AnzahlPersonen"] != null)
                {
                    // int.Parse uses the current culture, like the ToString call in ToXml;
                    // non-numeric text throws FormatException.
                    lic.AnzahlPersonen = int.Parse(xmlnode["AnzahlPersonen"].InnerText);
                }
            }

            // The same variable is reused for each following section, each with the same absence
            // check.
            allgemeineNodes = xmlDoc.SelectNodes("/Lizenz/Lohnarten");

            if (allgemeineNodes == null || allgemeineNodes.Count == 0)
            {
                throw new Exception(Resources.LizenzFehlerhaftOderHatKeineDaten);
            }

            foreach (XmlNode xmlnode in allgemeineNodes)
            {
                if (xmlnode["ProgrammierbareLoa"] != null)
                {
                    // bool.Parse ignores case and surrounding whitespace, so True, true and "
                    // false " work, but 1 or yes throws FormatException.
                    lic.ProgrammierbareLoa = bool.Parse(xmlnode["ProgrammierbareLoa"].InnerText);
                }
            }

            allgemeineNodes = xmlDoc.SelectNodes("/Lizenz/Firmenstamm");

            if (allgemeineNodes == null || allgemeineNodes.Count == 0)
            {
                throw new Exception(Resources.LizenzFehlerhaftOderHatKeineDaten);
            }

            foreach (XmlNode xmlnode in allgemeineNodes)
            {
                if (xmlnode["Gehaltssystemtabellen"] != null)
                {
                    lic.Gehaltssystemtabellen = bool.Parse(xmlnode["Gehaltssystemtabellen"].InnerText);
                }
            }

            allgemeineNodes = xmlDoc.SelectNodes("/Lizenz/Zusatzprogramme");

            if (allgemeineNodes == null || allgemeineNodes.Count == 0)
            {
                throw new Exception(Resources.LizenzFehlerhaftOderHatKeineDaten);
            }

            foreach (XmlNode xmlnode in allgemeineNodes)
            {
                if (xmlnode["Kostenstelle"] != null)
                {
                    lic.Kostenstelle = bool.Parse(xmlnode["Kostenstelle"].InnerText);
                }

                if (xmlnode["Sichten"] != null)
                {
                    lic.Sichten = bool.Parse(xmlnode["Sichten"].InnerText);
                }

                if (xmlnode["Statistik"] != null)
                {
                    lic.Statistik = bool.Parse(xmlnode["Statistik"].InnerText);
                }
            }

            // Demo is cleared after parsing, so any license loaded through this method is non-demo
            // whatever its content.
            lic.Demo = false;
            return lic;
        }
    }
}
