// Stand-in for XPO's Session and UnitOfWork: identity map per session, loading rows of a class's table into objects,
// criteria and sorting over the loaded objects, inserts/updates/deletes with parameters, transactions, raw SQL.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using DevExpress.Data.Filtering;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Metadata;
using MySqlConnector;

namespace DevExpress.Xpo
{
    public class Session : IDisposable
    {
        readonly Dictionary<Type, Dictionary<object, PersistentBase>> _identityMap = new Dictionary<Type, Dictionary<object, PersistentBase>>();
        internal readonly HashSet<PersistentBase> _saving = new HashSet<PersistentBase>();
        MySqlConnection _transactionConnection;
        MySqlTransaction _transaction;
        bool _loadingFlag;

        public Session() : this(XpoDefault.DataLayer) { }

        public Session(IDataLayer layer)
        {
            DataLayer = layer;
        }

        /// <summary>A session that disposes the given objects, such as its own data layer, when it is disposed.</summary>
        public Session(IDataLayer layer, params IDisposable[] disposeOnDisconnect) : this(layer)
        {
            _disposeOnDisconnect = disposeOnDisconnect;
        }

        readonly IDisposable[] _disposeOnDisconnect = new IDisposable[0];

        public static Session DefaultSession => XpoDefault.Session;

        public IDataLayer DataLayer { get; }

        public IDbConnection Connection => DataLayer?.Connection;

        public XPDictionary Dictionary => DataLayer?.Dictionary ?? new ReflectionDictionary();

        public bool InTransaction => _transaction != null;

        public bool IsObjectsSaving { get; private set; }

        SimpleDataLayer Layer => DataLayer as SimpleDataLayer ?? throw new InvalidOperationException("The session has no data layer");

        // ---- metadata ----

        public XPClassInfo GetClassInfo(Type type) => XPClassInfo.Of(type);

        public XPClassInfo GetClassInfo<T>() => XPClassInfo.Of(typeof(T));

        public XPClassInfo GetClassInfo(object obj) => XPClassInfo.Of(obj.GetType());

        public XPClassInfo GetClassInfo(string assemblyName, string className) =>
            XPClassInfo.Of(Assembly.Load(assemblyName).GetType(className, true));

        public object GetKeyValue(object obj) => GetClassInfo(obj).GetKey(obj);

        public bool IsNewObject(object obj) => obj is PersistentBase p && p.IsNew;

        public virtual bool IsObjectToSave(object obj, bool includeParent) => obj is PersistentBase p && p.IsNew;

        public virtual bool IsObjectToDelete(object obj, bool includeParent) => false;

        // ---- hooks from the persistent objects ----

        internal bool TakeLoadingFlag()
        {
            var flag = _loadingFlag;
            _loadingFlag = false;
            return flag;
        }

        internal virtual void RegisterNew(PersistentBase obj) { }

        internal virtual void RegisterChanged(PersistentBase obj) { }

        // ---- loading ----

        public T GetObjectByKey<T>(object key) => (T)GetObjectByKey(typeof(T), key);

        public object GetObjectByKey(Type type, object key) => GetObjectByKey(XPClassInfo.Of(type), key);

        public object GetObjectByKey(XPClassInfo classInfo, object key)
        {
            // A key that is a reference may be given as the referenced object's key.
            var keyType = classInfo.KeyProperty?.MemberType;
            if (key != null && typeof(PersistentBase).IsAssignableFrom(keyType) && !keyType.IsInstanceOfType(key)) key = GetObjectByKey(keyType, key);
            if (key == null) return null;
            key = NormalizeKey(classInfo, key);
            var loaded = GetLoadedObjectByKey(classInfo, key);
            if (loaded != null) return loaded;
            var where = string.Join(" AND ", classInfo.KeyColumns.Select((c, i) => SimpleDataLayer.Quote(c.Name) + " = @k" + i));
            var values = classInfo.KeyColumnValues(key);
            return LoadRows(classInfo, " WHERE " + where, values).FirstOrDefault();
        }

        /// <summary>
        /// The object is loaded synchronously, the token is ignored, and the task is already
        /// finished when it is returned, unlike XPO, whose async methods query the data store
        /// asynchronously and observe cancellation.
        /// </summary>
        public Task<T> GetObjectByKeyAsync<T>(object key, CancellationToken cancellationToken = default) =>
            Task.FromResult(GetObjectByKey<T>(key));

