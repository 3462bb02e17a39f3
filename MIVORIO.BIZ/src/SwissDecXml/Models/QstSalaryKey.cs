/*
 * Key of the memo of tax-at-source salaries: one employee in one year; two keys with the same values are equal.
 */
using System;

namespace MIVORIO.BIZ.SwissDecXml.Models
{
    public readonly struct QstSalaryKey : IEquatable<QstSalaryKey>
    {
        public QstSalaryKey(int mitarbeiterKey, int jahr)
        {
            MitarbeiterKey = mitarbeiterKey;
            Jahr = jahr;
        }

        public int MitarbeiterKey { get; }

        public int Jahr { get; }

        public bool Equals(QstSalaryKey other) => MitarbeiterKey == other.MitarbeiterKey && Jahr == other.Jahr;

        public override bool Equals(object obj) => obj is QstSalaryKey other && Equals(other);

        public override int GetHashCode() => MitarbeiterKey * 397 ^ Jahr;
    }
}
