// Part of the XPO stand-in: turns the simple comparisons of a criteria into a WHERE clause that narrows the rows
// read from MariaDB. The whole criteria is still evaluated over the loaded objects, so a part that is not turned
// into SQL only makes the read wider, never different.
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Data.Filtering;
using DevExpress.Xpo.Metadata;

namespace DevExpress.Xpo
{
    static class SqlFilter
    {
        /// <summary>The WHERE condition (with @f parameters) for the parts of the criteria it can express, or null.</summary>
        internal static string Build(XPClassInfo classInfo, CriteriaOperator criteria, List<object> parameters)
        {
            switch (criteria)
            {
                case GroupOperator group when group.OperatorType == GroupOperatorType.And:
                {
                    var parts = group.Operands.Select(o => Build(classInfo, o, parameters)).Where(p => p != null).ToList();
                    return parts.Count == 0 ? null : "(" + string.Join(" AND ", parts) + ")";
                }
                case GroupOperator group:
                {
                    var mark = parameters.Count;
                    var parts = group.Operands.Select(o => Build(classInfo, o, parameters)).ToList();
                    if (parts.Any(p => p == null))
                    {
                        parameters.RemoveRange(mark, parameters.Count - mark);
                        return null;
                    }
                    return "(" + string.Join(" OR ", parts) + ")";
                }
                case BinaryOperator binary when binary.LeftOperand is OperandProperty property && binary.RightOperand is OperandValue value:
                {
                    var column = Column(classInfo, property.PropertyName);
                    var v = Value(column, value.Value);
                    if (column == null || v == null) return null;
                    string op;
                    switch (binary.OperatorType)
                    {
                        case BinaryOperatorType.Equal: op = "="; break;
                        case BinaryOperatorType.NotEqual: op = "<>"; break;
                        case BinaryOperatorType.Greater: op = ">"; break;
                        case BinaryOperatorType.GreaterOrEqual: op = ">="; break;
                        case BinaryOperatorType.Less: op = "<"; break;
                        case BinaryOperatorType.LessOrEqual: op = "<="; break;
                        default: return null;
                    }
                    parameters.Add(v);
                    return SimpleDataLayer.Quote(column.Name) + " " + op + " @f" + (parameters.Count - 1);
                }
                case InOperator inOperator when inOperator.LeftOperand is OperandProperty property
                                                && inOperator.Operands.Count > 0 && inOperator.Operands.All(o => o is OperandValue):
                {
                    var column = Column(classInfo, property.PropertyName);
                    var values = inOperator.Operands.Select(o => Value(column, ((OperandValue)o).Value)).ToList();
                    if (column == null || values.Any(v => v == null)) return null;
                    var names = values.Select(v =>
                    {
                        parameters.Add(v);
                        return "@f" + (parameters.Count - 1);
                    });
                    return SimpleDataLayer.Quote(column.Name) + " IN (" + string.Join(", ", names) + ")";
                }
                // Only And and Or groups, the six comparisons and In lists with constant values
                // give SQL here; any other criteria, such as Not, Between, a function or a null
                // check, gives null and is tested only in memory, whereas XPO's own SQL generator
                // turns such criteria into the WHERE clause.
                default:
                    return null;
            }
        }

        /// <summary>The column a path names: a member, a key struct field, or a reference's own key.</summary>
        static XPColumn Column(XPClassInfo classInfo, string path)
        {
            var parts = path.Trim('[', ']').Split('.');
            var member = classInfo.GetMember(parts[0]);
            if (member == null || !member.IsPersistent || member.Converter != null) return null;
            if (member.IsStruct)
            {
                if (parts.Length < 2) return null;
                var column = classInfo.Columns.FirstOrDefault(c => c.Member == member && string.Equals(c.Sub.Name, parts[1], StringComparison.OrdinalIgnoreCase));
                if (column == null || column.Sub.Converter != null) return null;
                return parts.Length == 2 || IsKeyOf(column.Sub, parts[2]) && parts.Length == 3 ? column : null;
            }
            var own = classInfo.Columns.First(c => c.Member == member);
            if (own.RefSub != null) return null;
            if (parts.Length == 1) return own;
            // A path that goes past a reference's key, such as a field of the referenced object,
            // gives no column here, while XPO itself joins the referenced table to filter on that
            // field in SQL.
            return parts.Length == 2 && IsKeyOf(member, parts[1]) ? own : null;
        }

        static bool IsKeyOf(XPMemberInfo reference, string name)
        {
            var key = reference.ReferenceType?.KeyProperty;
            return key != null && !key.IsStruct && string.Equals(key.Name, name, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>The value as a parameter, only where the column and value are of one kind (number, text, date).</summary>
        static object Value(XPColumn column, object value)
        {
            if (column == null || value == null) return null;
            if (value is PersistentBase reference)
            {
                if (reference.IsNew || column.Leaf.ReferenceType == null) return null;
                value = reference.ClassInfo.GetKey(reference);
            }
            var type = Nullable.GetUnderlyingType(column.StorageType) ?? column.StorageType;
            if (value is Enum) value = Convert.ToInt64(value);
            if (IsNumber(type) && IsNumber(value.GetType())) return value;
            if (type == typeof(string) && value is string) return value;
            if (type == typeof(DateTime) && value is DateTime) return value;
            return null;
        }

        static bool IsNumber(Type type) =>
            type == typeof(int) || type == typeof(long) || type == typeof(short) || type == typeof(byte) || type == typeof(decimal)
            || type == typeof(double) || type == typeof(float) || type == typeof(bool) || type.IsEnum;
    }
}
