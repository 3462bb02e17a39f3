// Stand-in for XPO's criteria language (DevExpress.Data.Filtering): the operator tree, the text parser for the
// grammar the code writes, and the evaluation of a criteria over a loaded object.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Text;

namespace DevExpress.Data.Filtering
{
    /// <summary>
    /// This stub's enumeration lacks members that XPO defines, such as BitwiseAnd, BitwiseOr and
    /// BitwiseXor, and the parser reads none of them.
    /// </summary>
    public enum BinaryOperatorType { Equal, NotEqual, Greater, Less, LessOrEqual, GreaterOrEqual, Plus, Minus, Multiply, Divide, Modulo }

    public enum GroupOperatorType { And, Or }

    /// <summary>
    /// XPO's enumeration also has BitwiseNot and Plus, which this stub leaves out.
    /// </summary>
    public enum UnaryOperatorType { Not, IsNull, Minus }

    /// <summary>
    /// Only these functions exist in this stub, while XPO's enumeration has many more, such as
    /// Concat, Substring and Now. Any other function name in criteria text makes the parser throw.
    /// </summary>
    public enum FunctionOperatorType
    {
        IsNull, IsNullOrEmpty, Trim, Upper, Lower, Len, GetYear, GetMonth, GetDay, Contains, StartsWith, EndsWith,
        LocalDateTimeThisMonth, Iif
    }

    /// <summary>
    /// Only OperandProperty and OperandValue override ToString here, so a BinaryOperator,
    /// GroupOperator or any other tree prints its type name. XPO's ToString gives criteria text
    /// that Parse can read back.
    /// </summary>
    public abstract class CriteriaOperator
    {
        public static CriteriaOperator Parse(string criteria, params object[] parameters) =>
            new CriteriaParser(criteria, parameters).ParseAll();

        public static CriteriaOperator And(params CriteriaOperator[] operands) => Group(GroupOperatorType.And, operands);

        public static CriteriaOperator And(IEnumerable<CriteriaOperator> operands) => Group(GroupOperatorType.And, operands.ToArray());

        public static CriteriaOperator Or(params CriteriaOperator[] operands) => Group(GroupOperatorType.Or, operands);

        public static CriteriaOperator Or(IEnumerable<CriteriaOperator> operands) => Group(GroupOperatorType.Or, operands.ToArray());

        static CriteriaOperator Group(GroupOperatorType type, CriteriaOperator[] operands)
        {
            var list = operands.Where(o => !ReferenceEquals(o, null)).ToList();
            if (list.Count == 0) return null;
            return list.Count == 1 ? list[0] : new GroupOperator(type, list);
        }

        /// <summary>
        /// This stub compiles the lambda and runs it on each loaded object, giving null for objects
        /// that are not a T. XPO instead translates the expression into an operator tree that can
        /// be sent to the database.
        /// </summary>
        public static CriteriaOperator FromLambda<T>(Expression<Func<T, bool>> lambda) => new LambdaOperator(lambda.Compile(), typeof(T));

        public static string FormatConstantValue(object value)
        {
            switch (value)
            {
                case null: return "null";
                case string s: return "'" + s.Replace("'", "''") + "'";
                case bool b: return b ? "true" : "false";
                case DateTime d: return "#" + d.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + "#";
                case Enum e: return Convert.ToInt64(e).ToString(CultureInfo.InvariantCulture);
                case IFormattable f: return f.ToString(null, CultureInfo.InvariantCulture);
                default: return "'" + value.ToString().Replace("'", "''") + "'";
            }
        }

        internal abstract object Evaluate(object target);

        /// <summary>True when the criteria holds for the object; null counts as false.</summary>
        internal bool Fit(object target) => Evaluate(target) is bool b && b;
    }

    public class OperandProperty : CriteriaOperator
    {
        public OperandProperty() { }
        public OperandProperty(string propertyName) { PropertyName = propertyName; }
        public string PropertyName { get; set; }

