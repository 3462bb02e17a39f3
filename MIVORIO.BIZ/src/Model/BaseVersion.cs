using System;

namespace MIVORIO.BIZ.Model
{
    /// <summary>
    /// Reflects the base version with version number and creation date
    /// </summary>
    public class BaseVersion : IVersion
    {
        /// <summary>
        /// Initiates a new version with the given parameters
        /// </summary>
        /// <param name="version">The version number</param>
        /// <param name="creationDate">The version creation date</param>
        public BaseVersion(double version, DateTime creationDate)
        {
            Version = version;
            CreationDate = creationDate;
        }

        /// <summary>
        /// The version
        /// </summary>
        public double Version { get; }

        /// <summary>
        /// The version creation date
        /// </summary>
        public DateTime CreationDate { get; }
    }
}
