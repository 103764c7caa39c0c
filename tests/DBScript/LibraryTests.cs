/*
 * Tests of the DBScript data library under the test configuration: config reading, provider choice
 * by database type, split write and read connections, SQL debug logging, mapping readers and
 * tables onto objects, SQLite helper calls with and without a transaction, and the SQL text of the
 * builders. Tests that use data drop and recreate their own tables first.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SQLite;
using System.IO;
using DBScript;
using Xunit;

namespace Tests.DBScript
{
    /// <summary>Config, factory, several connections, SQL log, DBHelper, SQLiteHelper and the SQL Server builders.</summary>
    public class LibraryTests
    {
        /// <summary>
        /// Connection string of the DBScript entry, shared by the helper tests that build their own
        /// tables in it.
        /// </summary>
        static readonly string cs = DBFactory.GetConnectionString("DBScript");

        [Fact]
        public void ConfigSectionIsRead()
        {
            Assert.Equal("Data Source=|DataDirectory|/db1.db", DBFactory.GetConnectionString("Db1"));
            // An unknown name yields an empty string rather than null or an exception.
            Assert.Equal("", DBFactory.GetConnectionString("none"));
            var config = (DBScriptConfig)ConfigurationManager.GetSection("DBScript");
            Assert.True(config.IsDebug);
            Assert.Equal("/log", config.DebugFilePath);
            Assert.Equal(DataBaseType.MsSQL2k, config.DbConfigs["MsSQL2k"].DbType);
        }

        [Fact]
        public void FactoryHandsOutTheProviderOfTheDbType()
        {
            // Without a name the factory returns the SQLite provider; a name picks its configured
            // entry, and each database type shown maps to its own provider class.
            Assert.IsType<SQLiteProvider>(DBFactory.GetDbProvider());
            Assert.IsType<MySQLProvider>(DBFactory.GetDbProvider("MySQL"));
            Assert.IsType<MsSQLProvider>(DBFactory.GetDbProvider("MsSQL"));
            Assert.IsType<MsSQL2kProvider>(DBFactory.GetDbProvider("MsSQL2k"));
            // A DbType with no matching provider, here the cast value 99, makes the factory throw
            // a plain Exception.
            var nodes = new Dictionary<string, DBConfigNode> { { "x", new DBConfigNode { Name = "x", DbType = (DataBaseType)99 } } };
            Assert.Throws<Exception>(() => DBFactory.GetDbProvider(nodes));
        }

        [Fact]
        public void DistributedWritesToFirstReadsFromRestAndSwitches()
        {
            // Both databases get a fresh, empty Article table, so the counts below start at zero.
            foreach (string name in new[] { "Db1", "Db2" })
                new SQLiteHelper(DBFactory.GetConnectionString(name)).ExecuteNonQuery("drop table if exists Article; create table Article (ID INTEGER PRIMARY KEY AUTOINCREMENT, Title text, Hits int, CreateDate datetime)");
            // With a comma-separated list the first connection takes writes and reads come from
            // the rest: the added row is in Db1, so the default read sees 0 rows.
            IDBBase db = DBFactory.GetDbProvider("Db1,Db2");
            db.Add(new Article { Title = "w", CreateDate = DateTime.Today });
            Assert.Equal(0, db.From<Article>().GetCount());
            // SwitchConnect sends the following reads to Db1, where the row is, and SwitchEnd
            // returns reads to the default, back to 0.
            db.SwitchConnect("Db1");
            Assert.Equal(1, db.From<Article>().GetCount());
            db.SwitchEnd();
            Assert.Equal(0, db.From<Article>().GetCount());
        }

        [Fact]
        public void DebugLogGetsEachStatement()
        {
            // With IsDebug on, each executed statement is appended to a daily sqllog.yy-MM-dd.log
            // file in the log folder under the application base directory; the marker lets the
            // test find this one.
            DBFactory.GetDbProvider().SetSQL("select 'log-marker-42'").ExecuteScalar();
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "log", "sqllog." + DateTime.Now.ToString("yy-MM-dd") + ".log");
            Assert.Contains("select 'log-marker-42'", File.ReadAllText(file));
        }

        class Plain
        {
            public long ID { get; set; }
            public string Title { get; set; }
            public string NotInTable { get; set; }
        }

        [Fact]
        public void DBHelperMapsAnyReader()
        {
            var helper = new SQLiteHelper(cs);
            // Plain derives from no base class; SQLite gives IDs 1 and 2 as 64-bit values, hence
            // the long ID, and both the null Title and the column-less NotInTable must stay null.
            helper.ExecuteNonQuery("drop table if exists Plain; create table Plain (ID INTEGER PRIMARY KEY, Title text); insert into Plain (Title) values ('p1'), (null)");
            using (var dr = helper.ExecuteDataReader("select ID, Title from Plain order by ID"))
            {
                List<Plain> list = new DBHelper(cs).GetList<Plain>(dr);
                Assert.Equal(2, list.Count);
                Assert.Equal(1L, list[0].ID);
                Assert.Equal("p1", list[0].Title);
                Assert.Null(list[1].Title);
                Assert.Null(list[0].NotInTable);
            }
        }

        /// <summary>
        /// Long columns must be converted into a nullable int and an enum property.
        /// </summary>
        class Typed : DBModel
        {
            public int? Hits { get; set; }
            public QueryType Kind { get; set; }
        }

        [Fact]
        public void DataTableRowsMapOntoNullableAndEnumProperties()
        {
            var dt = new DataTable();
            dt.Columns.Add("Hits", typeof(long));
            dt.Columns.Add("Kind", typeof(long));
            dt.Rows.Add(7L, 2L);
            Typed t = DBFactory.GetDbProvider().GetList<Typed>(dt)[0];
            Assert.Equal(7, t.Hits);
            Assert.Equal(QueryType.Update, t.Kind);
        }

        [Fact]
        public void SQLiteHelperRunsWithAndWithoutTransaction()
        {
            var h = new SQLiteHelper(cs);
            h.ExecuteNonQuery("drop table if exists Note; create table Note (ID INTEGER PRIMARY KEY, Body text)");
            // ExecuteNonQuery returns the affected-row count and ExecuteQueryScalar the raw
            // scalar, a long for SQLite count(*).
            Assert.Equal(1, h.ExecuteNonQuery("insert into Note (Body) values (@b)", new SQLiteParameter("@b", "one")));
            Assert.Equal(1L, h.ExecuteQueryScalar("select count(*) from Note"));
            using (var conn = new SQLiteConnection(cs))
            {
                conn.Open();
                SQLiteTransaction tran = conn.BeginTransaction();
                // Inside the transaction, the scalar, DataSet and reader overloads all see the
                // uncommitted second row.
                h.ExecuteNonQuery(tran, "insert into Note (Body) values ('two')");
                Assert.Equal(2L, h.ExecuteQueryScalar(tran, "select count(*) from Note"));
                Assert.Equal(2, h.ExecuteDataSet(tran, "select * from Note").Tables[0].Rows.Count);
                using (var dr = h.ExecuteDataReader(tran, "select Body from Note order by ID desc"))
                {
                    Assert.True(dr.Read());
                    Assert.Equal("two", dr.GetString(0));
                }
                tran.Commit();
            }
            // After Commit, the overloads without a transaction see both rows.
            Assert.Equal(2, h.ExecuteDataSet("select * from Note").Tables[0].Rows.Count);
            using (var dr = h.ExecuteDataReader("select Body from Note"))
            {
                Assert.True(dr.Read());
                Assert.Equal("one", dr.GetString(0));
            }
        }

        [Fact]
        public void MsSQLBuildersWriteTheirSql()
        {
            // Page(2, 10) becomes row numbers 11 to 20, that is (2-1)*10+1 through 2*10, ordered
            // by the ID key.
            var db = (ProviderBase)DBFactory.GetDbProvider("MsSQL").From<Article>().Where("Hits>@h").Page(2, 10);
            Assert.Equal("select * from (select *, row_number() over(order by ID) as row from Article where Hits>@h) a where row between 11 and 20", db.QueryBuilder.ExportList());
            Assert.Equal("select top 1 * from Article where Hits>@h", db.QueryBuilder.ExportModel());
            Assert.Equal("delete Article where Hits>@h", db.QueryBuilder.ExportDelete());
            var mysql = (ProviderBase)DBFactory.GetDbProvider("MySQL").From<Article>().Where("Hits>@h");
            // The MySQL builder writes delete from and turns the @ parameter prefix into ?.
            Assert.Equal("delete from Article where Hits>?h", mysql.QueryBuilder.ExportDelete());
            var db2k = (ProviderBase)DBFactory.GetDbProvider("MsSQL2k").From<Article>().Where("Hits>@h").Page(2, 10);
            // The SQL Server 2000 builder pages without row_number: it takes the top 10 rows whose
            // ID is not among the first (2-1)*10 = 10 IDs, with the condition in parentheses in
            // both places.
            Assert.Equal("select top 10 * from Article where (Hits>@h) and ID not in (select top 10 ID from Article where (Hits>@h) order by ID) order by ID", db2k.QueryBuilder.ExportList());
            Assert.Equal("select count(1) from Article where Hits>@h", db2k.QueryBuilder.ExportExists());
        }
    }
}
