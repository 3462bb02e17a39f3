/*
 * Maps a color through the common skin of the default look and feel.
 */
using System.Drawing;
using DevExpress.Skins;
using DevExpress.LookAndFeel;

namespace CommonsUI.Extensions {
	static class ColorExtensions {

		public static Color Translate(this Color color) {
			return CommonSkins.GetSkin(UserLookAndFeel.Default).TranslateColor(color);
		}
	}
}
