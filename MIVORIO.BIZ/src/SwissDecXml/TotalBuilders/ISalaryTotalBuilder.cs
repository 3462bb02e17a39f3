/*
 * Builds a TOut total from one institution reference's salary list.
 */
using System.Collections.Generic;

namespace MIVORIO.BIZ.SwissDecXml.TotalBuilders
{
    internal interface ISalaryTotalBuilder<T, out TOut>
    {
        TOut Build(string instIdRef, List<T> salaries);
    }
}
