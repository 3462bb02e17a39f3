/*
 * Provides static helpers for an XPO data layer: loading by key, replacing regex placeholders, and
 * transaction wrappers that commit, or else log, roll back and optionally rethrow. The nested
 * attribute classes tag properties. PropertyHelper.GetPropNames reads those tags to build a
 * comma-separated column list. CopyValues reads the same tags to write a row of values back into
 * properties by position, so both rely on reflection returning the properties in the same order
 * for the same rtype. CompileClass compiles a class at run time holding only the properties tagged
 * for one ReportDataType, and two cloners copy persistent objects between sessions, using a map so
 * each source object is copied once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Dynamic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using Commons;
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;
using Microsoft.CSharp;
using NLog;

namespace MIVORIO.BIZ
{
    public class BizHelper
    {
        /// <summary>
        /// Shared logger used by the three transaction wrappers to record the exception before the
        /// rollback.
        /// </summary>
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Loads through the given session, or through XpoDefault.Session when none is passed; the
        /// nullable key goes to GetObjectByKey unchanged.
        /// </summary>
        public static T Data<T>(int? key, Session session = null)
        {
            if (session == null)
            {
                session = XpoDefault.Session;
            }
            return session.GetObjectByKey<T>(key);
        }


        /// <summary>
        /// Replaces each regex match whose first capture group is a key in replacements with that
        /// key's value; matches without an entry stay as they are. Example: pattern \{(\w+)\} on
        /// "Hi {name}" with name mapped to "Ann" gives "Hi Ann". The pattern must define at least
        /// one capture group, since group 1 is the lookup key.
        /// </summary>
        public static string FindAndReplace(string regex, string input, Dictionary<string, string> replacements)
        {
            var result = input;
            Regex rex = new Regex(regex);
            MatchCollection mc = rex.Matches(input);
            if (mc.Count > 0)
            {
                foreach (Match m in mc)
                {
                    // Group 1 is the key looked up; group 0, the whole match text, is what gets
                    // replaced.
                    var replacemnt = m.Groups[1].Value;
                    string s2;
                    if (replacements.TryGetValue(replacemnt, out s2))
                    {
                        // string.Replace swaps every occurrence of the match text at once, so a
                        // placeholder that appears several times is fully replaced by its first
                        // match, and its later matches find nothing left to change.
                        result = result.Replace(m.Groups[0].Value, s2);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Runs the action in a new UnitOfWork with its own explicit transaction and commits on
        /// success. On any exception it logs, rolls back, passes the exception to exceptionAction
        /// if one is given, and rethrows only when hasToThrow is true; otherwise the failure is
        /// swallowed and the caller sees a normal return.
        /// </summary>
        public static void ExecuteInOneSeparateTransaction(Action<UnitOfWork> action,
                                                     System.Action<System.Exception> exceptionAction,
                                                     bool hasToThrow = false)
        {
            // The unit of work is created and disposed by this method, so the action must not keep
            // it or objects bound to it beyond the call.
            UnitOfWork u = new UnitOfWork();
            u.BeginTransaction();

            try
            {
                action(u);
                // Commit sits inside the try so a failure while writing takes the same rollback
                // path as an exception from the action.
                u.CommitTransaction();
            }
            catch (System.Exception ex)
            {
                Logger.Error(ex, string.Format("Exception in Commit {0}", ex));
                u.RollbackTransaction();
                if (exceptionAction != null)
                {
                    exceptionAction(ex);
                }
                if (hasToThrow)
                {
                    // throw; keeps the original stack trace, and runs after exceptionAction, so
                    // the callback sees the exception before the caller does.
                    throw;
                }
            }
            finally
            {
                // Runs on success, on a swallowed failure and before a rethrow leaves the method,
                // so the unit of work is always purged and disposed.
                u.PurgeDeletedObjects();
                u.Dispose();
            }
        }
        
        /// <summary>
        /// Same flow as the UnitOfWork overload, but the action receives a plain new Session whose
        /// explicit transaction covers its changes.
        /// </summary>
        public static void ExecuteInOneSeparateTransaction(
            Action<Session> action,
            System.Action<System.Exception> exceptionAction,
            bool hasToThrow = false)
        {
            Session u = new Session();
            u.BeginTransaction();

            try
            {
                action(u);
                u.CommitTransaction();
            }
            catch (System.Exception ex)
            {
                Logger.Error(ex, string.Format("Exception in Commit {0}", ex));
                u.RollbackTransaction();
                if (exceptionAction != null)
                {
                    exceptionAction(ex);
                }
                if (hasToThrow)
                {
                    throw;
                }
            }
            finally
            {
                u.PurgeDeletedObjects();
                u.Dispose();
            }
        }


        /// <summary>
        /// Uses the shared XpoDefault.Session instead of a new one, so only changes the action
        /// makes through that session are committed or rolled back. There is no finally block: the
        /// session outlives the call and is neither purged nor disposed.
        /// </summary>
        public static void ExecuteInOneTransaction(
            System.Action action,
            System.Action<System.Exception> exceptionAction,
            bool hasToThrow = false)
        {
            XpoDefault.Session.BeginTransaction();

            try
            {
                action();
                XpoDefault.Session.CommitTransaction();
            }
            catch (System.Exception ex)
            {
                Logger.Error(ex, string.Format("Exception in Commit {0}", ex));
                XpoDefault.Session.RollbackTransaction();
                if (exceptionAction != null)
                {
                    exceptionAction(ex);
                }
                if (hasToThrow)
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Copies properties by name between two unrelated types; TOutput needs a parameterless
        /// constructor so a missing output can be created.
        /// </summary>
        public static class GenericConverter<TInput, TOutput> where TOutput : new()
        {
            /// <summary>
            /// For each public property of entity, sets the writable property of the same name on
            /// output; properties without such a namesake are skipped. A value SetValue rejects,
            /// such as one of an incompatible type, is dropped by the empty catch, so the target
            /// keeps its old value. Example: a source with Name and Id copied onto a target with
            /// only Name sets Name and ignores Id. An enum input is refused with
            /// NotImplementedException.
            /// </summary>
            public static TOutput Convert(TInput entity, TOutput output)
            {
                if (entity is Enum)
                {
                    throw new NotImplementedException("Entity is an enumeration - Use ConvertNum!");
                }

                if (output == null)
                {
                    output = new TOutput();
                }
                // Runtime types are used, not TInput and TOutput, so properties declared only on
                // derived classes are copied too.
                Type type1 = entity.GetType();
                Type type2 = output.GetType();
                foreach (PropertyInfo p1 in type1.GetProperties())
                {
                    PropertyInfo p2 = type2.GetProperty(p1.Name);
                    if ((p2 != null) && (p2.CanWrite))
                    {
                        object val = p1.GetValue(entity, null);
                        try
                        {
                            // Only exact strings go through Extensions.SecureTrim; all other
                            // values are passed to SetValue unchanged.
                            if (val != null && val.GetType() == typeof(string))
                            {
                                val = Extensions.SecureTrim((string)val);
                            }
                            p2.SetValue(output, val, null);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
                return output;
            }
        }

        /// <summary>
        /// Tags a property with a ReportDataType; AllowMultiple lets one property carry several
        /// tags. CreateDynClass, GetPropNames and CopyValues keep a property for a given rtype only
        /// when one of its tags has that RTyp.
        /// </summary>
        [AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = true)]
        public class NotwendigAttribute : Attribute
        {
            public ReportDataType RTyp;

            public NotwendigAttribute(ReportDataType rtype)
            {
                RTyp = rtype;
            }
        }

        /// <summary>
        /// GetPropNames writes alias, then aliasstring, then the property name with leading
        /// underscores trimmed. Example: [Alias("t.n")] on _Name gives "t.n AS Name".
        /// </summary>
        [AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = true)]
        public class AliasAttribute : Attribute
        {
            public string alias;
            public string aliasstring;

            public AliasAttribute(string salias, string AliasString = "AS")
            {
                alias = salias;
                aliasstring = AliasString;
            }
        }

        /// <summary>
        /// Properties with this tag are left out of GetPropNames and of the lists walked by
        /// CopyValues and CopyValuesDyn, so they take no slot in the values array.
        /// </summary>
        [AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = true)]
        public class IgnoreAttribute : Attribute
        {
            public IgnoreAttribute()
            {
            }
        }

        /// <summary>
        /// GetPropNames writes alias verbatim as the column text, with no AS clause, and only when
        /// no AliasAttribute is present.
        /// </summary>
        [AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = true)]
        public class QualifiedNameAttribute : Attribute
        {
            //use this if all the props are actualy started with _ so you dont need ignore attribute on them 
            public string alias;

            public QualifiedNameAttribute(string salias)
            {
                alias = salias;
            }
        }

        /// <summary>
        /// The constructor joins qname and alias with AS once. Example: ("t.c", "X") becomes "t.c
        /// AS X". GetPropNames uses it only when neither Alias nor QualifiedName is present.
        /// </summary>
        [AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = true)]
        public class QualifiedNameAndAliasAttribute : Attribute
        {
            public string QualifiedNameAndAlias;

            public QualifiedNameAndAliasAttribute(string qname, string alias)
            {
                QualifiedNameAndAlias = qname + " AS " + alias;
            }
        }
        /// <summary>
        /// In CopyValues a property with this tag still takes its slot in values but is never
        /// written. CopyValuesDyn skips it without taking a slot.
        /// </summary>
        [AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = true)]
        public class DontCopyAttribute : Attribute
        {
            public DontCopyAttribute()
            {
            }
        }
        
        
        /// <summary>
        /// Generates, compiles and instantiates a run-time class whose properties mirror the
        /// record's writable public properties that are tagged for one ReportDataType.
        /// CreateDynClass must run before GetCompiliedObject, and each call replaces the previously
        /// generated class.
        /// </summary>
        public class CompileClass
        {
            private GenerateDynClass genClass;
            /// <summary>
            /// Keeps a writable public instance property only if one of its NotwendigAttribute tags
            /// has RTyp equal to rtype; untagged properties are dropped. Each kept property keeps
            /// its name and type in the generated class.
            /// </summary>
            public void CreateDynClass<TInput>(TInput record, ReportDataType rtype)
            {
                Type type1 = record.GetType();
                PropertyInfo[] p1s = type1.GetProperties(BindingFlags.Public | BindingFlags.Instance);
                genClass = new GenerateDynClass();
                // This check runs after genClass has been replaced, so a rejected call leaves a
                // generator with nothing compiled, and a following GetCompiliedObject throws.
                if (rtype == ReportDataType.Keine)
                {
                    throw new Exception("ReportDataType.Keine ist nicht erlaubt!");
                }

                bool myRtypFound = true;
                foreach (PropertyInfo p1 in p1s)
                {
                    myRtypFound = true;
                    // Keine was rejected above, so every property is tested against its tags here,
                    // with the flag reset for each property.
                    if (rtype != ReportDataType.Keine)
                    {
                        myRtypFound = false;
                        foreach (NotwendigAttribute na in ((NotwendigAttribute[])(p1.GetCustomAttributes(typeof(NotwendigAttribute), false))))
                        {
                            if (na.RTyp == rtype)
                            {
                                myRtypFound = true;
                                break;
                            }
                        }
                        
                    }
                    
                    
                    
                    // & on two bools evaluates both sides and gives the same result as && here.
                    if (p1.CanWrite & myRtypFound)
                    {
                        try
                        {
                            PropertyInfo p2 = type1.GetProperty(p1.Name);
                            // GetProperty by name throws AmbiguousMatchException when more than
                            // one public property has that name, for example one hidden with new.
                            // The catch reports this with the resource message plus the property
                            // name.
                            genClass.AddField(p1.Name, p2.PropertyType);
                        }
                        catch (Exception ex)
                        {
                            throw new Exception(Properties.Resources.CompileClass_CreateDynClass_Fehler_bei_ + p1.Name);
                        }
                    }
                }
                // Compilation happens here, so compiler errors surface from CreateDynClass, not
                // from GetCompiliedObject.
                genClass.GenerateCode();
            }

            /// <summary>
            /// Each call creates a new instance of the compiled class, which CopyValuesDyn can then
            /// fill by position.
            /// </summary>
            public object GetCompiliedObject()
            {
                return genClass.GetCompiledObject();
            }

            /// <summary>
            /// Collects name and type pairs, writes them as auto-properties of class Entity in
            /// namespace DynamicClass, and compiles that source with CSharpCodeProvider.
            /// </summary>
            private class GenerateDynClass
            {
                readonly CodeDomProvider RuntimeCompiler = new CSharpCodeProvider();

                //  Our Compiler Parameters
                readonly CompilerParameters Parameters = new CompilerParameters();

                //  The results will be stored here once compiled
                private CompilerResults CompilationResult;

                readonly List<ClassFields> lstFields;

                string Source = string.Empty;

                /// <summary>
                /// Configures the build as an optimized in-memory library without debug
                /// information, so no file is produced and the assembly is reached only through
                /// CompilationResult.
                /// </summary>
                public GenerateDynClass()
                {
                    Parameters.GenerateExecutable = false;
                    Parameters.GenerateInMemory = true;
                    Parameters.IncludeDebugInformation = false;
                    Parameters.CompilerOptions = "/optimize";
                    CompilationResult = null;
                    lstFields = new List<ClassFields>();
                }

                /// <summary>
                /// Field order follows the order of AddField calls and becomes the property order
                /// of the generated class.
                /// </summary>
                public void AddField(string name, Type typ)
                {
                    lstFields.Add(new ClassFields(name, typ));
                }

                /// <summary>
                /// Produces namespace DynamicClass { class Entity { public &lt;type&gt; Name{ get;
                /// set; } ... } } and compiles it at once. The class has no access modifier, so it
                /// is internal to the generated assembly.
                /// </summary>
                public void GenerateCode()
                {
                    // CSharp
                    var SB = new StringBuilder();
                    SB.Append("using System.Collections.Generic;");
                    SB.Append(Environment.NewLine);

                    SB.Append("namespace DynamicClass");
                    SB.Append(Environment.NewLine);

                    SB.Append("{");
                    SB.Append(Environment.NewLine);

                    SB.Append("class ");
                    SB.Append("Entity");
                    SB.Append(Environment.NewLine);
                    SB.Append("{");
                    SB.Append(Environment.NewLine);

                    foreach (ClassFields field in lstFields)
                    {
                        // The field type is written through the compiler's type output, which gives
                        // valid C# text also for generic types, and the generated source uses that
                        // text as the property type.
                        string tmpstr = string.Format("{0} {1} ", "public", RuntimeCompiler.GetTypeOutput(new CodeTypeReference(field.typ)));
                        SB.Append(tmpstr);

                        // The name is written as is, so it must be a valid C# identifier that is
                        // not already used in the class.
                        SB.Append(field.name + "{ get; set; }");
                        SB.Append(Environment.NewLine);
                    }
                    SB.Append(Environment.NewLine);
                    SB.Append("}");
                    SB.Append(Environment.NewLine);
                    SB.Append(Environment.NewLine);
                    SB.Append("}");

                    Source = SB.ToString();
                    Compile();
                }

                /// <summary>
                /// Source stays empty only if GenerateCode never ran, since generated text always
                /// includes the namespace wrapper.
                /// </summary>
                void Compile()
                {
                    //  If no source code do nothing
                    if (Source == string.Empty)
                    {
                        return;
                    }

                    //  Time the compile
                    DateTime dt = DateTime.Now;

                    //  Compile and save the results
                    CompilationResult = RuntimeCompiler.CompileAssemblyFromSource(Parameters, Source);

                    //  Determine elapsed time
                    TimeSpan ts = DateTime.Now - dt;

                    // All compiler error texts are joined into one exception message, each on a
                    // new line.
                    if (CompilationResult.Errors.Count > 0)
                    {
                        CompilerErrorCollection CEC = CompilationResult.Errors;
                        var sb = new StringBuilder();
                        foreach (CompilerError error in CEC)
                        {
                            sb.Append("\n" + error.ErrorText);
                        }
                        throw new Exception(sb.ToString());
                    }
                }

                /// <summary>
                /// Relies on the full name DynamicClass.Entity written by GenerateCode; the two
                /// must change together.
                /// </summary>
                public object GetCompiledObject()
                {
                    if (CompilationResult == null)
                    {
                        throw new Exception("Zuerst Compilieren!");
                    }
                    return CompilationResult.CompiledAssembly.CreateInstance("DynamicClass.Entity");
                }

                private class ClassFields
                {
                    public ClassFields(string Name, Type Typ)
                    {
                        name = Name;
                        typ = Typ;
                    }

                    public string name { get; set; }
                    public Type typ { get; set; }
                }
            }
        }





        /// <summary>
        /// Reflection helpers that turn attribute-tagged properties into column lists and fill
        /// properties from positional value arrays.
        /// </summary>
        public static class PropertyHelper
        {
            /// <summary>
            /// Walks T's public instance properties in reflection order and skips those with
            /// Ignore. Each remaining property gives a column text chosen from Alias, then
            /// QualifiedName, then QualifiedNameAndAlias, else its plain name, with PreFix in
            /// front. With rtype Keine all of them are listed; otherwise only those tagged for
            /// rtype. Example: Id and _Name with [Alias("t.n")] and PreFix "x." build " x.Id,x.t.n
            /// AS Name," before the trailing comma is cut through Helper.Left and a space is added.
            /// </summary>
            public static string GetPropNames<T>(ReportDataType rtype = ReportDataType.Keine, string PreFix = "")
            {
                var typ = typeof(T);
                string props = " ";
                foreach (PropertyInfo p in typ.GetProperties(BindingFlags.Public | BindingFlags.Instance))
                {
                    string columnPath = p.Name; //if no [Alias(""...)]- always mapped like that
                    if (!p.IsDefined(typeof(IgnoreAttribute), false))
                    {
                        if (p.IsDefined(typeof(AliasAttribute), false))
                        {
                            var colAtts = (AliasAttribute[])p.GetCustomAttributes(typeof(AliasAttribute), false);
                            // Only the first Alias instance is used even though several are
                            // allowed.
                            columnPath = colAtts[0].alias + " " + colAtts[0].aliasstring + " " + p.Name.TrimStart(new char[] { '_' });
                        }
                        else if (p.IsDefined(typeof(QualifiedNameAttribute), false))
                        {
                            var colPathNameAtts = (QualifiedNameAttribute[])p.GetCustomAttributes(typeof(QualifiedNameAttribute), false);
                            columnPath = colPathNameAtts[0].alias;
                        }
                        else if (p.IsDefined(typeof(QualifiedNameAndAliasAttribute), false))
                        {
                            var colPathNameAndAlias = (QualifiedNameAndAliasAttribute[])p.GetCustomAttributes(typeof(QualifiedNameAndAliasAttribute), false);
                            columnPath = colPathNameAndAlias[0].QualifiedNameAndAlias;
                        }
                        // The column text is built even for properties that the rtype test then
                        // leaves out.
                        if (rtype != ReportDataType.Keine)
                        {
                            if (p.IsDefined(typeof(NotwendigAttribute), false))
                            {
                                if (((NotwendigAttribute[])(p.GetCustomAttributes(typeof(NotwendigAttribute), false))).Any(a => a.RTyp == rtype))
                                {
                                    props = props + PreFix + columnPath + ",";
                                }
                            }
                        }
                        else
                        {
                            props = props + PreFix + columnPath + ",";
                        }
                    }
                }
                // With no listed property, props is still the single leading space and is returned
                // unchanged.
                if (props.EndsWith(","))
                {
                    props = Helper.Left(props, props.Length - 1) + " ";
                }
                return props;
            }

            /// <summary>
            /// Writes values into record by position, walking the non-Ignore properties in the same
            /// order GetPropNames&lt;TInput&gt; lists them for the same rtype. A property takes a
            /// slot when it is selected: always with rtype Keine, otherwise only if it is tagged
            /// for rtype. Read-only and DontCopy properties still take their slot but are not
            /// written. Example: with rtype R and properties A[R], B untagged and C[R], values {1,
            /// 3} set A=1 and C=3.
            /// </summary>
            public static TInput CopyValues<TInput>(TInput record, Array values, ReportDataType rtype = ReportDataType.Keine) where TInput :new()
            {
                //HINT für alle - even if they have the Ignore Attribute on - they could be set - but Ignore attributes are not copied(ignore-cauz this 
                //method is used to copy values - e.g. query- into a record)

                if (record == null)
                {
                    record = new TInput();
                }
                Type type1 = record.GetType();
                var properties = type1.GetProperties(BindingFlags.Public | BindingFlags.Instance).ToList(); // Anyway needed for copying correct length
                
                IEnumerable<PropertyInfo> list = properties.Where(x => !x.GetCustomAttributes(typeof(IgnoreAttribute), true).Any()).ToList(); //this does the trick(not all of them are needed, but all are necessary for querying (copying) and so they are actually written in the report)

                // The length check runs only for rtype Keine. For a specific rtype, values that
                // are too short make GetValue throw, and the catch reports that with the property
                // name.
                if (rtype == ReportDataType.Keine && list.IsNotNullOrEmpty() && list.Count() != values.Length)
                {
                    throw new Exception("Input / Values haben ungleiche Anzahl!");
                }

                bool myRtypFound = true;
                int count = 0;
                foreach (PropertyInfo p1 in list)
                {
                    if (!p1.GetCustomAttributes(typeof(DontCopyAttribute)).IsNotNullOrEmpty()) 
                    {
                        myRtypFound = true;
                        if (rtype != ReportDataType.Keine)
                        {
                            myRtypFound = false;
                            foreach (NotwendigAttribute na in ((NotwendigAttribute[])(p1.GetCustomAttributes(typeof(NotwendigAttribute), false))))
                            {
                                if (na.RTyp == rtype)
                                {
                                    myRtypFound = true;
                                    break;
                                }
                            }
                        }
                        if (p1.CanWrite & myRtypFound)
                        {
                            try
                            {
                                PropertyInfo p2 = type1.GetProperty(p1.Name);
                                // The index advances for every property selected for rtype, so
                                // only untagged properties take up no slot in values.
                                object val = values.GetValue(count++);
                                // A null value is not written, so the property keeps its current
                                // value, such as the one set by new TInput(); the slot is still
                                // used.
                                if (val != null)
                                {
                                    if (val.GetType() == typeof(string))
                                    {
                                        val = Extensions.SecureTrim((string)val);
                                    }
                                    // SetValue needs a value whose type fits the property; for
                                    // example, a long for an int property throws and is reported
                                    // with the property name.
                                    p2.SetValue(record, val, null);
                                }
                            }
                            catch (Exception ex)
                            {
                                throw new Exception(Properties.Resources.CompileClass_CreateDynClass_Fehler_bei_ + p1.Name);
                            }

                        }
                        else if (myRtypFound)
                        {
                            // A selected read-only property still uses its slot, so the values
                            // after it stay aligned.
                            count++;
                        }
                    }
                    else if (rtype == ReportDataType.Keine || ((NotwendigAttribute[])(p1.GetCustomAttributes(typeof(NotwendigAttribute), false))).Any(a => a.RTyp == rtype))
                    {
                        // A DontCopy property uses a slot under the same selection rule but is
                        // never written.
                        count++;
                    }

                }
                return record;
            }
            
            /// <summary>
            /// Positional copy like CopyValues, with no rtype selection, for an object whose type
            /// is known only at run time. The number of non-Ignore properties must equal
            /// values.Length. Only writable properties without DontCopy advance the index; unlike
            /// CopyValues, read-only and DontCopy properties take no slot.
            /// </summary>
            public static object CopyValuesDyn(object record, Array values)
            {
                Type type1 = record.GetType();
                var properties = type1.GetProperties(BindingFlags.Public | BindingFlags.Instance).ToList();
                IEnumerable<PropertyInfo> list = properties.Where(x => !x.GetCustomAttributes(typeof(IgnoreAttribute), true).Any()).ToList();
                
                if (list.IsNotNullOrEmpty() && list.Count() != values.Length)
                {
                    throw new Exception("Input / Values haben ungleiche Anzahl!");
                }

                int count = 0;
                foreach (PropertyInfo p1 in list)
                {
                    if (!p1.GetCustomAttributes(typeof(DontCopyAttribute)).IsNotNullOrEmpty())
                    {
                        if (p1.CanWrite)
                        {
                            try
                            {
                                PropertyInfo p2 = type1.GetProperty(p1.Name);
                                object val = values.GetValue(count++);
                                if (val != null)
                                {
                                    if (val.GetType() == typeof(string))
                                    {
                                        val = Extensions.SecureTrim((string)val);
                                    }
                                    p2.SetValue(record, val, null);
                                }
                            }
                            catch (Exception ex)
                            {
                                throw new Exception(Properties.Resources.CompileClass_CreateDynClass_Fehler_bei_ + p1.Name);
                            }

                        }
                    }
                }
                return record;
            }

            /// <summary>
            /// Copies ExpandoObject entries onto T's public properties, matching names without
            /// regard to case; keys with no matching property are skipped.
            /// </summary>
            public static class Mapper<T> where T : class
            {
                static readonly Dictionary<string, PropertyInfo> _propertyMap;
                static Mapper()
                {
                    // Built once per T. Two properties whose names differ only in case make
                    // ToDictionary throw, so the type initializer fails for that T.
                    _propertyMap = typeof(T).GetProperties().ToDictionary(p => p.Name.ToLower(), p => p);
                }

                public static void Map(ExpandoObject source, T destination)
                {
                    if (source == null)
                    {
                        throw new ArgumentNullException("source");
                    }
                    if (destination == null)
                    {
                        throw new ArgumentNullException("destination");
                    }

                    foreach (KeyValuePair<string, object> property in source)
                    {
                        PropertyInfo mapPropertyFound;
                        if (_propertyMap.TryGetValue(property.Key.ToLower(), out mapPropertyFound))
                        {
                            Type propertyType = mapPropertyFound.PropertyType;
                            // Null is accepted only for by-ref types or for properties whose type
                            // name is Nullable`1; any other property, including string, throws
                            // "not nullable".
                            if (property.Value == null)
                            {
                                if (!propertyType.IsByRef && propertyType.Name != "Nullable`1")
                                {
                                    throw new ArgumentException("not nullable");
                                }
                            }
                            else if (property.Value.GetType() != (Nullable.GetUnderlyingType(propertyType) ?? propertyType))
                            {
                                // Types must match exactly after Nullable<> is unwrapped: an int
                                // fits int and int?, but a long for an int, or a derived object
                                // for a base-type property, throws. Entries mapped before the one
                                // that throws stay written.
                                throw new ArgumentException("type mismatch");
                            }

                            mapPropertyFound.SetValue(destination, property.Value, null);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Lets callers subscribe to changes of one property. Property(() =&gt; X) returns the
        /// holder for X, created on first request and reused afterwards, and this object's own
        /// PropertyChanged handler raises IsChanged on the holder registered under the changed
        /// name. Derived classes report changes through RaisePropertyChanged.
        /// </summary>
        public class NotificationObjectWithPropertyIsChangedEvents : INotifyPropertyChanged
        {
            private readonly Dictionary<string, NotificationObjectWithPropertyIsChangedEventHolder> _eventHandler = new Dictionary<string, NotificationObjectWithPropertyIsChangedEventHolder>();

            public NotificationObjectWithPropertyIsChangedEvents()
            {
                // Subscribed first, so holders are notified before any handler attached to
                // PropertyChanged later.
                this.PropertyChanged += this.NotificationObjectWithEvent_PropertyChanged;
            }

            public NotificationObjectWithPropertyIsChangedEventHolder Property<T>(Expression<Func<T>> propertyExpression)
            {
                string propertyName = ExtractPropertyName(propertyExpression);

                // Holders are keyed by the plain property name, so every expression naming the
                // same property gets the same holder.
                if (_eventHandler.ContainsKey(propertyName))
                {
                    return _eventHandler[propertyName];
                }
                NotificationObjectWithPropertyIsChangedEventHolder property = new NotificationObjectWithPropertyIsChangedEventHolder(this);
                _eventHandler.Add(propertyName, property);
                return property;
            }

            #region NotifyPropertyChanged

            void NotificationObjectWithEvent_PropertyChanged(object sender, PropertyChangedEventArgs e)
            {
                // Keys are unique, so at most one holder is raised; a name with no holder raises
                // nothing.
                foreach (var keyValuePair in _eventHandler.Where(s => s.Key == e.PropertyName))
                {
                    keyValuePair.Value.RaiseIsChanged();
                }
            }

            /// <summary>
            /// Copying the delegate to a local before the null check means an unsubscribe between
            /// check and call cannot cause a null call.
            /// </summary>
            protected virtual void RaisePropertyChanged(string propertyName)
            {
                var handler = PropertyChanged;
                if (handler != null)
                {
                    handler(this, new PropertyChangedEventArgs(propertyName));
                }
            }

            public virtual event PropertyChangedEventHandler PropertyChanged;

            /// <summary>
            /// Accepts only a lambda whose body reads an instance property directly, such as ()
            /// =&gt; Name. A conversion in the body, as when T differs from the property type, is
            /// rejected, and the object the property is read from is not checked, so only the name
            /// matters.
            /// </summary>
            private static string ExtractPropertyName<T>(Expression<Func<T>> propertyExpression)
            {
                if (propertyExpression == null)
                {
                    throw new ArgumentNullException("propertyExpression");
                }

                MemberExpression memberExpression = propertyExpression.Body as MemberExpression;
                if (memberExpression == null)
                {
                    throw new ArgumentException("The expression is not a member access expression");
                }

                PropertyInfo property = memberExpression.Member as PropertyInfo;
                if (property == null)
                {
                    throw new ArgumentException("The member access expression does not access a property");
                }

                // true includes non-public getters, so a property with a private get passes the
                // static check too.
                MethodInfo getMethod = property.GetGetMethod(true);
                if (getMethod.IsStatic)
                {
                    throw new ArgumentException("The referenced property is a static property");
                }

                return memberExpression.Member.Name;
            }

            /// <summary>
            /// Carries the IsChanged event of one property and raises it with the owning object,
            /// not the holder, as sender.
            /// </summary>
            public sealed class NotificationObjectWithPropertyIsChangedEventHolder
            {
                private readonly NotificationObjectWithPropertyIsChangedEvents _obj;

                public event EventHandler IsChanged;

                public NotificationObjectWithPropertyIsChangedEventHolder(NotificationObjectWithPropertyIsChangedEvents obj)
                {
                    _obj = obj;
                }

                public void RaiseIsChanged()
                {
                    var handler = IsChanged;
                    if (handler != null)
                    {
                        handler(_obj, EventArgs.Empty);
                    }
                }
            }

            #endregion NotifyPropertyChanged
        }


        /// <summary>
        /// Cloner of persistent objects to 2nd session to session mixing
        /// </summary>
        public sealed class ClonerHelper
        {
            readonly Session Src;
            readonly Session Dst;
            /// <summary>
            /// Maps each source object to its copy, so an object reached twice, or through a cycle,
            /// is cloned only once per call.
            /// </summary>
            readonly IDictionary Mapping = new Hashtable();

            /// <summary>
            /// Both sessions must share one dictionary, because class and member metadata from the
            /// source session is used to create and fill objects in the destination.
            /// </summary>
            ClonerHelper(Session src, Session dst)
            {
                if (!ReferenceEquals(src.Dictionary, dst.Dictionary))
                    throw new InvalidOperationException("same dictionary expected!");
                Src = src;
                Dst = dst;
            }

            /// <summary>
            /// Creates a new object of the source's class in Dst and registers it in Mapping before
            /// its members are copied, so references back to proto resolve to this copy. Persistent
            /// references are cloned recursively, ICloneable values are cloned, other values are
            /// assigned as is, and collection members are then filled with clones of the source
            /// items. Unlike CollectionClonerHelper, every reached object is newly created.
            /// </summary>
            object Clone(object proto)
            {
                object copy = Mapping[proto];
                // Returning the stored copy ends the recursion on cycles.
                if (copy != null) return copy;

                XPClassInfo classInfo = Src.GetClassInfo(proto);
                copy = classInfo.CreateNewObject(Dst);

                Mapping.Add(proto, copy);

                foreach (XPMemberInfo mi in classInfo.PersistentProperties)
                {
                    object val = mi.GetValue(proto);
                    if (val != null)
                    {
                        if (mi.ReferenceType != null)
                        {
                            val = Clone(val);
                        }
                        else
                        {
                            ICloneable cloneable = val as ICloneable;
                            if (cloneable != null)
                                val = cloneable.Clone();
                        }
                    }
                    // Null values are written as well, so the copy's member is null wherever the
                    // source's is.
                    mi.SetValue(copy, val);
                }

                foreach (XPMemberInfo mi in classInfo.CollectionProperties)
                {
                    // The copy's collection comes from the new object itself, so items are added
                    // to the collection the destination object already owns.
                    XPBaseCollection col = (XPBaseCollection)mi.GetValue(proto);
                    XPBaseCollection newCol = (XPBaseCollection)mi.GetValue(copy);

                    foreach (object val in col)
                    {
                        // no extra concern for New/OtherSession/Original
                        // cloning of original object will add this original to list of new objects, which is not desired
                        newCol.BaseAdd(Clone(val));
                    }
                }
                return copy;
            }

            /// <param name="sourceObject">object to be cloned</param>
            /// <param name="destinationSession">2nd session where to clone object to </param>
            /// <param name="sourceSession">1st session, from where to clone object(s)</param>
            public static object Clone(Session sourceSession, object sourceObject, Session destinationSession)
            {
                // Each call uses a new map, so separate calls clone a shared referenced object
                // separately.
                ClonerHelper hlp = new ClonerHelper(sourceSession, destinationSession);
                return hlp.Clone(sourceObject);
            }
        }

        /// <summary>
        /// Clones an unmodified persistent object into another session as a loaded object rather
        /// than a new one. An object already loaded in the destination under the same key is
        /// returned instead of a copy. Otherwise a copy is created and filled between OnLoading and
        /// OnLoaded when it implements IXPObject. References are cloned the same way with a shared
        /// clones map; collection members are not copied.
        /// </summary>
        public class CollectionClonerHelper
        {
            public static object Clone(Session srcSession, object obj, Session dstSession, IDictionary clones = null)
            {
                // Also ends the recursion for null references.
                if (obj == null) return null;

                // The ObjectToClone must be non-modified
                if (srcSession.IsNewObject(obj) || srcSession.IsObjectToSave(obj, true) || srcSession.IsObjectToDelete(obj, true))
                    throw new InvalidOperationException("The object must be non-modified for clonning");
                // The destination class is looked up by assembly and full name, so the destination
                // session must know a class of that name.
                XPClassInfo ci = srcSession.GetClassInfo(obj);
                XPClassInfo dci = dstSession.GetClassInfo(ci.AssemblyName, ci.FullName);
                // The key is read before the cache checks; an object already loaded in dstSession
                // under it is returned with its own values, not overwritten.
                object key = srcSession.GetKeyValue(obj);
                // Object may be already loaded...
                object dobj = dstSession.GetLoadedObjectByKey(dci, key);
                if (dobj != null) return dobj;
                // ...or already cloned further up: the copy is registered before its references are
                // cloned, so an object that references itself or back resolves to it.
                clones = clones ?? new Hashtable();
                if (clones[obj] != null) return clones[obj];
                // Registered in clones right after creation and before its members are filled, so
                // cycles through this object end here.
                dobj = dci.CreateObject(dstSession);
                clones.Add(obj, dobj);
                IXPObject sxobj = dobj as IXPObject;
                if (sxobj != null) sxobj.OnLoading();
                foreach (XPMemberInfo pi in ci.PersistentProperties)
                {
                    object val = pi.GetValue(obj);
                    if (pi.ReferenceType != null)
                    {
                        val = Clone(srcSession, val, dstSession, clones);
                    }
                    else
                    {
                        ICloneable cloneable = val as ICloneable;
                        if (cloneable != null)
                            val = cloneable.Clone();
                    }
                    // Members are matched between the two class infos by name.
                    dci.GetMember(pi.Name).SetValue(dobj, val);
                }
                if (sxobj != null) sxobj.OnLoaded();
                return dobj;
            }
        }
    }
}
