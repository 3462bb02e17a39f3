/*
 * Represents a favourite report by key, display name and language. It can be built from a
 * sal_report row or a ReportModel; both routes get the name from I18nUtils.GetReportname and cast
 * the stored language number to Commons.Language, then chain to the three-argument constructor.
 * Equality and hashing use Name and Language only.
 */
using Commons.API.i18n;

namespace MIVORIO.BIZ.Model
{
    public class ReportFavoriten
    {
        public ReportFavoriten()
        {
        }

        public ReportFavoriten(sal_report mdo) : this(mdo.key_report, I18nUtils.GetReportname(mdo), (Commons.Language)mdo.fk_sprache)
        {
        }

        public ReportFavoriten(ReportModel model) : this(model.KeyReport, I18nUtils.GetReportname(model), (Commons.Language)model.FkSprache)
        {
        }

        public ReportFavoriten(int reportKey, string name, Commons.Language sprache)
        {
            Name = name;
            Language = sprache;
            ReportKey = reportKey;
        }

        public int ReportKey { get; set; }

        public string Name { get; set; }

        public Commons.Language Language { get; set; }

        public override string ToString()
        {
            return $"ReportFavoriten[ReportKey:{ReportKey},Name:{Name},Language: {Language}]";
        }

        /// <summary>
        /// ReportKey is not compared, so two favourites with different report keys but the same
        /// name and language are equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj != null)
            {
                if (Name.Equals(((ReportFavoriten)obj).Name))
                {
                    return Language.Equals(((ReportFavoriten)obj).Language);
                }
            }

            return false;
        }

        public override int GetHashCode()
        {
            // XOR of the two hashes uses the same two members as Equals, so equal objects always
            // share a hash code.
            return Name.GetHashCode() ^ Language.GetHashCode();
        }
    }
}