        public object GetLoadedObjectByKey(XPClassInfo classInfo, object key)
        {
            if (key == null) return null;
            key = NormalizeKey(classInfo, key);
            return _identityMap.TryGetValue(classInfo.ClassType, out var map) && map.TryGetValue(key, out var obj) ? obj : null;
        }

        public T GetLoadedObjectByKey<T>(object key) => (T)GetLoadedObjectByKey(XPClassInfo.Of(typeof(T)), key);

        /// <summary>
        /// alwaysGetFromDb is ignored, so an object already in the identity map is returned as it
        /// is, whereas in XPO true makes the session read the objects from the data store again.
        /// </summary>
        public ICollection GetObjectsByKey(XPClassInfo classInfo, ICollection idCollection, bool alwaysGetFromDb) =>
            idCollection.Cast<object>().Select(k => GetObjectByKey(classInfo, k)).Where(o => o != null).ToList();

        public T FindObject<T>(CriteriaOperator criteria) => GetObjects(XPClassInfo.Of(typeof(T)), criteria, null, 1).Cast<T>().FirstOrDefault();

        public object FindObject(Type type, CriteriaOperator criteria) => GetObjects(XPClassInfo.Of(type), criteria, null, 1).Cast<object>().FirstOrDefault();

        public XPQuery<T> Query<T>() => new XPQuery<T>(this);

        public ICollection GetObjects(XPClassInfo classInfo, CriteriaOperator criteria, SortingCollection sorting, int topReturnedObjects)
        {
            var parameters = new List<object>();
            var where = ReferenceEquals(criteria, null) ? null : SqlFilter.Build(classInfo, criteria, parameters);
            IEnumerable<PersistentBase> result = LoadRows(classInfo, where == null ? "" : " WHERE " + where, parameters.ToArray(), "@f")
                .Where(o => !o.IsDeleted);
            if (!ReferenceEquals(criteria, null)) result = result.Where(o => criteria.Fit(o)).ToList();
            if (sorting != null && sorting.Count > 0) result = sorting.Sort(result);
            if (topReturnedObjects > 0) result = result.Take(topReturnedObjects);
            return result.ToList();
        }

        /// <summary>
        /// Runs the query before the task is returned and ignores selectDeleted, force and the
        /// cancellation token, all of which XPO's GetObjectsAsync takes into account.
        /// </summary>
        public Task<ICollection> GetObjectsAsync(XPClassInfo classInfo, CriteriaOperator criteria, SortingCollection sorting, int topSelectedRecords,
            bool selectDeleted, bool force, CancellationToken cancellationToken = default) =>
            Task.FromResult(GetObjects(classInfo, criteria, sorting, topSelectedRecords));

        public void Reload(object obj)
        {
            var p = (PersistentBase)obj;
            if (p.IsNew) return;
            var classInfo = p.ClassInfo;
            _identityMap[classInfo.ClassType].Remove(classInfo.GetKey(p));
            var fresh = GetObjectByKey(classInfo, classInfo.GetKey(p));
            if (fresh == null) return;
            ((IXPObject)p).OnLoading();
            foreach (var member in classInfo.PersistentProperties) member.SetValue(p, member.GetValue(fresh));
            ((IXPObject)p).OnLoaded();
            _identityMap[classInfo.ClassType][classInfo.GetKey(p)] = p;
        }

        public void DropIdentityMap() => _identityMap.Clear();

        static object NormalizeKey(XPClassInfo classInfo, object key)
        {
            var keyType = classInfo.KeyProperty?.MemberType;
            if (keyType == null) throw new InvalidOperationException($"{classInfo.FullName} has no key");
            if (keyType.IsInstanceOfType(key)) return key;
            if (key is PersistentBase p) return p.ClassInfo.GetKey(p);
            return Values.ChangeType(key, keyType);
        }

        /// <summary>Reads the rows first, then turns them into objects (which may load referenced objects).</summary>
        List<PersistentBase> LoadRows(XPClassInfo classInfo, string where, object[] keyValues, string prefix = "@k")
        {
            Layer.EnsureTable(classInfo);
            var columns = classInfo.Columns;
            var rows = new List<object[]>();
            Run(command =>
            {
                command.CommandText = "SELECT " + string.Join(", ", columns.Select(c => SimpleDataLayer.Quote(c.Name))) + " FROM "
                                      + SimpleDataLayer.Quote(classInfo.TableName) + where;
                for (var i = 0; i < keyValues.Length; i++) command.Parameters.AddWithValue(prefix + i, keyValues[i]);
                using (var reader = command.ExecuteReader())
                    while (reader.Read())
                    {
                        var row = new object[columns.Count];
                        reader.GetValues(row);
                        rows.Add(row);
                    }
            });
            Prefetch(classInfo, rows);
            return rows.Select(r => Materialize(classInfo, r)).ToList();
        }

