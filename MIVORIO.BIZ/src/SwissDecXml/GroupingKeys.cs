/*
 * Keys of the tax-at-source groupings (QstSalaryDataGroupingProcessor): three values (code, children, canton) or
 * one (canton); two keys with equal values are equal, so GroupBy puts their salaries in one group.
 */
using System;

namespace MIVORIO.BIZ.SwissDecXml
{
    internal sealed class GroupingKey<T1, T2, T3> : Tuple<T1, T2, T3>
    {
        public GroupingKey(T1 item1, T2 item2, T3 item3) : base(item1, item2, item3)
        {
        }
    }

    internal sealed class GroupingKey<T> : Tuple<T>
    {
        public GroupingKey(T item) : base(item)
        {
        }
    }
}
