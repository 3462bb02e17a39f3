/*
 * Four ELM target environments, each carrying a localized description key that is looked up in
 * Resources.
 */
using Commons;
using MIVORIO.BIZ.Properties;

namespace MIVORIO.BIZ.Model
{
	public enum ElmConfigTyp
	{
		[LocalizedDescription("ElmConfigTyp_Demo_Stable", typeof(Resources))]
		DEMO_STABLE,
		[LocalizedDescription("ElmConfigTyp_Prod", typeof(Resources))]
		PROD,
		[LocalizedDescription("ElmConfigTyp_QualityTool", typeof(Resources))]
		QUALITYTOOL,
		/// <summary>
		/// Values follow declaration order, so DEMO_NEXT is 3. Reordering members would change the
		/// numbers that any stored or compared value relies on.
		/// </summary>
		[LocalizedDescription("ElmConfigTyp_Demo_Next", typeof(Resources))]
		DEMO_NEXT,
	}
}
