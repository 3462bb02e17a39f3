/*
 * Pairs an int Index and a Language with a CultureInfo and a display Label.
 */
using System;
using System.Globalization;

namespace Commons
{
    public interface ISupportedIndexedCulture
    {
        int Index { get; }
        Language Language { get; }
        CultureInfo CI { get; }
        string Label { get;  }
    }
}
