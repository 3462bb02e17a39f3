// Stand-in for XPO's collections and LINQ (XPBaseCollection, XPCollection, XPCollection<T>, SortProperty,
// SortingCollection, XPQuery<T>): the rows of a class's table are loaded on first use, then filtered by the
// criteria and sorted over the loaded objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using DevExpress.Data.Filtering;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Metadata;

namespace DevExpress.Xpo
{
    public class SortProperty
    {
        public SortProperty() { }

        public SortProperty(string propertyName, SortingDirection direction)
        {
            PropertyName = propertyName;
            Direction = direction;
        }

        public string PropertyName { get; set; }
        public SortingDirection Direction { get; set; }
    }

    public class SortingCollection : List<SortProperty>
    {
        public SortingCollection() { }
        public SortingCollection(params SortProperty[] properties) : base(properties) { }

        internal IEnumerable<T> Sort<T>(IEnumerable<T> items)
        {
            IOrderedEnumerable<T> sorted = null;
            var comparer = Comparer<object>.Create((a, b) => a == null ? (b == null ? 0 : -1) : b == null ? 1 : Criteria.Compare(a, b) ?? 0);
            foreach (var sort in this)
            {
                var operand = new OperandProperty(sort.PropertyName);
                Func<T, object> key = o => operand.Evaluate(o);
                var descending = sort.Direction == SortingDirection.Descending;
                sorted = sorted == null
                    ? (descending ? items.OrderByDescending(key, comparer) : items.OrderBy(key, comparer))
                    : (descending ? sorted.ThenByDescending(key, comparer) : sorted.ThenBy(key, comparer));
            }
            return (IEnumerable<T>)sorted ?? items;
        }
    }

    public abstract class XPBaseCollection : IList, IDisposable
    {
        CriteriaOperator _criteria;
        SortingCollection _sorting = new SortingCollection();
        List<object> _items;
        readonly List<object> _added = new List<object>();

        protected XPBaseCollection(Session session, XPClassInfo classInfo, CriteriaOperator criteria)
        {
            Session = session ?? XpoDefault.Session;
            ObjectClassInfo = classInfo;
            _criteria = criteria;
        }

        public Session Session { get; }
        public XPClassInfo ObjectClassInfo { get; }
        public bool DeleteObjectOnRemove { get; set; }
        public bool LoadingEnabled { get; set; } = true;
        public int TopReturnedObjects { get; set; }

        public CriteriaOperator Criteria
        {
            get => _criteria;
            set
            {
                _criteria = value;
                Reload();
            }
        }

        public SortingCollection Sorting
        {
            get => _sorting;
            set
            {
                _sorting = value ?? new SortingCollection();
                Reload();
            }
        }

        /// <summary>The back reference set on objects added to an association collection.</summary>
        internal XPMemberInfo AssociationMember { get; set; }
        internal object AssociationOwner { get; set; }

        protected List<object> Items
        {
            get
            {
                if (_items == null)
                {
                    // Sorting and TopReturnedObjects are not passed to GetObjects, which gets null
                    // and 0. Every row matching the criteria is loaded, then sorted and cut in
                    // memory, with nulls ordered before any value when ascending. XPO instead
                    // sends both with the query to the database, so only the top rows are read and
                    // null order follows the database.
                    var loaded = LoadingEnabled
                        ? Session.GetObjects(ObjectClassInfo, _criteria, null, 0).Cast<object>()
                        : Enumerable.Empty<object>();
                    IEnumerable<object> all = loaded.Concat(_added.Where(a => !((PersistentBase)a).IsDeleted)).Distinct();
                    if (_sorting.Count > 0) all = _sorting.Sort(all);
                    if (TopReturnedObjects > 0) all = all.Take(TopReturnedObjects);
                    _items = all.ToList();
                }
                return _items;
            }
        }

        public void Reload()
        {
            _items = null;
            _added.RemoveAll(a => !((PersistentBase)a).IsNew);
        }

        public void Load() => _items = Items;

        /// <summary>Lets go of the loaded objects; a later read loads them again.</summary>
        public void Dispose() => _items = null;

        public int Count => Items.Count;

