/*
 * Treats two withholding-tax salaries as equal when their JahresBerechnung Ids match. A null
 * salary and a salary without JahresBerechnung both compare as null, so they are equal to each
 * other.
 */
using System.Collections.Generic;
using Commons;
using NLog;
using MIVORIO.BIZ.SwissDecXml.Models;

namespace MIVORIO.BIZ.SwissDecXml
{
    internal class QstSalaryComparer : IEqualityComparer<QstSalaryExtended>
    {
        public bool Equals(QstSalaryExtended x, QstSalaryExtended y)
        {
            return ((x == null) ? (int?) null : x.JahresBerechnung?.Id) == ((y == null) ? (int?) null : y.JahresBerechnung?.Id);
        }

        public int GetHashCode(QstSalaryExtended obj)
        {
            // Null salaries and those without JahresBerechnung all hash to -1, which keeps the
            // hash consistent with Equals, where they count as equal.
            var retVal = (obj == null)
                ? (int?) null
                : (obj.JahresBerechnung == null) ? (int?) null : obj.JahresBerechnung.Id.GetHashCode();
            return retVal ?? -1;
        }
    }
}
