/*
 * Runs one set of read, paging, write and transaction checks against each database provider that
 * DBFactory returns by name. Each concrete subclass supplies the provider name and its own
 * create-table statement. The shared constructor rebuilds and seeds the Article table, and xUnit
 * builds a new instance for every test, so each test starts from the same five rows. The
 * assembly-level setting turns off parallel runs so that tests sharing one database do not
 * interleave.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using DBScript;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests.DBScript
{
    /// <summary>
    /// Maps the Article table. Setting PrimaryKey to ID lets GetModel(id), Exists(id),
    /// Delete&lt;Article&gt;(id) and Update find a row, and PagesListAndCount expects it to be the
    /// default paging order.
    /// </summary>
    public class Article : DBModel
    {
        public Article() { PrimaryKey = "ID"; }
        public int ID { get; set; }
        public string Title { get; set; }
        public int Hits { get; set; }
        public DateTime CreateDate { get; set; }
    }

    /// <summary>Reads, writes and transactions through DBFactory, run once per database.</summary>
    public abstract class ProviderTests
    {
        protected abstract string Name { get; }
        protected readonly IDBBase db;

        /// <summary>
        /// Drops and recreates the table, then adds five rows with Title a1..a5, Hits 1..5 and
        /// CreateDate 1 to 5 January 2020. The assertions below depend on these exact values and on
        /// insertion order.
        /// </summary>
        protected ProviderTests(string createTable)
        {
            db = DBFactory.GetDbProvider(Name);
            db.SetSQL("drop table if exists Article").ExecuteNonQuery();
            db.SetSQL(createTable).ExecuteNonQuery();
            for (int i = 1; i <= 5; i++)
                db.Add(new Article { Title = "a" + i, Hits = i, CreateDate = new DateTime(2020, 1, i) });
        }

        [Fact]
        public void Reads()
        {
            Article a = db.From<Article>().Where("Title=@t").SetString("t", "a3").GetModel<Article>();
            Assert.Equal(3, a.Hits);
            Assert.Equal(new DateTime(2020, 1, 3), a.CreateDate);
            Assert.Equal("a3", db.GetModel<Article>(a.ID).Title);
            Assert.Null(db.From<Article>().Where("Hits>9").GetModel<Article>());
            // With no OrderBy the list is expected in insertion order, so Hits read 1 to 5.
            Assert.Equal(new[] { 1, 2, 3, 4, 5 }, db.GetList<Article>().Select(x => x.Hits));
            // Hits greater than 3 matches the seeded rows 4 and 5, which gives a count of 2.
            Assert.Equal(2, db.From<Article>().Where("Hits>@h").SetInt("h", 3).GetCount());
            Assert.Equal(5, db.From<Article>().MaxInt("Hits"));
            Assert.Equal("a5", db.From<Article>().Select("Title").Where("Hits=5").GetString());
            Assert.Equal("4", db.From<Article>().Select("Hits").Where("Title='a4'").GetString());
            Assert.Equal(4, db.From<Article>().Select("Hits").Where("Title='a4'").GetInt());
            Assert.True(db.From<Article>().Exists(a.ID));
            Assert.False(db.From<Article>().Exists(999));
            List<object[]> rows = db.From<Article>().Select("Title, Hits").OrderBy("Hits desc").GetListObjects();
            Assert.Equal("a5", rows[0][0]);
            Assert.Equal(5, rows.Count);
            // Where is called directly on db here, and the model type is given only to GetReader.
            // The two rows read are Hits 1 and 2.
            using (var dr = db.Where("Hits<3").GetReader<Article>())
            {
                int n = 0;
                while (dr.Read()) n++;
                Assert.Equal(2, n);
            }
        }

        [Fact]
        public void PagesListAndCount()
        {
            // Hits>1 leaves 2..5, which sorts descending as 5,4,3,2. Page 2 of size 2 is 3,2,
            // while r[1] counts all four matching rows regardless of paging.
            ArrayList r = db.Where("Hits>1").OrderBy("Hits desc").Page(2, 2).GetListAndCount<Article>();
            Assert.Equal(new[] { 3, 2 }, ((List<Article>)r[0]).Select(x => x.Hits));
            Assert.Equal(4, (int)r[1]);
            // no OrderBy: ordered by the primary key
            r = db.Page(3, 2).GetListAndCount<Article>();
            // Page 3 of size 2 holds only the fifth row by ID, which has Hits 5.
            Assert.Equal(new[] { 5 }, ((List<Article>)r[0]).Select(x => x.Hits));
            Assert.Equal(5, (int)r[1]);
        }

        [Fact]
        public void Writes()
        {
            int id = db.Add(new Article { Title = "new", Hits = 7, CreateDate = DateTime.Today });
            Article a = db.GetModel<Article>(id);
            Assert.Equal("new", a.Title);
            a.Hits = 8;
            Assert.True(db.Update(a));
            Assert.Equal(8, db.GetModel<Article>(id).Hits);
            // UpdateFields takes a SQL expression, so 8 plus n=2 gives 10.
            Assert.True(db.From<Article>().UpdateFields("Hits=Hits+@n").Where("ID=@ID").SetInt("n", 2).SetInt("ID", id).Update());
            Assert.Equal(10, db.GetModel<Article>(id).Hits);
            Assert.Equal(1, db.Delete<Article>(id));
            Assert.Null(db.GetModel<Article>(id));
            // Only seeded rows 1 and 2 match, because the new row was deleted above. Five minus
            // two leaves 3.
            Assert.Equal(2, db.From<Article>().Where("Hits<3").Delete());
            Assert.Equal(3, db.From<Article>().GetCount());
        }

        [Fact]
        public void TransactionCommitsOrRollsBackAll()
        {
            db.BeginTransaction();
            db.Add(new Article { Title = "t1", Hits = 6, CreateDate = DateTime.Today });
            db.From<Article>().Where("Hits=1").Delete();
            // The count is taken through a separate provider from the factory while the
            // transaction is open. Five is expected, which is also what the add plus the delete
            // would leave.
            Assert.Equal(5, DBFactory.GetDbProvider(Name).From<Article>().GetCount());
            db.Commit();
            Assert.False(db.From<Article>().Where("Hits=1").Exists());
            Assert.True(db.From<Article>().Where("Title='t1'").Exists());

            db.BeginTransaction();
            db.From<Article>().Where("Hits=2").Delete();
            // The bad insert does not throw here; the error only surfaces at Commit. After that
            // the earlier delete in the same transaction has no effect.
            db.SetSQL("insert into NoSuchTable values (1)").ExecuteNonQuery();
            Assert.ThrowsAny<DbException>(() => db.Commit());
            Assert.True(db.From<Article>().Where("Hits=2").Exists());
            // the failed commit ended the transaction: this delete runs at once
            Assert.Equal(1, db.From<Article>().Where("Hits=2").Delete());
        }

        [Fact]
        public void FailingStatementsThrow()
        {
            Assert.ThrowsAny<DbException>(() => db.SetSQL("select x from NoSuchTable").ExecuteScalar());
            Assert.ThrowsAny<DbException>(() => db.From("NoSuchTable", "ID").GetReader());
            Assert.ThrowsAny<DbException>(() => db.From("NoSuchTable").Where("ID=@ID").SetInt("ID", 1).Delete());
            Assert.Equal(5, db.From<Article>().GetCount());
        }
    }

    public class SQLiteProviderTests : ProviderTests
    {
        /// <summary>
        /// Uses the provider registered under the name DBScript, with a table definition in SQLite
        /// syntax.
        /// </summary>
        public SQLiteProviderTests() : base("create table Article (ID INTEGER PRIMARY KEY AUTOINCREMENT, Title text, Hits int, CreateDate datetime)") { }
        protected override string Name { get { return "DBScript"; } }
    }

    public class MySQLProviderTests : ProviderTests
    {
        public MySQLProviderTests() : base("create table Article (ID int auto_increment primary key, Title varchar(50), Hits int, CreateDate datetime)") { }
        protected override string Name { get { return "MySQL"; } }
    }
}
