namespace Commons.API.Common
{
    using System;

    /// <summary>
    /// Built from a RegionInfo. Two countries are equal when both the display name and the
    /// three-letter ISO code match.
    /// </summary>
    public class Country : ICountry
    {
        public Country(System.Globalization.RegionInfo ri)
        {
            Name = ri.DisplayName;
            ThreeLetterISOCode = ri.ThreeLetterISORegionName;
            TwoLetterISOCode = ri.TwoLetterISORegionName;
        }

        public string Name { get; }

        public string ThreeLetterISOCode { get; }

        public string TwoLetterISOCode { get; }

        /// <summary>
        /// Equal to another Country with the same display name and three-letter ISO code; anything
        /// else is not equal.
        /// </summary>
        public override bool Equals(object obj) => obj is Country other && Name.Equals(other.Name) && ThreeLetterISOCode.Equals(other.ThreeLetterISOCode);

        /// <summary>
        /// Hashes the same two fields that Equals compares, which keeps the equality check in
        /// Populate consistent.
        /// </summary>
        public override int GetHashCode() => Name.GetHashCode() ^ ThreeLetterISOCode.GetHashCode();
    }
}
