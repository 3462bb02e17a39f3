using System;
using System.Reflection;
using System.Linq;
using Commons;
using NLog;
using MIVORIO.BIZ.Model;
using MIVORIO.BIZ.Dao;

namespace MIVORIO.BIZ
{
	public static class Extensions
	{
		private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
		private static readonly VersicherungsHistory _versicherungsHistoryDao = MIVORIO.BIZ.ioc.Bootstrapper.GetInstance<VersicherungsHistory>();

		/// <summary>
		/// Verwendung:
		/// PDebug.assName=Assembly.GetExecutingAssembly().GetAssemblyAttribute<AssemblyVersionAttribute>().Version;
		/// Voraussetzung:
		/// AssemblyInfo.cs muss gewartet sein.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="ass"></param>
		/// <returns></returns>
		public static T GetAssemblyAttribute<T>(this Assembly ass) where T : Attribute
		{
			object[] attributes = ass.GetCustomAttributes(typeof(T), false);
			// Null or empty means the attribute is absent; SingleOrDefault throws if the attribute
			// is applied more than once.
			if (!attributes.IsNullOrEmpty())
				return attributes.OfType<T>().SingleOrDefault();
			return null;
		}

		// Callers in MIVORIO.BIZ that name the class Extensions reach this one before Commons.Extensions;
		// these pass on to the one copy there.
		public static string SecureTrim(string s) => Commons.Extensions.SecureTrim(s);

		public static double ChangeSign(double value) => Commons.Extensions.ChangeSign(value);

		public static bool InYearMonthRange(IRange<DateTime> range, DateTime date) => Commons.Extensions.InYearMonthRange(range, date);

		public static bool InYearRange(IRange<DateTime> range, DateTime date) => Commons.Extensions.InYearRange(range, date);

		/// <summary>
		///     Überprüft, ob dieser Historieneintrag der letzte Eintrag seiner Versicherung ist. 
		/// </summary>
		/// <param name="hist">Ausgangspunkt</param>
		public static bool IsLatestTimeLine(this sal_versicherungenHist hist)
		{
			// A history entry without an insurance has no timeline, so it is never treated as the
			// latest.
			if (hist?.fk_versicherung == null)
				return false;

			var latest = _versicherungsHistoryDao.LetztesHistoryEntry(hist.fk_versicherung.key_versicherung);
			// If the insurance has no history at all, latest is null and the comparison yields
			// false.
			return hist.key_versicherungshist == latest?.key_versicherungshist;
		}

		/// <summary>
		///     Überprüft, ob dieser Historieneintrag der letzte Eintrag seiner Versicherung ist. 
		/// </summary>
		/// <param name="hist">Ausgangspunkt</param>
		public static bool IsLatestTimeLine(this VersHistory hist)
		{
			if (hist == null)
				return false;

			var latest = _versicherungsHistoryDao.LetztesHistoryEntry(hist.FkVersicherung);
			// Same rule as the overload above, but keyed by the foreign key id of the insurance.
			return hist.Id == latest?.key_versicherungshist;
		}
	}
}