        /// <summary>Loads the not yet loaded objects that the rows refer to, a few queries per referenced class instead of one per row.</summary>
        void Prefetch(XPClassInfo classInfo, List<object[]> rows)
        {
            if (rows.Count < 2) return;
            var columns = classInfo.Columns;
            for (var i = 0; i < columns.Count; i++)
            {
                var target = columns[i].Leaf.ReferenceType;
                if (target == null || target.KeyProperty == null || target.KeyProperty.IsStruct) continue;
                var index = i;
                var keys = rows.Select(r => r[index]).Where(v => v != null && !(v is DBNull)).Distinct()
                    .Select(v => NormalizeKey(target, v)).Where(k => GetLoadedObjectByKey(target, k) == null).ToList();
                var keyColumn = SimpleDataLayer.Quote(target.KeyColumns.First().Name);
                for (var start = 0; start < keys.Count; start += 500)
                {
                    var chunk = keys.Skip(start).Take(500).ToArray();
                    LoadRows(target, " WHERE " + keyColumn + " IN (" + string.Join(", ", chunk.Select((k, j) => "@k" + j)) + ")", chunk);
                }
            }
        }

        PersistentBase Materialize(XPClassInfo classInfo, object[] row)
        {
            var columns = classInfo.Columns;
            var values = new Dictionary<XPMemberInfo, object>();
            foreach (var group in columns.Select((c, i) => new { c, v = row[i] }).GroupBy(x => x.c.Member))
            {
                var member = group.Key;
                if (member.IsStruct)
                {
                    var boxed = Activator.CreateInstance(member.MemberType);
                    foreach (var x in group) x.c.Sub.SetValue(boxed, FromStorage(x.c.Sub, x.v));
                    values[member] = boxed;
                }
                else if (group.First().c.RefSub != null)
                {
                    // A reference to a class with a key struct: its key from the columns, none where all are empty.
                    object referenced = null;
                    if (group.Any(x => !(x.v is DBNull) && x.v != null))
                    {
                        referenced = Activator.CreateInstance(member.ReferenceType.KeyProperty.MemberType);
                        foreach (var x in group) x.c.RefSub.SetValue(referenced, FromStorage(x.c.RefSub, x.v));
                    }
                    values[member] = referenced == null ? null : GetObjectByKey(member.ReferenceType, referenced);
                }
                else values[member] = FromStorage(member, group.First().v);
            }
            var key = values[classInfo.KeyProperty];
            if (!_identityMap.TryGetValue(classInfo.ClassType, out var map))
                _identityMap[classInfo.ClassType] = map = new Dictionary<object, PersistentBase>();
            if (map.TryGetValue(key, out var existing))
            {
                if (!existing.IsChanged) Assign(existing, values);
                return existing;
            }
            _loadingFlag = true;
            PersistentBase obj;
            try
            {
                obj = (PersistentBase)classInfo.CreateNewObject(this);
            }
            finally
            {
                _loadingFlag = false;
            }
            map[key] = obj;
            Assign(obj, values);
            return obj;
        }

        static void Assign(PersistentBase obj, Dictionary<XPMemberInfo, object> values)
        {
            ((IXPObject)obj).OnLoading();
            try
            {
                foreach (var pair in values) pair.Key.SetValue(obj, pair.Value);
            }
            finally
            {
                obj.EndLoading();
                obj.IsChanged = false;
            }
        }

        object FromStorage(XPMemberInfo member, object value)
        {
            if (value is DBNull) value = null;
            if (member.Converter != null)
                return member.Converter.ConvertFromStorageType(value == null ? null : Values.ChangeType(value, member.Converter.StorageType));
            if (member.ReferenceType != null) return value == null ? null : GetObjectByKey(member.ReferenceType, value);
            return Values.ChangeType(value, member.MemberType);
        }

        // ---- writing ----

        public virtual void Save(object obj)
        {
            if (obj is PersistentBase p && !p.IsDeleted) Write(p);
        }