        internal override object Evaluate(object target) => Criteria.GetPath(target, PropertyName);

        public static BinaryOperator operator ==(OperandProperty left, object right) => new BinaryOperator(left, Criteria.Operand(right), BinaryOperatorType.Equal);
        public static BinaryOperator operator !=(OperandProperty left, object right) => new BinaryOperator(left, Criteria.Operand(right), BinaryOperatorType.NotEqual);
        public static BinaryOperator operator >(OperandProperty left, object right) => new BinaryOperator(left, Criteria.Operand(right), BinaryOperatorType.Greater);
        public static BinaryOperator operator <(OperandProperty left, object right) => new BinaryOperator(left, Criteria.Operand(right), BinaryOperatorType.Less);
        public static BinaryOperator operator >=(OperandProperty left, object right) => new BinaryOperator(left, Criteria.Operand(right), BinaryOperatorType.GreaterOrEqual);
        public static BinaryOperator operator <=(OperandProperty left, object right) => new BinaryOperator(left, Criteria.Operand(right), BinaryOperatorType.LessOrEqual);
        public override bool Equals(object obj) => obj is OperandProperty p && p.PropertyName == PropertyName;
        public override int GetHashCode() => PropertyName?.GetHashCode() ?? 0;
        public override string ToString() => "[" + PropertyName + "]";
    }

    public class OperandValue : CriteriaOperator
    {
        public OperandValue() { }
        public OperandValue(object value) { Value = value; }
        public object Value { get; set; }
        internal override object Evaluate(object target) => Value;
        public override string ToString() => FormatConstantValue(Value);
    }

    public class BinaryOperator : CriteriaOperator
    {
        public BinaryOperator(CriteriaOperator left, CriteriaOperator right, BinaryOperatorType type)
        {
            LeftOperand = left;
            RightOperand = right;
            OperatorType = type;
        }

        public BinaryOperator(string propertyName, object value, BinaryOperatorType type)
            : this(new OperandProperty(propertyName), Criteria.Operand(value), type) { }

        public BinaryOperator(string propertyName, object value) : this(propertyName, value, BinaryOperatorType.Equal) { }

        public CriteriaOperator LeftOperand { get; set; }
        public CriteriaOperator RightOperand { get; set; }
        public BinaryOperatorType OperatorType { get; set; }

        internal override object Evaluate(object target)
        {
            var left = LeftOperand.Evaluate(target);
            var right = RightOperand.Evaluate(target);
            switch (OperatorType)
            {
                case BinaryOperatorType.Plus:
                case BinaryOperatorType.Minus:
                case BinaryOperatorType.Multiply:
                case BinaryOperatorType.Divide:
                case BinaryOperatorType.Modulo:
                    return Criteria.Arithmetic(OperatorType, left, right);
            }
            var c = Criteria.Compare(left, right);
            if (c == null) return null;
            switch (OperatorType)
            {
                case BinaryOperatorType.Equal: return c == 0;
                case BinaryOperatorType.NotEqual: return c != 0;
                case BinaryOperatorType.Greater: return c > 0;
                case BinaryOperatorType.Less: return c < 0;
                case BinaryOperatorType.GreaterOrEqual: return c >= 0;
                default: return c <= 0;
            }
        }
    }

    public class GroupOperator : CriteriaOperator
    {
        public GroupOperator(GroupOperatorType type, IEnumerable<CriteriaOperator> operands)
        {
            OperatorType = type;
            Operands = operands.ToList();
        }

        public GroupOperatorType OperatorType { get; }
        public List<CriteriaOperator> Operands { get; }

        internal override object Evaluate(object target)
        {
            var unknown = false;
            foreach (var operand in Operands)
            {
                var value = operand.Evaluate(target);
                if (value == null) { unknown = true; continue; }
                var b = Convert.ToBoolean(value);
                if (OperatorType == GroupOperatorType.And && !b) return false;
                if (OperatorType == GroupOperatorType.Or && b) return true;
            }
            if (unknown) return null;
            return OperatorType == GroupOperatorType.And;
        }
    }

