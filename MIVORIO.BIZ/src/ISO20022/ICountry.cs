/*
 * A country as an ISO code plus a display name.
 */
namespace MIVORIO.BIZ.ISO20022
{
	public interface ICountry
	{
		string ISOCode { get; }
		string Name { get; }
	}
}