        public void Save(IEnumerable objects)
        {
            foreach (var obj in objects.Cast<object>().ToList()) Save(obj);
        }

        public virtual void Delete(object obj)
        {
            if (obj is PersistentBase p && !p.IsDeleted) Remove(p);
        }

        public void Delete(IEnumerable objects)
        {
            foreach (var obj in objects.Cast<object>().ToList()) Delete(obj);
        }

        public void Delete(ICollection objects) => Delete((IEnumerable)objects);

        public void Delete(IList objects) => Delete((IEnumerable)objects);

        /// <summary>Inserts a new object (after any new object it refers to) or updates a loaded one.</summary>
        internal void Write(PersistentBase obj)
        {
            if (obj.IsDeleted || !_saving.Add(obj)) return;
            IsObjectsSaving = true;
            try
            {
                obj.RaiseSaving();
                var classInfo = obj.ClassInfo;
                Layer.EnsureTable(classInfo);
                foreach (var column in classInfo.Columns.Where(c => c.Leaf.ReferenceType != null))
                {
                    var reference = (column.Sub == null ? column.Member.GetValue(obj) : column.Sub.GetValue(column.Member.GetValue(obj))) as PersistentBase;
                    if (reference != null && reference.IsNew && reference.Session == this) Write(reference);
                }
                var key = classInfo.KeyProperty;
                if (obj.IsNew)
                {
                    if (key.IsAutoGenerate && key.MemberType == typeof(Guid) && Guid.Empty.Equals(key.GetValue(obj)))
                        key.SetValue(obj, Guid.NewGuid());
                    var auto = key.IsAutoGenerate && (key.MemberType == typeof(int) || key.MemberType == typeof(long));
                    var columns = classInfo.Columns.Where(c => !(auto && c.Member == key)).ToList();
                    Run(command =>
                    {
                        command.CommandText = "INSERT INTO " + SimpleDataLayer.Quote(classInfo.TableName) + " ("
                                              + string.Join(", ", columns.Select(c => SimpleDataLayer.Quote(c.Name))) + ") VALUES ("
                                              + string.Join(", ", columns.Select((c, i) => "@p" + i)) + ")";
                        AddColumnParameters(command, obj, columns, "@p");
                        command.ExecuteNonQuery();
                        if (auto) key.SetValue(obj, Values.ChangeType(command.LastInsertedId, key.MemberType));
                    });
                    obj.IsNew = false;
                    if (!_identityMap.TryGetValue(classInfo.ClassType, out var map))
                        _identityMap[classInfo.ClassType] = map = new Dictionary<object, PersistentBase>();
                    map[classInfo.GetKey(obj)] = obj;
                }
                else
                {
                    var columns = classInfo.Columns.Where(c => c.Member != key).ToList();
                    var keyColumns = classInfo.KeyColumns.ToList();
                    if (columns.Count > 0)
                        Run(command =>
                        {
                            command.CommandText = "UPDATE " + SimpleDataLayer.Quote(classInfo.TableName) + " SET "
                                                  + string.Join(", ", columns.Select((c, i) => SimpleDataLayer.Quote(c.Name) + " = @p" + i))
                                                  + " WHERE " + string.Join(" AND ", keyColumns.Select((c, i) => SimpleDataLayer.Quote(c.Name) + " = @k" + i));
                            AddColumnParameters(command, obj, columns, "@p");
                            AddColumnParameters(command, obj, keyColumns, "@k");
                            command.ExecuteNonQuery();
                        });
                }
                obj.IsChanged = false;
                obj.RaiseSaved();
            }
            finally
            {
                _saving.Remove(obj);
                IsObjectsSaving = _saving.Count > 0;
            }
        }

        static void AddColumnParameters(MySqlCommand command, PersistentBase obj, List<XPColumn> columns, string prefix)
        {
            for (var i = 0; i < columns.Count; i++)
            {
                var c = columns[i];
                var value = c.Member.GetValue(obj);
                if (c.Sub != null) value = c.Sub.GetValue(value);
                if (c.RefSub != null) value = value is PersistentBase reference ? c.RefSub.GetValue(reference.ClassInfo.GetKey(reference)) : null;
                command.Parameters.AddWithValue(prefix + i, XPMemberInfo.ToStorage(c.RefSub ?? c.Leaf, value));
            }
        }