        public int BaseAdd(object newObject)
        {
            if (AssociationMember != null) AssociationMember.SetValue(newObject, AssociationOwner);
            _added.Add(newObject);
            if (!Items.Contains(newObject)) Items.Add(newObject);
            return Items.IndexOf(newObject);
        }

        public bool BaseRemove(object theObject)
        {
            var removed = Items.Remove(theObject);
            _added.Remove(theObject);
            if (removed && DeleteObjectOnRemove) Session.Delete(theObject);
            return removed;
        }

        public IEnumerator GetEnumerator() => Items.ToList().GetEnumerator();

        int IList.Add(object value) => BaseAdd(value);
        void IList.Remove(object value) => BaseRemove(value);
        bool IList.Contains(object value) => Items.Contains(value);
        int IList.IndexOf(object value) => Items.IndexOf(value);
        void IList.Clear() => Items.ToList().ForEach(o => BaseRemove(o));
        void IList.Insert(int index, object value) => BaseAdd(value);
        void IList.RemoveAt(int index) => BaseRemove(Items[index]);
        bool IList.IsReadOnly => false;
        bool IList.IsFixedSize => false;
        object IList.this[int index] { get => Items[index]; set => throw new NotSupportedException(); }
        void ICollection.CopyTo(Array array, int index) => ((ICollection)Items).CopyTo(array, index);
        object ICollection.SyncRoot => this;
        bool ICollection.IsSynchronized => false;
    }

    public class XPCollection : XPBaseCollection
    {
        public XPCollection(Session session, XPClassInfo classInfo) : base(session, classInfo, null) { }
        public XPCollection(Session session, XPClassInfo classInfo, CriteriaOperator criteria) : base(session, classInfo, criteria) { }
        public XPCollection(Session session, Type type) : base(session, XPClassInfo.Of(type), null) { }
        public XPCollection(Session session, Type type, CriteriaOperator criteria) : base(session, XPClassInfo.Of(type), criteria) { }

        public object this[int index] => Items[index];
        public int Add(object newObject) => BaseAdd(newObject);
        public void Remove(object theObject) => BaseRemove(theObject);
    }

    public class XPCollection<T> : XPBaseCollection, IList<T>
    {
        public XPCollection() : this(XpoDefault.Session) { }
        public XPCollection(Session session) : base(session, XPClassInfo.Of(typeof(T)), null) { }
        public XPCollection(CriteriaOperator criteria, params SortProperty[] sortProperties)
            : this(XpoDefault.Session, criteria, sortProperties) { }
        public XPCollection(Session session, CriteriaOperator criteria, params SortProperty[] sortProperties)
            : base(session, XPClassInfo.Of(typeof(T)), criteria)
        {
            if (sortProperties != null && sortProperties.Length > 0) Sorting = new SortingCollection(sortProperties);
        }

        public T this[int index]
        {
            get => (T)Items[index];
            set => throw new NotSupportedException();
        }

        public void Add(T newObject) => BaseAdd(newObject);
        public void AddRange(IEnumerable<T> objects)
        {
            foreach (var o in objects) BaseAdd(o);
        }
        public bool Remove(T theObject) => BaseRemove(theObject);
        public bool Contains(T item) => Items.Contains(item);
        public int IndexOf(T item) => Items.IndexOf(item);
        public void Insert(int index, T item) => BaseAdd(item);
        public void RemoveAt(int index) => BaseRemove(Items[index]);
        public void Clear() => Items.ToList().ForEach(o => BaseRemove(o));
        public void CopyTo(T[] array, int arrayIndex) => Items.Cast<T>().ToList().CopyTo(array, arrayIndex);
        public bool IsReadOnly => false;
        public new IEnumerator<T> GetEnumerator() => Items.Cast<T>().ToList().GetEnumerator();
    }

    /// <summary>LINQ over the loaded objects of T: the query runs as LINQ to objects once it is enumerated.</summary>
    public class XPQuery<T> : IOrderedQueryable<T>, IQueryProvider
    {
        readonly Session _session;

        public XPQuery() : this(XpoDefault.Session) { }

        public XPQuery(Session session)
        {
            _session = session;
            Expression = Expression.Constant(this);
        }

        XPQuery(Session session, Expression expression)
        {
            _session = session;
            Expression = expression;
        }

        public Expression Expression { get; }
        public Type ElementType => typeof(T);
        public IQueryProvider Provider => this;

