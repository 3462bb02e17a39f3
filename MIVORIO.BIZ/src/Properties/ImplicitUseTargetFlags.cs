/*
 * Flags enum. Default equals Itself (1), and WithMembers is 1 | 2 = 3.
 */
using System;

namespace MIVORIO.BIZ.Properties
{
	[Flags]
	public enum ImplicitUseTargetFlags
	{
		Default = Itself,
		Itself = 1,
		Members = 2,
		// ReSharper disable once InconsistentNaming
		WithMembers = Itself | Members
	}
}