    public class NotOperator : CriteriaOperator
    {
        public NotOperator(CriteriaOperator operand) { Operand = operand; }
        public CriteriaOperator Operand { get; }

        internal override object Evaluate(object target)
        {
            var value = Operand.Evaluate(target);
            return value == null ? null : !Convert.ToBoolean(value);
        }
    }

    public class UnaryOperator : CriteriaOperator
    {
        public UnaryOperator(UnaryOperatorType type, CriteriaOperator operand)
        {
            OperatorType = type;
            Operand = operand;
        }

        public UnaryOperatorType OperatorType { get; }
        public CriteriaOperator Operand { get; }

        internal override object Evaluate(object target)
        {
            var value = Operand.Evaluate(target);
            switch (OperatorType)
            {
                case UnaryOperatorType.IsNull: return Criteria.Unwrap(value) == null;
                case UnaryOperatorType.Minus: return value == null ? null : Criteria.Arithmetic(BinaryOperatorType.Minus, 0, value);
                default: return value == null ? null : !Convert.ToBoolean(value);
            }
        }
    }

    public class InOperator : CriteriaOperator
    {
        public InOperator(CriteriaOperator left, IEnumerable<CriteriaOperator> operands)
        {
            LeftOperand = left;
            Operands = operands.ToList();
        }

        public InOperator(string propertyName, IEnumerable values)
            : this(new OperandProperty(propertyName), values.Cast<object>().Select(Criteria.Operand)) { }

        public CriteriaOperator LeftOperand { get; }
        public List<CriteriaOperator> Operands { get; }

        internal override object Evaluate(object target)
        {
            var left = LeftOperand.Evaluate(target);
            if (Criteria.Unwrap(left) == null) return null;
            return Operands.Any(o => Criteria.Compare(left, o.Evaluate(target)) == 0);
        }
    }

    public class BetweenOperator : CriteriaOperator
    {
        public BetweenOperator(CriteriaOperator test, CriteriaOperator begin, CriteriaOperator end)
        {
            TestExpression = test;
            BeginExpression = begin;
            EndExpression = end;
        }

        public BetweenOperator(string propertyName, object begin, object end)
            : this(new OperandProperty(propertyName), Criteria.Operand(begin), Criteria.Operand(end)) { }

        public CriteriaOperator TestExpression { get; }
        public CriteriaOperator BeginExpression { get; }
        public CriteriaOperator EndExpression { get; }

        internal override object Evaluate(object target)
        {
            var value = TestExpression.Evaluate(target);
            var low = Criteria.Compare(value, BeginExpression.Evaluate(target));
            var high = Criteria.Compare(value, EndExpression.Evaluate(target));
            if (low == null || high == null) return null;
            return low >= 0 && high <= 0;
        }
    }

    public class FunctionOperator : CriteriaOperator
    {
        public FunctionOperator(FunctionOperatorType type, params CriteriaOperator[] operands)
        {
            OperatorType = type;
            Operands = operands.ToList();
        }

        public FunctionOperator(FunctionOperatorType type, IEnumerable<CriteriaOperator> operands) : this(type, operands.ToArray()) { }

        public FunctionOperatorType OperatorType { get; }
        public List<CriteriaOperator> Operands { get; }

