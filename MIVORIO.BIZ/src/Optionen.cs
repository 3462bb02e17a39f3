/*
 * Reads and writes the sal_optionen record whose key is the current company from SessionManager.
 * It also exposes the report language, with the current culture as fallback. DataStru creates and
 * saves a record when none exists, then maps it to OptionenStru, converting references to keys.
 * Save maps an OptionenStru back onto the stored record and restores the references, so DataStru
 * has to have run first for the record to exist.
 */
namespace MIVORIO.BIZ
{
    using System;
    using Commons;
    using Commons.API.i18n;
    using DevExpress.Xpo;
    using NLog;
    using MIVORIO.BIZ.Model;
    using StructureMap;

    public class Optionen
    {
        #region logger

        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        #endregion logger

        /// <summary>
        /// The accounting server must be newer than this version.
        /// </summary>
        public static readonly System.Version MinFibuVersion = new System.Version(9, 1, 0, 0);

        public enum FibuVerbindungTyp
        {
            COM = 0, REST = 1
        }

        public static sal_optionen Data(int key = -1)
        {
            // A key of -1 is the default meaning "current company". Any other value is looked up
            // as given.
            if (key == -1)
            {
                key = SessionManager.Current.Firma;
            }

            return XpoDefault.Session.GetObjectByKey<sal_optionen>(key);
        }

        private sal_optionen Data(Session session)
        {
            return session.GetObjectByKey<sal_optionen>(SessionManager.Current.Firma);
        }

        public static ISupportedIndexedCulture ReportLanguage
        {
            get
            {
                using (var session = new Session())
                {
                    // The null-conditional yields null when no options record exists or no report
                    // language is set. Both cases fall back to the current culture's language.
                    var lang = session.GetObjectByKey<sal_optionen>(SessionManager.Current.Firma)?.ReportSprache;
                    return CultureInfoProvider.ByLanguage(lang.HasValue ? (Language) lang.Value : CultureInfoProvider.GetCurrent().Language);
                }
            }
        }

        public OptionenStru DataStru()
        {
            using (var session = new Session())
            {
                sal_optionen v = Data(session);
                var e = new OptionenStru();

                if (v == null)
                {
                    // A missing options record is created on first read, linked to the standard
                    // company and saved before it is converted.
                    v = new sal_optionen(session)
                    {
                        fk_firma = Firma.StandardFirmaData(session)
                    };
                    v.Save();
                }

                // The generic copy handles plain fields. The lines after it replace references
                // with their keys and convert the stored language integer to the enum.
                e = BizHelper.GenericConverter<sal_optionen, OptionenStru>.Convert(v, e);
                e.fk_firma = v.fk_firma.key_firma;
                e.fk_leitwaehrung = v.fk_leitwaehrung?.key_waehrung;
                e.reportSprache = v.ReportSprache.HasValue ? (Language) v.ReportSprache.Value : CultureInfoProvider.GetCurrent().Language;
                // A blank TopalGUID leaves the default value. A non-blank value that is not a
                // valid GUID makes Guid.Parse throw FormatException.
                if (!string.IsNullOrWhiteSpace(v.TopalGUID))
                {
                    e.TopalGUID = Guid.Parse(v.TopalGUID);
                }

                return e;
            }
        }

        public void Save(OptionenStru o)
        {
            using (var session = new Session())
            {
                sal_optionen v = Data(session);

                // The company reference is saved before the generic copy and restored after it, so
                // the copy cannot change which company the options belong to.
                sal_firma fk_firma = v.fk_firma;
                v = BizHelper.GenericConverter<OptionenStru, sal_optionen>.Convert(o, v);
                v.fk_firma = fk_firma;
                v.fk_leitwaehrung = session.GetObjectByKey<sal_waehrungen>(o.fk_leitwaehrung);
                v.ReportSprache = (int?) (o.reportSprache);
                // Guid.Empty is stored as null. This matches DataStru, which leaves the value at
                // its default when the stored text is blank, so the value survives a save and
                // reload.
                v.TopalGUID = o.TopalGUID == Guid.Empty ? null : o.TopalGUID.ToString();

                v.Save();
            }
        }
    }
}
