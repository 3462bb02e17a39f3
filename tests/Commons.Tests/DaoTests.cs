/*
 * Integration tests of the generic BaseDao through ConnectionProvider with XPO, against the
 * throwaway database that TestDatabase supplies. Owner, Note and Tag are persistent classes kept
 * for these tests. Note is soft-deleteable and Tag is not, so the two tests show Delete flagging a
 * Note but removing a Tag's row. Each test writes in a UnitOfWork, commits, and then checks
 * through a separate session, so the reads come from the database. xUnit creates a new DaoTests
 * instance per test, and its constructor and Dispose set up and tear down the connection around
 * each one.
 */
using System;
using System.Threading;
using Commons;
using Commons.API.DAL;
using Commons.DAL;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using Xunit;
using Payroll.Tests;

namespace Commons.Tests
{
    /// <summary>
    /// The XPO key attribute with true lets the database generate Id. Notes point at Owner through
    /// FkOwner.
    /// </summary>
    public class Owner : XPLiteObject
    {
        public Owner(Session session) : base(session) { }

        [Key(true)]
        public int Id { get; set; }

        public string Name { get; set; }
    }

    /// <summary>
    /// Carries the IMdo audit fields and the Deleted flag of ISoftDeleteable. The first test
    /// filters on that flag and asserts it after Delete.
    /// </summary>
    public class Note : XPLiteObject, IMdo, ISoftDeleteable
    {
        public Note(Session session) : base(session) { }

        [Key(true)]
        public int Id { get; set; }
        public DateTime CreatedOn { get; set; }
        public DateTime? UpdatedOn { get; set; }
        public int? FKCreatedBy { get; set; }
        public int? FKUpdatedBy { get; set; }
        public bool Deleted { get; set; }
        public string Text { get; set; }
        /// <summary>
        /// An XPO reference to Owner. The criteria below can filter through it with "FkOwner.Name".
        /// </summary>
        public Owner FkOwner { get; set; }
    }

    /// <summary>
    /// Has no body of its own; all its behaviour comes from BaseDao&lt;Note&gt;.
    /// </summary>
    public class NoteDao : BaseDao<Note> { }

    /// <summary>
    /// Implements IMdo but not ISoftDeleteable, so Delete removes its row instead of flagging it.
    /// </summary>
    public class Tag : XPLiteObject, IMdo
    {
        public Tag(Session session) : base(session) { }

        [Key(true)]
        public int Id { get; set; }
        public DateTime CreatedOn { get; set; }
        public DateTime? UpdatedOn { get; set; }
        public int? FKCreatedBy { get; set; }
        public int? FKUpdatedBy { get; set; }
    }

    public class TagDao : BaseDao<Tag> { }

    /// <summary>
    /// The generic DAO through ConnectionProvider against MariaDB (server from PAYROLL_TEST_DB_SERVER, default
    /// 127.0.0.1, login payroll/payroll), in a database of its own that is dropped afterwards.
    /// </summary>
    public class DaoTests : IDisposable
    {
        /// <summary>
        /// Field initializers run in order, so the database exists before the provider is
        /// configured against its connection string.
        /// </summary>
        readonly TestDatabase _database = new TestDatabase();
        readonly ConnectionProvider _provider = new ConnectionProvider();

        public DaoTests()
        {
            // Registers the Payroll connection for the assembly holding Owner, Note and Tag.
            // DatabaseAndSchema lets XPO create the tables on first use.
            _provider.AddConnection(new ConnectionConfig
            {
                Database = Database.Payroll,
                Assemblies = new System.Collections.Generic.List<System.Reflection.Assembly> { typeof(Note).Assembly },
                ConnectionString = _database.ConnectionString,
                AutoCreateOption = AutoCreateOption.DatabaseAndSchema
            });
        }

        public void Dispose()
        {
            // The provider is disposed before the database, so its connections are closed when
            // TestDatabase drops it.
            _provider.Dispose();
            _database.Dispose();
        }

        [Fact]
        public async System.Threading.Tasks.Task SavesLoadsFiltersAndSoftDeletes()
        {
            var dao = new NoteDao();
            int id;
            // Objects made in the unit of work, the owners included, reach the database only on
            // CommitChanges. The generated Id is therefore read after the commit.
            using (var uow = _provider.GetUnitOfWork(Database.Payroll))
            {
                var owner = new Owner(uow) { Name = "Muster" };
                var other = new Owner(uow) { Name = "Other" };
                dao.Save(uow, new Note(uow) { Text = "first", FkOwner = owner, CreatedOn = new DateTime(2024, 1, 31) });
                // The second note has another owner, so the owner-name filter below must leave it
                // out.
                dao.Save(uow, new Note(uow) { Text = "second", FkOwner = other, CreatedOn = new DateTime(2024, 2, 1) });
                uow.CommitChanges();
                id = dao.GetAll(uow).Find(n => n.Text == "first").Id;
            }

            // A new session reads from the database, not from the unit of work's objects.
            using (var session = _provider.GetSession(Database.Payroll))
            {
                var note = dao.Get(session, id);
                Assert.Equal("first", note.Text);
                Assert.Equal("Muster", note.FkOwner.Name);

                // The criteria joins through FkOwner to the owner's name and keeps only rows with
                // Deleted false. "Muster" is bound to the "?" placeholder, so exactly the first
                // note may come back.
                var found = await dao.GetAllAsync(session, CriteriaOperator.Parse("FkOwner.Name = ? && Deleted == false", "Muster"),
                    CancellationToken.None);
                Assert.Equal(id, Assert.Single(found).Id);
            }

            using (var uow = _provider.GetUnitOfWork(Database.Payroll))
            {
                // Note is soft-deleteable, so this delete sets Deleted instead of removing the
                // row.
                dao.Delete(uow, dao.Get(uow, id));
                uow.CommitChanges();
            }

            using (var session = _provider.GetSession(Database.Payroll))
            {
                Assert.True(dao.Get(session, id).Deleted);
                // GetAll still returns 2 after the delete, so it does not filter out soft-deleted
                // rows.
                Assert.Equal(2, dao.GetAll(session).Count);
            }
        }

        [Fact]
        public void DeletesRowsThatCannotBeSoftDeleted()
        {
            var dao = new TagDao();
            int id;
            using (var uow = _provider.GetUnitOfWork(Database.Payroll))
            {
                // The tag is committed directly, without dao.Save, so that the database assigns
                // its Id before the delete.
                var tag = new Tag(uow) { CreatedOn = DateTime.Today };
                uow.CommitChanges();
                id = tag.Id;
                dao.Delete(uow, tag);
                uow.CommitChanges();
            }

            using (var session = _provider.GetSession(Database.Payroll))
                Assert.Null(dao.Get(session, id));
        }
    }
}
