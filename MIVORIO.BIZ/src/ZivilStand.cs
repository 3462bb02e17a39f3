/*
 * Reads civil status rows and maps their keys to the names used in electronic salary reporting.
 * The mapping is built lazily in an instance dictionary on the first GetSwissDecMapping call.
 * Static helpers look up sal_zivilstaende rows by name fragment, by key or by trimmed
 * abbreviation, and GetUniqueKey supplies the next free key.
 */
using System.Collections.Generic;
using System.Linq;
using Commons;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using MIVORIO.BIZ.Connection;

namespace MIVORIO.BIZ
{
    public class ZivilStand : Basis
    {
        /// <summary>
        /// This dictionary is filled once per instance, from every row in the table.
        /// </summary>
        private readonly Dictionary<int, string> _swissDecMapping = new Dictionary<int, string>();

        private void InitMapping()
        {
            var data = Data();
            foreach (var zivil in data)
            {
                var key = zivil.Key_Zivilstand;
                _swissDecMapping.Add(key, ConvertToSwissDec(key));
            }
        }


        /// <summary>
        /// Any key outside the listed enum values, or a null key, maps to "unknown".
        /// </summary>
        private string ConvertToSwissDec(int? key)
        {
            if (!key.HasValue)
            {
                return "unknown";
            }

            switch (key)
            {
                case (int)Zivilstand.ledig:
                    return "single";
                case (int)Zivilstand.verheiratet:
                    return "married";
                case (int)Zivilstand.getrennt:
                    return "separated";
                case (int)Zivilstand.geschieden:
                    return "divorced";
                case (int)Zivilstand.verwitwet:
                    return "widowed";
                case (int)Zivilstand.PartnerschaftAktiv:
                    return "registeredPartnership";
                case (int)Zivilstand.PartnerschaftAufgeloest:
                    return "partnershipDissolvedByLaw";
                case (int)Zivilstand.PartnerschaftVerstorben:
                    return "partnershipDissolvedByDeath";
                case (int)Zivilstand.PartnerschaftVerschollen:
                    return "partnershipDissolvedByDeclarationOfLost";
            }

            return "unknown";
        }

        public string GetSwissDecMapping(int index)
        {
            // Initialisation is triggered by an empty dictionary, so with an empty table it reruns
            // on every call and every lookup returns "unknown".
            if (_swissDecMapping.Count == 0)
            {
                InitMapping();
            }

            if (_swissDecMapping.ContainsKey(index))
            {
                return _swissDecMapping[index];
            }

            return "unknown";
        }

        /// <summary>
        /// Removing an object from the returned collection also deletes it.
        /// </summary>
        public XPCollection<sal_zivilstaende> Data()
        {
            return new XPCollection<sal_zivilstaende>(XpoDefault.Session)
            {
                DeleteObjectOnRemove = true
            };
        }

        /// <summary>
        /// The match is a substring test, so a fragment matches any name containing it;
        /// SingleOrDefault throws if several rows match and returns null if none match.
        /// </summary>
        public static sal_zivilstaende Data(string bez)
        {
            var temp = new XPCollection<sal_zivilstaende>(XpoDefault.Session)
            {
                Criteria = new FunctionOperator(
                    FunctionOperatorType.Contains,
                    new OperandProperty("bezeichnung0"),
                    new OperandValue(bez))
            };
            return temp.SingleOrDefault();
        }

        public static sal_zivilstaende Data(int? key, Session session = null)
        {
            if (session == null)
            {
                session = XpoDefault.Session;
            }

            return session.GetObjectByKey<sal_zivilstaende>(key);
        }

        /// <summary>
        /// The stored kuerzel is trimmed but the argument is not, and the first match is returned.
        /// </summary>
        public static sal_zivilstaende DataFromKuerzel(string bez)
        {
            return
                new XPCollection<sal_zivilstaende>(XpoDefault.Session)
                {
                    Criteria = CriteriaOperator.Parse("Trim(kuerzel) == ?", bez)
                }.FirstOrDefault();
        }

        public static string Bezeichnung(int? key)
        {
            return DBFieldTranslator.Get(Data(key));
        }


        /// <summary>
        /// The key comes from DBHelper, and only if that returns -1 is it the highest existing key
        /// plus one, for example 9 gives 10; the session is only used in that fallback.
        /// </summary>
        public override int GetUniqueKey(Session session = null)
        {
            if (session == null)
            {
                session = XpoDefault.Session;
            }

            var tempkey = -1;

            tempkey = DBHelper.GetUNIQUEKey("sal_zivilstaende");

            if (tempkey == -1)
            {
                tempkey = new XPQuery<sal_zivilstaende>(session).Max(t => t.Key_Zivilstand) + 1;
            }

            return tempkey;
        }
    }
}
