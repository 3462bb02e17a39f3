/*
 * String constants naming two bell SVG resources, one plain and one with a mark.
 */
namespace CommonsUI.Consts
{
	public class ImagesResources
	{
		public const string Bell = "CommonsUI.Resources.bell.svg";
		public const string BellWithMark = "CommonsUI.Resources.bell-with-mark.svg";
	}
}
