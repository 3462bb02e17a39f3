/*
 * A country with its name and its two- and three-letter ISO codes.
 */
namespace Commons.API.Common
{
    public interface ICountry
    {
        string Name { get; }
        string ThreeLetterISOCode { get; }
        string TwoLetterISOCode { get; }
    }
}
