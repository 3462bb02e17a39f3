/*
 * Holds one change entry: an optional employment id, an untyped value, a change type with an int
 * subtype, its text and the date it is valid from.
 */
using System;
using Commons;

namespace MIVORIO.BIZ.Model
{
    public class BvgChangeItem
    {
        public int? FkEmploymentId
        { get; set; }

        public object Value
        { get; set; }

        public BVGChangeType Type
        { get; set; }

        public int SubType
        { get; set; }

        public string ChangeText { get; set; }

        public DateTime ValidAsOf { get; set; }
    }
}