        internal override object Evaluate(object target)
        {
            var args = Operands.Select(o => Criteria.Unwrap(o.Evaluate(target))).ToArray();
            var first = args.Length > 0 ? args[0] : null;
            switch (OperatorType)
            {
                case FunctionOperatorType.IsNull: return args.Length == 1 ? first == null : first ?? args[1];
                case FunctionOperatorType.IsNullOrEmpty: return first == null || first as string == "";
                case FunctionOperatorType.Trim: return (first as string)?.Trim();
                case FunctionOperatorType.Upper: return (first as string)?.ToUpperInvariant();
                case FunctionOperatorType.Lower: return (first as string)?.ToLowerInvariant();
                case FunctionOperatorType.Len: return (first as string)?.Length;
                case FunctionOperatorType.GetYear: return (first as DateTime?)?.Year;
                case FunctionOperatorType.GetMonth: return (first as DateTime?)?.Month;
                case FunctionOperatorType.GetDay: return (first as DateTime?)?.Day;
                case FunctionOperatorType.LocalDateTimeThisMonth: return new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
                // Only the three-argument form works in this stub: later arguments are ignored and
                // fewer than three can throw. XPO's Iif also takes further condition and value
                // pairs.
                case FunctionOperatorType.Iif: return Convert.ToBoolean(first) ? args[1] : args[2];
            }
            if (first == null || args[1] == null) return null;
            string text = first.ToString(), part = args[1].ToString();
            switch (OperatorType)
            {
                case FunctionOperatorType.Contains: return text.IndexOf(part, StringComparison.OrdinalIgnoreCase) >= 0;
                case FunctionOperatorType.StartsWith: return text.StartsWith(part, StringComparison.OrdinalIgnoreCase);
                default: return text.EndsWith(part, StringComparison.OrdinalIgnoreCase);
            }
        }
    }

    /// <summary>A criteria given as a lambda, evaluated over the object.</summary>
    sealed class LambdaOperator : CriteriaOperator
    {
        readonly Delegate _predicate;
        readonly Type _type;

        public LambdaOperator(Delegate predicate, Type type)
        {
            _predicate = predicate;
            _type = type;
        }

        internal override object Evaluate(object target) =>
            _type.IsInstanceOfType(target) ? _predicate.DynamicInvoke(target) : null;
    }

    /// <summary>Property paths and value comparison for the evaluation.</summary>
    static class Criteria
    {
        internal static CriteriaOperator Operand(object value) => value as CriteriaOperator ?? new OperandValue(value);

        /// <summary>A persistent object compares by its key; enums by their numbers.</summary>
        internal static object Unwrap(object value)
        {
            if (value is DevExpress.Xpo.PersistentBase obj) return obj.ClassInfo.KeyProperty?.GetValue(obj);
            if (value is DBNull) return null;
            return value;
        }

        internal static object GetPath(object target, string path)
        {
            object current = target;
            foreach (var part in path.Trim('[', ']').Split('.'))
            {
                if (current == null) return null;
                if (part == "This") continue;
                if (current is DevExpress.Xpo.PersistentBase obj)
                {
                    var member = obj.ClassInfo.GetMember(part);
                    if (member == null) throw new ArgumentException($"{obj.ClassInfo.FullName} has no member '{part}'");
                    current = member.GetValue(obj);
                    continue;
                }
                var type = current.GetType();
                const System.Reflection.BindingFlags flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public
                                                             | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.IgnoreCase;
                var field = type.GetField(part, flags);
                var property = field == null ? type.GetProperty(part, flags) : null;
                if (field != null) current = field.GetValue(current);
                else if (property != null) current = property.GetValue(current);
                // A key column written as a number stands for the referenced object's key.
                else if (!(current is IConvertible)) throw new ArgumentException($"{type} has no member '{part}'");
            }
            return current;
        }

        static bool IsNumber(object v) => v is byte || v is sbyte || v is short || v is ushort || v is int || v is uint || v is long
                                          || v is ulong || v is float || v is double || v is decimal || v is bool || v is Enum;