        internal void Remove(PersistentBase obj)
        {
            obj.RaiseDeleting();
            var classInfo = obj.ClassInfo;
            if (!obj.IsNew)
            {
                var keyColumns = classInfo.KeyColumns.ToList();
                Run(command =>
                {
                    command.CommandText = "DELETE FROM " + SimpleDataLayer.Quote(classInfo.TableName) + " WHERE "
                                          + string.Join(" AND ", keyColumns.Select((c, i) => SimpleDataLayer.Quote(c.Name) + " = @k" + i));
                    AddColumnParameters(command, obj, keyColumns, "@k");
                    command.ExecuteNonQuery();
                });
                if (_identityMap.TryGetValue(classInfo.ClassType, out var map)) map.Remove(classInfo.GetKey(obj));
            }
            obj.IsDeleted = true;
        }

        /// <summary>
        /// Empty here, since Delete removes the row at once, whereas XPO's PurgeDeletedObjects
        /// physically deletes the records that deferred deletion only marked as deleted.
        /// </summary>
        public virtual void PurgeDeletedObjects() { }

        // ---- transactions ----

        public virtual void BeginTransaction()
        {
            if (_transaction != null) return;
            var layer = Layer;
            lock (layer)
            {
                if (layer.TransactionOwner == null)
                {
                    layer.TransactionOwner = this;
                    _transactionConnection = layer.SharedConnection;
                }
            }
            if (_transactionConnection == null) _transactionConnection = layer.OpenConnection();
            _transaction = _transactionConnection.BeginTransaction();
        }

        public virtual void CommitTransaction()
        {
            if (_transaction == null) return;
            _transaction.Commit();
            EndTransaction();
        }

        public virtual void RollbackTransaction()
        {
            if (_transaction == null) return;
            _transaction.Rollback();
            EndTransaction();
        }

        void EndTransaction()
        {
            _transaction.Dispose();
            var layer = Layer;
            lock (layer)
            {
                if (layer.TransactionOwner == this) layer.TransactionOwner = null;
                else _transactionConnection.Dispose();
            }
            _transaction = null;
            _transactionConnection = null;
        }

        public virtual void FlushChanges() { }

        public void Disconnect()
        {
            if (_transaction != null) RollbackTransaction();
        }

        public virtual void Dispose()
        {
            Disconnect();
            foreach (var disposable in _disposeOnDisconnect) disposable.Dispose();
        }

        // ---- raw SQL, passed to the server as written ----

        /// <summary>Runs a command in the session's transaction, or on a connection of its own.</summary>
        internal void Run(Action<MySqlCommand> action)
        {
            MySqlCommand current = null;
            try
            {
                RunCommand(command => action(current = command));
            }
            catch (MySqlException e)
            {
                throw new DB.Exceptions.SqlExecutionErrorException(current?.CommandText,
                    string.Join(", ", current?.Parameters.Cast<MySqlParameter>().Select(p => p.ParameterName + "=" + p.Value) ?? new string[0]), e);
            }
        }

        void RunCommand(Action<MySqlCommand> action)
        {
            if (_transaction != null)
            {
                using (var command = _transactionConnection.CreateCommand())
                {
                    command.Transaction = _transaction;
                    action(command);
                }
                return;
            }
            using (var connection = Layer.OpenConnection())
            using (var command = connection.CreateCommand())
                action(command);
        }

        /// <summary>
        /// Every raw call here goes through RawSql, which rewrites the statement, whereas XPO's
        /// ExecuteQuery, ExecuteNonQuery and ExecuteScalar send the statement to the provider as
        /// written.
        /// </summary>
        public SelectedData ExecuteQuery(string sql) => Select(sql, null, null, false);

        public SelectedData ExecuteQuery(string sql, string[] parameterNames, object[] parameterValues) =>
            Select(sql, parameterNames, parameterValues, false);

        public SelectedData ExecuteQuery(string sql, QueryParameterCollection parameters) =>
            Select(sql, parameters.Select((p, i) => "@p" + i).ToArray(), parameters.Select(p => p.Value).ToArray(), false);

        public SelectedData ExecuteQueryWithMetadata(string sql) => Select(sql, null, null, true);

        public SelectedData ExecuteSproc(string sprocName, params OperandValue[] parameters)
        {
            BeforeRawWrite();
            var names = parameters.Select((p, i) => "@p" + i).ToArray();
            return Select("CALL " + SimpleDataLayer.Quote(sprocName) + "(" + string.Join(", ", names) + ")", names,
                parameters.Select(p => p.Value).ToArray(), true);
        }

