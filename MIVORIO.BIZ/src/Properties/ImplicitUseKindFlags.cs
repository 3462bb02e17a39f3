/*
 * Flags enum. Default combines Access, Assign and InstantiatedWithFixedConstructorSignature, so 1
 * | 2 | 4 = 7, and it leaves out InstantiatedNoFixedConstructorSignature (8).
 */
using System;

namespace MIVORIO.BIZ.Properties
{
	[Flags]
	public enum ImplicitUseKindFlags
	{
		Default = Access | Assign | InstantiatedWithFixedConstructorSignature,
		Access = 1,
		Assign = 2,
		InstantiatedWithFixedConstructorSignature = 4,
		// ReSharper disable once IdentifierTypo
		InstantiatedNoFixedConstructorSignature = 8,
	}
}