        /// <summary>Compares as the database would: null is unknown, text ignores case and trailing blanks.</summary>
        internal static int? Compare(object left, object right)
        {
            if (left is DevExpress.Xpo.PersistentBase a && right is DevExpress.Xpo.PersistentBase b && (a.IsNew || b.IsNew))
                return ReferenceEquals(a, b) ? 0 : 1;
            left = Unwrap(left);
            right = Unwrap(right);
            if (left == null || right == null) return null;
            if (IsNumber(left) && IsNumber(right))
            {
                if (left is double || left is float || right is double || right is float)
                    return Convert.ToDouble(left).CompareTo(Convert.ToDouble(right));
                return Convert.ToDecimal(left).CompareTo(Convert.ToDecimal(right));
            }
            if (left is DateTime dl && right is DateTime dr) return dl.CompareTo(dr);
            if (IsNumber(left) && right is string rs && decimal.TryParse(rs, NumberStyles.Any, CultureInfo.InvariantCulture, out var rn))
                return Convert.ToDecimal(left).CompareTo(rn);
            if (IsNumber(right) && left is string ls && decimal.TryParse(ls, NumberStyles.Any, CultureInfo.InvariantCulture, out var ln))
                return ln.CompareTo(Convert.ToDecimal(right));
            if (left is DateTime && right is string sd) right = DateTime.Parse(sd, CultureInfo.InvariantCulture);
            if (left is DateTime d1 && right is DateTime d2) return d1.CompareTo(d2);
            if (left is Guid || right is Guid) return string.Compare(left.ToString(), right.ToString(), StringComparison.OrdinalIgnoreCase);
            if (left is IComparable && left.GetType() == right.GetType() && !(left is string))
                return ((IComparable)left).CompareTo(right);
            return string.Compare(Convert.ToString(left, CultureInfo.InvariantCulture).TrimEnd(),
                Convert.ToString(right, CultureInfo.InvariantCulture).TrimEnd(), StringComparison.OrdinalIgnoreCase);
        }

        internal static object Arithmetic(BinaryOperatorType type, object left, object right)
        {
            left = Unwrap(left);
            right = Unwrap(right);
            if (left == null || right == null) return null;
            if (type == BinaryOperatorType.Plus && (left is string || right is string)) return left.ToString() + right;
            var l = Convert.ToDecimal(left);
            var r = Convert.ToDecimal(right);
            switch (type)
            {
                case BinaryOperatorType.Plus: return l + r;
                case BinaryOperatorType.Minus: return l - r;
                case BinaryOperatorType.Multiply: return l * r;
                case BinaryOperatorType.Divide: return l / r;
                default: return l % r;
            }
        }
    }

    /// <summary>
    /// Parser for the criteria text: comparisons (= == != &lt;&gt; &lt; &lt;= &gt; &gt;=), AND/OR/NOT (also &amp;&amp; || !),
    /// paths (plain or [bracketed]), ? parameters, 'text', numbers, #dates#, true/false/null, IS [NOT] NULL,
    /// IN (…), BETWEEN (a, b), + - * / and the functions of <see cref="FunctionOperatorType"/>.
    /// </summary>
    sealed class CriteriaParser
    {
        readonly string _text;
        readonly object[] _parameters;
        int _pos;
        int _parameter;

        public CriteriaParser(string text, object[] parameters)
        {
            _text = text ?? "";
            _parameters = parameters ?? new object[0];
        }

        public CriteriaOperator ParseAll()
        {
            SkipSpace();
            if (_pos >= _text.Length) return null;
            var result = ParseOr();
            SkipSpace();
            if (_pos < _text.Length) throw Error("unexpected text");
            return result;
        }

        /// <summary>
        /// Parse errors come out as FormatException in this stub, where XPO throws its own
        /// CriteriaParserException.
        /// </summary>
        Exception Error(string message) => new FormatException($"Criteria '{_text}' at {_pos}: {message}");

        void SkipSpace()
        {
            while (_pos < _text.Length && char.IsWhiteSpace(_text[_pos])) _pos++;
        }

        bool Symbol(string symbol)
        {
            SkipSpace();
            if (string.CompareOrdinal(_text, _pos, symbol, 0, symbol.Length) != 0) return false;
            _pos += symbol.Length;
            return true;
        }

        bool Word(string word)
        {
            SkipSpace();
            if (_pos + word.Length > _text.Length || string.Compare(_text, _pos, word, 0, word.Length, StringComparison.OrdinalIgnoreCase) != 0)
                return false;
            var end = _pos + word.Length;
            if (end < _text.Length && (char.IsLetterOrDigit(_text[end]) || _text[end] == '_' || _text[end] == '.')) return false;
            _pos = end;
            return true;
        }