        /// <summary>A unit of work runs raw writes in its transaction, so CommitChanges or RollbackTransaction ends them.</summary>
        internal virtual void BeforeRawWrite() { }

        public int ExecuteNonQuery(string sql)
        {
            BeforeRawWrite();
            var result = 0;
            Run(command =>
            {
                command.CommandText = RawSql(sql);
                result = command.ExecuteNonQuery();
            });
            return result;
        }

        public object ExecuteScalar(string sql)
        {
            object result = null;
            Run(command =>
            {
                command.CommandText = RawSql(sql);
                result = command.ExecuteScalar();
            });
            return RawValue(result);
        }

        /// <summary>
        /// Raw SQL in MariaDB's forms of SQL Server ones: the default schema prefix (dbo. or [dbo].) dropped, since
        /// in MariaDB the tables stand in the current database; SET DATEFORMAT dropped, since the dates the code writes
        /// are ISO (year-month-day) or parameters; SELECT TOP n as LIMIT n at the end of that SELECT (in a derived table inside IN (…)); and the T-SQL forms
        /// and batches that <see cref="TSql"/> carries over.
        /// </summary>
        static string RawSql(string sql)
        {
            sql = Regex.Replace(sql, @"(\[dbo\]|\bdbo)\.", "", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"\bSET\s+DATEFORMAT\s+\w+\s*;?", "", RegexOptions.IgnoreCase);
            // Last first, so that a TOP inside another SELECT is moved before the outer one looks for its end.
            foreach (Match top in Regex.Matches(sql, @"\bSELECT\s+(DISTINCT\s+)?(TOP\s*\(?\s*(\d+)\s*\)?\s+)", RegexOptions.IgnoreCase).Cast<Match>().Reverse())
            {
                var end = EndOfSelect(sql, top.Index + top.Length);
                // MariaDB takes no LIMIT in a subquery of IN (…), but in a derived table there.
                var inSubquery = Regex.IsMatch(sql.Substring(0, top.Index), @"\bIN\s*\(\s*$", RegexOptions.IgnoreCase);
                sql = sql.Substring(0, end) + " LIMIT " + top.Groups[3].Value + (inSubquery ? ") AS top_in" : "") + sql.Substring(end);
                sql = sql.Remove(top.Groups[2].Index, top.Groups[2].Length);
                if (inSubquery) sql = sql.Insert(top.Index, "SELECT * FROM (");
            }
            return TSql.Batch(TSql.Forms(sql));
        }

        /// <summary>Where the SELECT that goes on from start ends: at the bracket that closes around it, a ; or the end.</summary>
        static int EndOfSelect(string sql, int start)
        {
            var depth = 0;
            for (var i = start; i < sql.Length; i++)
            {
                switch (sql[i])
                {
                    case '\'':
                        i = sql.IndexOf('\'', i + 1);
                        if (i < 0) return sql.Length;
                        break;
                    case '(':
                        depth++;
                        break;
                    case ')':
                        if (depth-- == 0) return i;
                        break;
                    case ';':
                        if (depth == 0) return i;
                        break;
                }
            }
            return sql.Length;
        }

        /// <summary>
        /// A raw value as SQL Server would give it: null for DBNull, and a whole number that MariaDB returns as
        /// BIGINT (COUNT, computed columns) as Int32 when it fits, as SQL Server's COUNT and int arithmetic do.
        /// </summary>
        static object RawValue(object value)
        {
            if (value is DBNull) return null;
            if (value is long l && l >= int.MinValue && l <= int.MaxValue) return (int)l;
            return value;
        }