        Expression Bind(Expression expression) => new Binder(_session, expression).Visit(expression);

        /// <summary>
        /// XPO's XPQuery translates the whole expression into one database query. Here, enumerating
        /// the bare root loads every row of T. For a derived query, only the Where comparisons that
        /// Prefilter finds narrow the rows read; the ordering, paging, projections and any other
        /// predicates all run in memory.
        /// </summary>
        public IEnumerator<T> GetEnumerator() =>
            Expression is ConstantExpression
                ? Load(_session).GetEnumerator()
                : ((IEnumerable<T>)Expression.Lambda(Bind(Expression)).Compile().DynamicInvoke()).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        static List<T> Load(Session session, CriteriaOperator filter = null) =>
            session.GetObjects(XPClassInfo.Of(typeof(T)), filter, null, 0).Cast<T>().ToList();

        /// <summary>
        /// The comparisons of member paths with values in the Where calls that run straight on the root (before any
        /// Take, Skip or Select): they narrow the rows read; the query itself still runs over the loaded objects.
        /// </summary>
        static CriteriaOperator Prefilter(Expression expression, out ConstantExpression filteredRoot)
        {
            filteredRoot = null;
            var chain = new List<MethodCallExpression>();
            for (var e = expression; e is MethodCallExpression call && call.Method.DeclaringType == typeof(Queryable) && call.Arguments.Count > 0; e = call.Arguments[0])
                chain.Insert(0, call);
            if (chain.Count == 0 || !(chain[0].Arguments[0] is ConstantExpression root && root.Value is XPQuery<T>)) return null;
            filteredRoot = root;
            var parts = new List<CriteriaOperator>();
            foreach (var call in chain)
            {
                var name = call.Method.Name;
                if (name == "Where" && call.Arguments.Count == 2 && StripQuotes(call.Arguments[1]) is LambdaExpression lambda && lambda.Parameters.Count == 1)
                    Comparisons(lambda.Body, lambda.Parameters[0], parts);
                else if (name != "OrderBy" && name != "OrderByDescending" && name != "ThenBy" && name != "ThenByDescending")
                    break;
            }
            return parts.Count == 0 ? null : CriteriaOperator.And(parts);
        }

        static Expression StripQuotes(Expression e) => e is UnaryExpression u && u.NodeType == ExpressionType.Quote ? u.Operand : e;

        static void Comparisons(Expression body, ParameterExpression parameter, List<CriteriaOperator> parts)
        {
            if (body.NodeType == ExpressionType.AndAlso)
            {
                var and = (BinaryExpression)body;
                Comparisons(and.Left, parameter, parts);
                Comparisons(and.Right, parameter, parts);
                return;
            }
            BinaryOperatorType type;
            switch (body.NodeType)
            {
                case ExpressionType.Equal: type = BinaryOperatorType.Equal; break;
                case ExpressionType.GreaterThan: type = BinaryOperatorType.Greater; break;
                case ExpressionType.GreaterThanOrEqual: type = BinaryOperatorType.GreaterOrEqual; break;
                case ExpressionType.LessThan: type = BinaryOperatorType.Less; break;
                case ExpressionType.LessThanOrEqual: type = BinaryOperatorType.LessOrEqual; break;
                default: return;
            }
            var binary = (BinaryExpression)body;
            var left = Path(binary.Left, parameter);
            var right = Path(binary.Right, parameter);
            if (left != null && right == null && !Uses(binary.Right, parameter))
                parts.Add(new BinaryOperator(new OperandProperty(left), new OperandValue(Value(binary.Left, binary.Right)), type));
            else if (right != null && left == null && !Uses(binary.Left, parameter))
                parts.Add(new BinaryOperator(new OperandProperty(right), new OperandValue(Value(binary.Right, binary.Left)), Mirror(type)));
        }

        /// <summary>
        /// The value a member is compared with. C# compares a char member as its number (<c>t.Fixiert == '0'</c> is
        /// <c>(int)t.Fixiert == 48</c>): that number is taken back as the char, as the member holds it.
        /// </summary>
        static object Value(Expression member, Expression value)
        {
            var v = Value(value);
            while (member.NodeType == ExpressionType.Convert) member = ((UnaryExpression)member).Operand;
            return (member.Type == typeof(char) || member.Type == typeof(char?)) && v is int code ? (char)code : v;
        }

