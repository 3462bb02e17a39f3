/*
 * Carries one pension fund change for an employment: its new value, change type and subtype, a
 * text and the date it applies from.
 */
using System;
using Commons;

namespace MIVORIO.BIZ.Model
{
    public class BvgChangeItem
    {
        public int? FkEmploymentId { get; set; }
        public object Value { get; set; } // new value of mutation
        public BVGChangeType Type { get; set; }
        public int SubType { get; set; }
        public string ChangeText { get; set; }
        public DateTime ValidAsOf { get; set; }
    }
}