        /// <summary>Each result set as rows; with metadata, each is preceded by a set of (name, type) rows.</summary>
        SelectedData Select(string sql, string[] names, object[] values, bool withMetadata)
        {
            var sets = new List<SelectStatementResult>();
            Run(command =>
            {
                command.CommandText = RawSql(sql);
                for (var i = 0; names != null && i < names.Length; i++)
                    command.Parameters.AddWithValue(names[i].StartsWith("@") ? names[i] : "@" + names[i], values[i] ?? DBNull.Value);
                using (var reader = command.ExecuteReader())
                {
                    do
                    {
                        // Statements without a result (SET, UPDATE …) add no result set.
                        if (reader.FieldCount == 0) continue;
                        if (withMetadata)
                            sets.Add(new SelectStatementResult(Enumerable.Range(0, reader.FieldCount)
                                .Select(i => new SelectStatementResultRow(new object[] { reader.GetName(i), reader.GetFieldType(i).Name })).ToArray()));
                        var rows = new List<SelectStatementResultRow>();
                        while (reader.Read())
                        {
                            var row = new object[reader.FieldCount];
                            reader.GetValues(row);
                            for (var i = 0; i < row.Length; i++) row[i] = RawValue(row[i]);
                            rows.Add(new SelectStatementResultRow(row));
                        }
                        sets.Add(new SelectStatementResult(rows.ToArray()));
                    } while (reader.NextResult());
                }
            });
            return new SelectedData(sets.ToArray());
        }
    }

    /// <summary>A session that keeps its changes until CommitChanges writes them in one transaction.</summary>
    public class UnitOfWork : Session
    {
        readonly List<PersistentBase> _toSave = new List<PersistentBase>();
        readonly List<PersistentBase> _toDelete = new List<PersistentBase>();

        public UnitOfWork() { }

        public UnitOfWork(IDataLayer layer) : base(layer) { }

        public UnitOfWork(IDataLayer layer, params IDisposable[] disposeOnDisconnect) : base(layer, disposeOnDisconnect) { }

        internal override void RegisterNew(PersistentBase obj) => Track(obj);

        internal override void BeforeRawWrite() => BeginTransaction();

        internal override void RegisterChanged(PersistentBase obj) => Track(obj);

        void Track(PersistentBase obj)
        {
            // A change made while the object is being written (OnSaving) goes into that same write.
            if (!_saving.Contains(obj) && !_toSave.Contains(obj)) _toSave.Add(obj);
        }

        public override void Save(object obj)
        {
            if (obj is PersistentBase p && !p.IsDeleted) Track(p);
        }

        public override void Delete(object obj)
        {
            if (!(obj is PersistentBase p) || p.IsDeleted) return;
            _toSave.Remove(p);
            if (!_toDelete.Contains(p)) _toDelete.Add(p);
        }

        /// <summary>
        /// includeParent is ignored, whereas in XPO it makes a nested unit of work also consult its
        /// parent session.
        /// </summary>
        public override bool IsObjectToSave(object obj, bool includeParent) => obj is PersistentBase p && _toSave.Contains(p);

        public override bool IsObjectToDelete(object obj, bool includeParent) => obj is PersistentBase p && _toDelete.Contains(p);

        public override void FlushChanges()
        {
            if (_toSave.Count == 0 && _toDelete.Count == 0) return;
            BeginTransaction();
            while (_toSave.Count > 0)
            {
                var obj = _toSave[0];
                _toSave.RemoveAt(0);
                Write(obj);
            }
            foreach (var obj in _toDelete.ToList()) Remove(obj);
            _toDelete.Clear();
        }

        public void CommitChanges()
        {
            FlushChanges();
            base.CommitTransaction();
        }

        public override void CommitTransaction() => CommitChanges();

        public override void RollbackTransaction()
        {
            _toSave.Clear();
            _toDelete.Clear();
            base.RollbackTransaction();
        }

        public override void PurgeDeletedObjects() { }
    }

    /// <summary>Conversion of stored values to member types.</summary>
    static class Values
    {
        internal static object ChangeType(object value, Type type)
        {
            if (value is DBNull) value = null;
            var target = Nullable.GetUnderlyingType(type) ?? type;
            if (value == null) return type.IsValueType && Nullable.GetUnderlyingType(type) == null ? Activator.CreateInstance(type) : null;
            if (type.IsInstanceOfType(value)) return value;
            if (target.IsEnum) return Enum.ToObject(target, Convert.ChangeType(value, Enum.GetUnderlyingType(target), CultureInfo.InvariantCulture));
            if (target == typeof(Guid)) return value is byte[] bytes ? new Guid(bytes) : Guid.Parse(value.ToString());
            if (target == typeof(TimeSpan) && value is DateTime time) return time.TimeOfDay;
            if (target == typeof(char) && value is string s) return s.Length > 0 ? s[0] : '\0';
            if (target == typeof(string) && value is byte[] text) return System.Text.Encoding.UTF8.GetString(text);
            if (target == typeof(object)) return value;
            return Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
        }
    }
}
