/*
 * Two modes: Firmenstandard is 0 and the default, and Stellenspezifisch is 1.
 */
namespace Commons
{
	public enum LohnausweisAttributesDefinition
	{
		Firmenstandard = 0,
		Stellenspezifisch = 1
	}
}