        CriteriaOperator ParseOr()
        {
            var operands = new List<CriteriaOperator> { ParseAnd() };
            while (Symbol("||") || Word("or")) operands.Add(ParseAnd());
            return operands.Count == 1 ? operands[0] : new GroupOperator(GroupOperatorType.Or, operands);
        }

        CriteriaOperator ParseAnd()
        {
            var operands = new List<CriteriaOperator> { ParseNot() };
            while (Symbol("&&") || Word("and")) operands.Add(ParseNot());
            return operands.Count == 1 ? operands[0] : new GroupOperator(GroupOperatorType.And, operands);
        }

        CriteriaOperator ParseNot()
        {
            SkipSpace();
            if (Word("not") || (Peek('!') && !PeekAt(1, '=') && Symbol("!"))) return new NotOperator(ParseNot());
            return ParseComparison();
        }

        bool Peek(char c) => _pos < _text.Length && _text[_pos] == c;
        bool PeekAt(int offset, char c) => _pos + offset < _text.Length && _text[_pos + offset] == c;

        CriteriaOperator ParseComparison()
        {
            var left = ParseAdditive();
            SkipSpace();
            if (Word("is"))
            {
                var not = Word("not");
                if (!Word("null")) throw Error("NULL expected");
                CriteriaOperator isNull = new UnaryOperator(UnaryOperatorType.IsNull, left);
                return not ? new NotOperator(isNull) : isNull;
            }
            var negate = Word("not");
            if (Word("in"))
            {
                Expect("(");
                var items = new List<CriteriaOperator>();
                if (!Symbol(")"))
                {
                    do items.Add(ParseAdditive()); while (Symbol(","));
                    Expect(")");
                }
                CriteriaOperator result = new InOperator(left, items);
                return negate ? new NotOperator(result) : result;
            }
            if (Word("between"))
            {
                Expect("(");
                var begin = ParseAdditive();
                Expect(",");
                var end = ParseAdditive();
                Expect(")");
                CriteriaOperator result = new BetweenOperator(left, begin, end);
                return negate ? new NotOperator(result) : result;
            }
            if (negate) throw Error("IN or BETWEEN expected");
            BinaryOperatorType? type = null;
            if (Symbol("==") || Symbol("=")) type = BinaryOperatorType.Equal;
            else if (Symbol("!=") || Symbol("<>")) type = BinaryOperatorType.NotEqual;
            else if (Symbol("<=")) type = BinaryOperatorType.LessOrEqual;
            else if (Symbol(">=")) type = BinaryOperatorType.GreaterOrEqual;
            else if (Symbol("<")) type = BinaryOperatorType.Less;
            else if (Symbol(">")) type = BinaryOperatorType.Greater;
            if (type == null) return left;
            return new BinaryOperator(left, ParseAdditive(), type.Value);
        }

        void Expect(string symbol)
        {
            if (!Symbol(symbol)) throw Error($"'{symbol}' expected");
        }

        CriteriaOperator ParseAdditive()
        {
            var left = ParseMultiplicative();
            while (true)
            {
                if (Symbol("+")) left = new BinaryOperator(left, ParseMultiplicative(), BinaryOperatorType.Plus);
                else if (Symbol("-")) left = new BinaryOperator(left, ParseMultiplicative(), BinaryOperatorType.Minus);
                else return left;
            }
        }

        CriteriaOperator ParseMultiplicative()
        {
            var left = ParseUnary();
            while (true)
            {
                if (Symbol("*")) left = new BinaryOperator(left, ParseUnary(), BinaryOperatorType.Multiply);
                else if (Symbol("/")) left = new BinaryOperator(left, ParseUnary(), BinaryOperatorType.Divide);
                else if (Symbol("%")) left = new BinaryOperator(left, ParseUnary(), BinaryOperatorType.Modulo);
                else return left;
            }
        }