        static BinaryOperatorType Mirror(BinaryOperatorType type)
        {
            switch (type)
            {
                case BinaryOperatorType.Greater: return BinaryOperatorType.Less;
                case BinaryOperatorType.Less: return BinaryOperatorType.Greater;
                case BinaryOperatorType.GreaterOrEqual: return BinaryOperatorType.LessOrEqual;
                case BinaryOperatorType.LessOrEqual: return BinaryOperatorType.GreaterOrEqual;
                default: return type;
            }
        }

        static string Path(Expression e, ParameterExpression parameter)
        {
            while (e.NodeType == ExpressionType.Convert) e = ((UnaryExpression)e).Operand;
            var names = new List<string>();
            while (e is MemberExpression member)
            {
                names.Insert(0, member.Member.Name);
                e = member.Expression;
            }
            return e == parameter && names.Count > 0 ? string.Join(".", names) : null;
        }

        static bool Uses(Expression e, ParameterExpression parameter)
        {
            var finder = new ParameterFinder(parameter);
            finder.Visit(e);
            return finder.Found;
        }

        static object Value(Expression e) => Expression.Lambda(e).Compile().DynamicInvoke();

        sealed class ParameterFinder : ExpressionVisitor
        {
            readonly ParameterExpression _parameter;
            public ParameterFinder(ParameterExpression parameter) { _parameter = parameter; }
            public bool Found { get; private set; }

            protected override Expression VisitParameter(ParameterExpression node)
            {
                if (node == _parameter) Found = true;
                return node;
            }
        }

        IQueryable IQueryProvider.CreateQuery(Expression expression) =>
            (IQueryable)Activator.CreateInstance(typeof(Query<>).MakeGenericType(typeof(T), expression.Type.GetGenericArguments()[0]), _session, expression);

        IQueryable<TElement> IQueryProvider.CreateQuery<TElement>(Expression expression) => new Query<TElement>(_session, expression);

        object IQueryProvider.Execute(Expression expression)
        {
            // As the SQL aggregate runs: Max or Min over no rows gives the type's default (the code adds 1 for a first key).
            if (expression is MethodCallExpression call && call.Method.DeclaringType == typeof(Queryable) && (call.Method.Name == "Max" || call.Method.Name == "Min")
                && !((IQueryable)Expression.Lambda(Bind(call.Arguments[0])).Compile().DynamicInvoke()).Cast<object>().Any())
                return call.Type.IsValueType ? Activator.CreateInstance(call.Type) : null;
            return Expression.Lambda(Bind(expression)).Compile().DynamicInvoke();
        }

        TResult IQueryProvider.Execute<TResult>(Expression expression) => (TResult)((IQueryProvider)this).Execute(expression);

        /// <summary>A query derived from the root, evaluated over the loaded objects.</summary>
        public class Query<TElement> : IOrderedQueryable<TElement>
        {
            readonly Session _session;

            public Query(Session session, Expression expression)
            {
                _session = session;
                Expression = expression;
            }

            public Expression Expression { get; }
            public Type ElementType => typeof(TElement);
            public IQueryProvider Provider => new XPQuery<T>(_session);

            public IEnumerator<TElement> GetEnumerator() =>
                ((IEnumerable<TElement>)Expression.Lambda(new Binder(_session, Expression).Visit(Expression)).Compile().DynamicInvoke()).GetEnumerator();

            IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        }

        /// <summary>Replaces the query root by the loaded objects as an in-memory queryable.</summary>
        sealed class Binder : ExpressionVisitor
        {
            readonly Session _session;
            readonly CriteriaOperator _filter;

            readonly ConstantExpression _filteredRoot;

            public Binder(Session session, Expression query)
            {
                _session = session;
                _filter = Prefilter(query, out _filteredRoot);
            }

            protected override Expression VisitConstant(ConstantExpression node) =>
                node.Value is XPQuery<T> root
                    ? Expression.Constant(Load(root._session ?? _session, node == _filteredRoot ? _filter : null).AsQueryable(), typeof(IQueryable<T>))
                    : base.VisitConstant(node);
        }
    }
}
