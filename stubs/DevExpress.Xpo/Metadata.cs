// Stand-in for XPO's metadata (DevExpress.Xpo.Metadata): class and member descriptions built by reflection
// over the mapping attributes, and the column layout that the data layer reads and writes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;

namespace DevExpress.Xpo.Metadata
{
    public abstract class ValueConverter
    {
        public abstract object ConvertToStorageType(object value);
        public abstract object ConvertFromStorageType(object value);
        public abstract Type StorageType { get; }
    }

    public class ImageValueConverter : ValueConverter
    {
        public override object ConvertToStorageType(object value)
        {
            if (!(value is Image image)) return null;
            using (var stream = new MemoryStream())
            {
                image.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                return stream.ToArray();
            }
        }

        public override object ConvertFromStorageType(object value)
        {
            if (!(value is byte[] bytes) || bytes.Length == 0) return null;
            return Image.FromStream(new MemoryStream(bytes));
        }

        public override Type StorageType => typeof(byte[]);
    }

    public abstract class XPDictionary
    {
        /// <summary>
        /// Every dictionary hands out the same instance from XPClassInfo's static cache, whereas in
        /// XPO each XPDictionary holds class infos of its own.
        /// </summary>
        public XPClassInfo GetClassInfo(Type type) => XPClassInfo.Of(type);
    }

    public class ReflectionDictionary : XPDictionary
    {
        readonly List<XPClassInfo> _classes = new List<XPClassInfo>();

        internal IEnumerable<XPClassInfo> Classes => _classes;

        /// <summary>Registers every persistent class of the assemblies.</summary>
        public XPClassInfo[] GetDataStoreSchema(IEnumerable<Assembly> assemblies)
        {
            foreach (var assembly in assemblies)
            foreach (var type in assembly.GetTypes())
                if (type.IsClass && !type.IsAbstract && !type.IsGenericTypeDefinition && typeof(PersistentBase).IsAssignableFrom(type)
                    && type.GetCustomAttribute<NonPersistentAttribute>(false) == null)
                    _classes.Add(XPClassInfo.Of(type));
            return _classes.ToArray();
        }
    }

    /// <summary>One column of a table: a simple member, a reference (its key, or one field of its composite key), or one
    /// field of a key struct.</summary>
    internal sealed class XPColumn
    {
        public string Name;
        public XPMemberInfo Member;
        public XPMemberInfo Sub;
        /// <summary>For a reference to a class with a key struct: the field of that key this column holds.</summary>
        public XPMemberInfo RefSub;
        public XPMemberInfo Leaf => Sub ?? Member;

        public Type StorageType
        {
            get
            {
                var leaf = RefSub ?? Leaf;
                if (leaf.Converter != null) return leaf.Converter.StorageType;
                if (leaf.ReferenceType != null) return leaf.ReferenceType.KeyProperty.MemberType;
                return leaf.MemberType;
            }
        }
    }

    public class XPClassInfo
    {
        static readonly Dictionary<Type, XPClassInfo> Cache = new Dictionary<Type, XPClassInfo>();

        internal static XPClassInfo Of(Type type)
        {
            lock (Cache)
            {
                if (Cache.TryGetValue(type, out var info)) return info;
                info = new XPClassInfo(type);
                Cache[type] = info;
                info.Build();
                return info;
            }
        }

        readonly List<XPMemberInfo> _members = new List<XPMemberInfo>();
        internal readonly List<XPColumn> Columns = new List<XPColumn>();

        XPClassInfo(Type type)
        {
            ClassType = type;
            TableName = type.GetCustomAttribute<PersistentAttribute>(true)?.MapTo ?? type.Name;
        }