        CriteriaOperator ParseUnary()
        {
            SkipSpace();
            if (Peek('-') && _pos + 1 < _text.Length && !char.IsDigit(_text[_pos + 1]))
            {
                _pos++;
                return new UnaryOperator(UnaryOperatorType.Minus, ParseUnary());
            }
            return ParsePrimary();
        }

        CriteriaOperator ParsePrimary()
        {
            SkipSpace();
            if (_pos >= _text.Length) throw Error("operand expected");
            var c = _text[_pos];
            if (c == '(')
            {
                _pos++;
                var inner = ParseOr();
                Expect(")");
                return inner;
            }
            if (c == '?')
            {
                _pos++;
                if (_parameter >= _parameters.Length) throw Error("too few parameters");
                return new OperandValue(_parameters[_parameter++]);
            }
            if (c == '\'') return new OperandValue(ReadString());
            if (c == '#')
            {
                var end = _text.IndexOf('#', _pos + 1);
                if (end < 0) throw Error("unterminated date");
                var date = DateTime.Parse(_text.Substring(_pos + 1, end - _pos - 1), CultureInfo.InvariantCulture);
                _pos = end + 1;
                return new OperandValue(date);
            }
            if (char.IsDigit(c) || c == '-' || c == '.') return new OperandValue(ReadNumber());
            if (c == '[')
            {
                var end = _text.IndexOf(']', _pos);
                if (end < 0) throw Error("unterminated property");
                var name = _text.Substring(_pos + 1, end - _pos - 1);
                _pos = end + 1;
                return new OperandProperty(name);
            }
            if (char.IsLetter(c) || c == '_' || c == '^')
            {
                var start = _pos;
                while (_pos < _text.Length && (char.IsLetterOrDigit(_text[_pos]) || _text[_pos] == '_' || _text[_pos] == '.' || _text[_pos] == '^')) _pos++;
                var name = _text.Substring(start, _pos - start);
                switch (name.ToLowerInvariant())
                {
                    case "true": return new OperandValue(true);
                    case "false": return new OperandValue(false);
                    case "null": return new OperandValue(null);
                }
                SkipSpace();
                if (Peek('(')) return ParseFunction(name);
                return new OperandProperty(name);
            }
            throw Error($"unexpected '{c}'");
        }

        CriteriaOperator ParseFunction(string name)
        {
            Expect("(");
            var args = new List<CriteriaOperator>();
            if (!Symbol(")"))
            {
                do args.Add(ParseOr()); while (Symbol(","));
                Expect(")");
            }
            if (!Enum.TryParse(name, true, out FunctionOperatorType type)) throw Error($"unknown function {name}");
            if (type == FunctionOperatorType.IsNull && args.Count == 1) return new UnaryOperator(UnaryOperatorType.IsNull, args[0]);
            return new FunctionOperator(type, args);
        }

        string ReadString()
        {
            var sb = new StringBuilder();
            _pos++;
            while (true)
            {
                if (_pos >= _text.Length) throw Error("unterminated text");
                var ch = _text[_pos++];
                if (ch == '\'')
                {
                    if (Peek('\'')) { sb.Append('\''); _pos++; continue; }
                    return sb.ToString();
                }
                sb.Append(ch);
            }
        }

        object ReadNumber()
        {
            var start = _pos;
            if (Peek('-')) _pos++;
            while (_pos < _text.Length && (char.IsDigit(_text[_pos]) || _text[_pos] == '.')) _pos++;
            var text = _text.Substring(start, _pos - start);
            var suffix = _pos < _text.Length ? char.ToLowerInvariant(_text[_pos]) : '\0';
            if (suffix == 'm' || suffix == 'd' || suffix == 'f' || suffix == 'l') _pos++;
            if (text.Contains(".") || suffix == 'm') return decimal.Parse(text, CultureInfo.InvariantCulture);
            return int.TryParse(text, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out var i)
                ? (object)i
                : long.Parse(text, CultureInfo.InvariantCulture);
        }
    }
}
