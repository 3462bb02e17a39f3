/*
 * Zip file kinds as bit values, 1 << 0 = 1 and 1 << 1 = 2, each with a localized name key.
 */
using Commons;
using MIVORIO.BIZ.Properties;

namespace MIVORIO.BIZ.Service
{
	public enum ZipFileType
	{
		[LocalizedDescription("ZipFileName_Lohnarten", typeof(Resources))]
		LOHNARTEN = (1 << 0),

		[LocalizedDescription("ZipFileName_Reports", typeof(Resources))]
		Reports = (1 << 1)
	}
}
