/*
 * Reads and writes the sal_version table: the hash id, the report, Lohnart and database version
 * numbers, and the application and layout versions. Each property get or set opens its own session
 * from ConnectionFactory and runs one raw SQL statement. Values are never cached, so every access
 * goes to the database. Numbers are read and written with the invariant culture so the decimal
 * point survives regional settings. The two SaveDatabaseVersion overloads write the database and
 * application versions together inside the caller's unit of work or SQL transaction.
 */
using MIVORIO.BIZ.Connection;
using System;                          

namespace MIVORIO.BIZ
{
    /// <summary>
    /// Registered as a singleton; the class holds no fields, so sharing one instance does not
    /// affect the values read.
    /// </summary>
    [StructureMap.SingletonAttribute]
    public class Version
    {
        /// <summary>
        /// Selects the column with no WHERE clause, so every access works on the table as a single
        /// row; the getter returns null when ConnectionFactory provides no session.
        /// </summary>
        public string HashId
        {
            get
            {
                using (var session = ConnectionFactory.GetSession())
                {
                    var item = session?.ExecuteScalar("select [HashId] from [sal_version]");

                    return item != null ? Convert.ToString(item) : null;
                }
            }
            // A null value is stored as an empty string, and the value is bound as parameter @p0.
            set
            {
                using (var session = ConnectionFactory.GetSession())
                {
                    session?.ExecuteQuery("update [sal_version] SET [HashId] = @p0",
                        new DevExpress.Xpo.DB.QueryParameterCollection(new DevExpress.Data.Filtering.OperandValue(value ?? string.Empty)));
                }
            }
        }

        public double? ReportVersion
        {
            get
            {
                using (var session = ConnectionFactory.GetSession())
                {
                    var item = session?.ExecuteScalar("select [ReportVersion] from [sal_version]");

                    // Converting with the invariant culture means a stored 1.5 reads as 1.5 on any
                    // machine culture.
                    return item != null ? Convert.ToDouble(item, System.Globalization.CultureInfo.InvariantCulture) : (double?)null;
                }
            }
            set
            {
                using (var session = ConnectionFactory.GetSession())
                {
                    // A null value leaves the column unchanged. The number is formatted with the
                    // invariant culture, so 2.1 becomes the SQL literal 2.1 and never 2,1.
                    if (value != null)
                    {
                        session?.ExecuteQuery("update [sal_version] SET [ReportVersion] =" + value.Value.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    }
                }
            }
        }

        public double? LohnartVersion
        {
            get
            {
                using (var session = ConnectionFactory.GetSession())
                {
                    var item = session?.ExecuteScalar("select [LohnartVersion] from [sal_version]");

                    return item != null ? Convert.ToDouble(item, System.Globalization.CultureInfo.InvariantCulture) : (double?)null;
                }
            }
            set
            {
                using (var session = ConnectionFactory.GetSession())
                {
                    if (value != null)
                    {
                        session?.ExecuteQuery("update [sal_version] SET [LohnartVersion] =" + value.Value.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    }
                }
            }
        }

        public double? DatabaseVersion
        {
            get
            {
                using (var session = ConnectionFactory.GetSession())
                {
                    var item = session?.ExecuteScalar("select [DBVersion] from [sal_version]");

                    return item != null ? Convert.ToDouble(item, System.Globalization.CultureInfo.InvariantCulture) : (double?)null;
                }
            }
            // Follows the same pattern as the other number setters: null writes nothing, and the
            // value is written in invariant-culture form.
            set
            {
                using (var session = ConnectionFactory.GetSession())
                {
                    if (value != null)
                    {
                        session?.ExecuteQuery("update [sal_version] SET [DBVersion] =" + value.Value.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    }
                }
            }
        }

        public System.Version ApplicationVersion
        {
            get
            {
                using (var session = ConnectionFactory.GetSession())
                {
                    var item = session?.ExecuteScalar("select [AppVersion] from [sal_version]");

                    return !string.IsNullOrEmpty(Convert.ToString(item)) ? System.Version.Parse(Convert.ToString(item)) : null;
                }
            }
            set
            {
                using (var session = ConnectionFactory.GetSession())
                {
                    // The value's ToString text is written in quotes; because null interpolates as
                    // empty text, a null value writes an empty string.
                    session?.ExecuteQuery($"update [sal_version] SET [AppVersion] ='{value}'");
                }
            }
        }

        public System.Version LayoutVersion
        {
            get
            {
                using (var session = ConnectionFactory.GetSession())
                {
                    var item = session?.ExecuteScalar("select [LayoutVersion] from [sal_version]");

                    return !string.IsNullOrEmpty(Convert.ToString(item)) ? System.Version.Parse(Convert.ToString(item)) : null;
                }
            }
            set
            {
                using (var session = ConnectionFactory.GetSession())
                {
                    session?.ExecuteQuery($"update [sal_version] SET [LayoutVersion] ='{value}'");
                }
            }
        }

        /// <summary>
        /// Reads the database version in the caller's unit of work; without one, in a session of its own.
        /// </summary>
        public double GetDatabaseVersion(DevExpress.Xpo.UnitOfWork uow)
        {
            if (uow == null)
                return DatabaseVersion ?? 0;
            return Convert.ToDouble(uow.ExecuteScalar("select [DBVersion] from [sal_version]"), System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Both updates run on the caller's unit of work, so they commit or roll back with it. The
        /// application version is written with exactly four fields, e.g. 4.2.0.17; none (no entry assembly) writes an empty text.
        /// </summary>
        public void SaveDatabaseVersion(DevExpress.Xpo.UnitOfWork uow, double DBversion, System.Version assemblyversion)
        {
            uow.ExecuteQuery("update [sal_version] SET [DBVersion] = " + DBversion.ToString(System.Globalization.CultureInfo.InvariantCulture));
            uow.ExecuteQuery($"update [sal_version] SET [AppVersion] = '{assemblyversion?.ToString(fieldCount: 4)}'");
        }

        /// <summary>
        /// Runs the same two updates as SqlCommands bound to the caller's connection and
        /// transaction, so they take effect only when that transaction commits. The database
        /// version is passed as invariant-culture text.
        /// </summary>
        public void SaveDatabaseVersion(System.Data.SqlClient.SqlConnection connection, System.Data.SqlClient.SqlTransaction transaction, double DBversion, System.Version assemblyversion)
        {
            var cmd = new System.Data.SqlClient.SqlCommand("update[sal_version] SET[DBVersion] =@dbvers", connection, transaction);
            cmd.Parameters.AddWithValue("@dbvers", DBversion.ToString(System.Globalization.CultureInfo.InvariantCulture));
            cmd.ExecuteNonQuery();
            var cmd2 = new System.Data.SqlClient.SqlCommand("update[sal_version] SET[AppVersion] =@appvers", connection, transaction);
            cmd2.Parameters.AddWithValue("@appvers", assemblyversion.ToString(fieldCount: 4));
            cmd2.ExecuteNonQuery();
        }
    }
}
