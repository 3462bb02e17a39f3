/*
 * Flags enum. UpdatedContent is 0x2 | 0x4 = 6, so testing it also matches the
 * ModifyExistingContent bit.
 */
using System;

namespace MIVORIO.BIZ.Properties
{
	[Flags]
	public enum CollectionAccessType
	{
		None = 0x0,
		Read = 0x1,
		ModifyExistingContent = 0x2,
		// ReSharper disable once InconsistentNaming
		UpdatedContent = ModifyExistingContent | 0x4
	}
}