        void Build()
        {
            var chain = new List<Type>();
            for (var t = ClassType; t != null && t.Assembly != typeof(XPClassInfo).Assembly && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
                chain.Insert(0, t);
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            foreach (var t in chain)
            {
                foreach (var field in t.GetFields(flags))
                {
                    if (field.IsDefined(typeof(System.Runtime.CompilerServices.CompilerGeneratedAttribute), false)) continue;
                    var persistent = field.IsDefined(typeof(PersistentAttribute), true) || field.IsDefined(typeof(KeyAttribute), true);
                    if (persistent || (field.IsPublic && !field.IsInitOnly))
                        Add(new XPMemberInfo(this, field));
                }
                foreach (var property in t.GetProperties(flags))
                {
                    if (property.GetIndexParameters().Length > 0 || property.GetMethod == null) continue;
                    if (_members.Any(m => m.Name == property.Name)) continue;
                    var member = new XPMemberInfo(this, property);
                    if (member.IsCollection || property.GetMethod.IsPublic || property.IsDefined(typeof(PersistentAttribute), true))
                        Add(member);
                }
            }
            KeyProperty = _members.FirstOrDefault(m => m.IsKey);
            foreach (var member in _members.Where(m => m.IsPersistent))
            {
                if (member.IsStruct)
                    foreach (var sub in member.SubMembers)
                        Columns.Add(new XPColumn { Name = sub.MappingField, Member = member, Sub = sub });
                else if (member.ReferenceType?.KeyProperty?.IsStruct == true)
                    // As XPO names them: the reference's name followed by each field of the referenced key.
                    foreach (var sub in member.ReferenceType.KeyProperty.SubMembers)
                        Columns.Add(new XPColumn { Name = member.MappingField + sub.MappingField, Member = member, RefSub = sub });
                else
                    Columns.Add(new XPColumn { Name = member.MappingField, Member = member });
            }
        }

        void Add(XPMemberInfo member)
        {
            if (_members.All(m => m.Name != member.Name)) _members.Add(member);
        }

        public Type ClassType { get; }
        public string TableName { get; }
        public XPMemberInfo KeyProperty { get; private set; }
        public string FullName => ClassType.FullName;
        public string AssemblyName => ClassType.Assembly.GetName().Name;
        public bool IsPersistent => typeof(PersistentBase).IsAssignableFrom(ClassType) && !ClassType.IsAbstract
                                    && ClassType.GetCustomAttribute<NonPersistentAttribute>(false) == null;
        public IEnumerable<XPMemberInfo> Members => _members;
        public ICollection<XPMemberInfo> PersistentProperties => _members.Where(m => m.IsPersistent).ToList();
        public ICollection<XPMemberInfo> CollectionProperties => _members.Where(m => m.IsCollection).ToList();

        public XPMemberInfo GetMember(string name) =>
            _members.FirstOrDefault(m => m.Name == name) ??
            _members.FirstOrDefault(m => string.Equals(m.Name, name, StringComparison.OrdinalIgnoreCase)) ??
            _members.FirstOrDefault(m => m.IsPersistent && !m.IsStruct && string.Equals(m.MappingField, name, StringComparison.OrdinalIgnoreCase));

        public object CreateNewObject(Session session) => Activator.CreateInstance(ClassType, session);

        public object CreateObject(Session session) => CreateNewObject(session);

        internal object GetKey(object obj) => KeyProperty?.GetValue(obj);

        /// <summary>The values of the key columns for a key value (a scalar or a key struct).</summary>
        internal object[] KeyColumnValues(object key)
        {
            if (KeyProperty.IsStruct)
                return KeyProperty.SubMembers.Select(s => XPMemberInfo.ToStorage(s, key == null ? null : s.GetValue(key))).ToArray();
            return new[] { XPMemberInfo.ToStorage(KeyProperty, key) };
        }

        internal IEnumerable<XPColumn> KeyColumns => Columns.Where(c => c.Member == KeyProperty);

        public override string ToString() => FullName;
    }

    public class XPMemberInfo
    {
        readonly FieldInfo _field;
        readonly PropertyInfo _property;
        List<XPMemberInfo> _subMembers;

