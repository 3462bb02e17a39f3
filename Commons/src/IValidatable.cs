/*
 * Reports IsValid with a list of error texts; nothing here ties the flag to the list being empty.
 */
using System.Collections.Generic;

namespace Commons
{
    public interface IValidatable
    {
        bool IsValid { get; }
        List<string> ErrorMessages { get; }
    }
}