        internal XPMemberInfo(XPClassInfo owner, MemberInfo member)
        {
            Owner = owner;
            _field = member as FieldInfo;
            _property = member as PropertyInfo;
            Name = member.Name;
            MemberType = _field?.FieldType ?? _property.PropertyType;
            var persistent = member.GetCustomAttribute<PersistentAttribute>(true);
            var key = member.GetCustomAttribute<KeyAttribute>(true);
            IsKey = key != null;
            IsAutoGenerate = key != null && key.AutoGenerate;
            MappingField = persistent?.MapTo ?? Name;
            Size = member.GetCustomAttribute<SizeAttribute>(true)?.Size ?? 100;
            DbType = member.GetCustomAttribute<DbTypeAttribute>(true)?.DbColumnTypeName;
            IsDelayed = member.IsDefined(typeof(DelayedAttribute), true);
            var converter = member.GetCustomAttribute<ValueConverterAttribute>(true);
            if (converter != null) Converter = (ValueConverter)Activator.CreateInstance(converter.ConverterType);
            AssociationName = member.GetCustomAttribute<AssociationAttribute>(true)?.Name;
            IsAssociation = AssociationName != null;
            IsCollection = typeof(XPBaseCollection).IsAssignableFrom(MemberType);
            var nonPersistent = member.IsDefined(typeof(NonPersistentAttribute), true);
            var writable = _field != null || _property.SetMethod != null || IsDelayed;
            IsPersistent = !nonPersistent && !IsCollection && writable && (persistent != null || IsKey || Converter != null || IsStorable(MemberType));
        }

        static bool IsStorable(Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime)
                   || type == typeof(Guid) || type == typeof(byte[]) || type == typeof(TimeSpan)
                   || typeof(PersistentBase).IsAssignableFrom(type)
                   || (type.IsValueType && type.IsDefined(typeof(PersistentAttribute), true));
        }

        public XPClassInfo Owner { get; }
        public string Name { get; }
        public Type MemberType { get; }
        public string MappingField { get; }
        public bool IsKey { get; }
        public bool IsAutoGenerate { get; }
        public int Size { get; }
        public string DbType { get; }
        public bool IsDelayed { get; }
        public bool IsPersistent { get; }
        public bool IsCollection { get; }
        public bool IsAssociation { get; }
        internal string AssociationName { get; }
        internal ValueConverter Converter { get; }

        /// <summary>A struct (a key struct such as a composite key) whose fields are stored as columns of their own.</summary>
        public bool IsStruct => MemberType.IsValueType && !MemberType.IsPrimitive && !MemberType.IsEnum && Nullable.GetUnderlyingType(MemberType) == null
                                && MemberType != typeof(decimal) && MemberType != typeof(DateTime) && MemberType != typeof(Guid) && MemberType != typeof(TimeSpan)
                                && Converter == null;

        /// <summary>The class info of a referenced persistent class, or null.</summary>
        public XPClassInfo ReferenceType => typeof(PersistentBase).IsAssignableFrom(MemberType) ? XPClassInfo.Of(MemberType) : null;

        internal List<XPMemberInfo> SubMembers
        {
            get
            {
                if (_subMembers == null)
                    _subMembers = MemberType.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                        .Where(f => !f.IsDefined(typeof(NonPersistentAttribute), true)
                                    && !f.IsDefined(typeof(System.Runtime.CompilerServices.CompilerGeneratedAttribute), false))
                        .Cast<MemberInfo>()
                        .Concat(MemberType.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                            .Where(p => p.IsDefined(typeof(PersistentAttribute), true)))
                        .Select(m => new XPMemberInfo(Owner, m)).ToList();
                return _subMembers;
            }
        }

        public object GetValue(object obj)
        {
            if (obj == null) return null;
            if (IsDelayed && obj is PersistentBase pb && _property != null && _property.SetMethod == null)
                return pb.GetDelayed(Name);
            return _field != null ? _field.GetValue(obj) : _property.GetValue(obj);
        }

        public void SetValue(object obj, object value)
        {
            if (_field != null) _field.SetValue(obj, value);
            else if (_property.SetMethod != null) _property.SetValue(obj, value);
            else if (obj is PersistentBase pb) pb.SetDelayed(Name, value);
        }

        /// <summary>The value as stored in its column.</summary>
        internal static object ToStorage(XPMemberInfo member, object value)
        {
            if (member.Converter != null) value = member.Converter.ConvertToStorageType(value);
            else if (value is PersistentBase reference) value = reference.ClassInfo.GetKey(reference);
            if (value is Enum) value = Convert.ChangeType(value, Enum.GetUnderlyingType(value.GetType()));
            return value ?? DBNull.Value;
        }

        public override string ToString() => Name;
    }
}
