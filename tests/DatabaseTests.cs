/*
 * Checks the database layer behind mm40Database and mm50remote against a local SQL Server:
 * start-up initialisation, connection failures, the authentication rule, query round trips,
 * errors, object lookups and value conversions. Connection settings are shared statics, so tests
 * that change ServerName or withWindows認証 restore them in finally through 接続.Init, which sets
 * localhost with SQL authentication and reruns Program.doInitForTest.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using Xunit;

namespace mm50simple.Tests
{
    public class DatabaseTests
    {
        [Fact]
        public void doInitForTestはデータベースを確かめフォルダを作る()
        {
            // Afterwards the licence flag is set and both folders exist; the output folder sits
            // under the user's Personal folder and the settings folder is its 設定 subfolder.
            接続.Init();
            Assert.True(rzGlobal.isLicenceOK);
            Assert.True(Directory.Exists(実行環境.フォルダ.出力先フォルダ));
            Assert.True(Directory.Exists(実行環境.フォルダ.設定フォルダ));
            Assert.StartsWith(Environment.GetFolderPath(Environment.SpecialFolder.Personal), 実行環境.フォルダ.出力先フォルダ);
            Assert.Equal(実行環境.フォルダ.出力先フォルダ + @"\設定", 実行環境.フォルダ.設定フォルダ);
        }

        [Fact]
        public void 届かないサーバーは接続エラー()
        {
            try
            {
                // Only the server name differs from the working setup, so the failure comes from
                // the connection step; doInitForTest reports it as a plain Exception whose message
                // starts with the fixed connection-error text.
                mm50remote.ServerName = "127.0.0.2";
                var e = Assert.Throws<Exception>(() => Program.doInitForTest());
                Assert.StartsWith("データベースの接続でエラーが起きました。", e.Message);
            }
            finally
            {
                接続.Init();
            }
        }

        [Fact]
        public void doCheckはローカルとアドレスで接続しリモートのWindows認証は拒否()
        {
            try
            {
                接続.Init();
                mm50remote.withWindows認証 = true;   // localhost では無視される
                mm50remote.doCheck();
                Assert.True(mm50remote.isConnect);

                // With an address instead of localhost, withWindows認証 now matters. With it off,
                // the session logs in as checkup, which SUSER_SNAME() returns as the current
                // login.
                mm50remote.ServerName = "127.0.0.1";
                mm50remote.withWindows認証 = false;
                mm50remote.doCheck();
                Assert.True(mm50remote.isConnect);
                Assert.Equal("checkup", mm40Database.doSqlQueryValue("select SUSER_SNAME ()"));

                mm50remote.withWindows認証 = true;
                // The rejected check throws ApplicationException and also clears isConnect, so the
                // connection that succeeded just before does not stay marked as connected.
                var e = Assert.Throws<ApplicationException>(() => mm50remote.doCheck());
                Assert.Contains("データベースとの接続でWindows認証は使いません。", e.Message);
                Assert.False(mm50remote.isConnect);
            }
            finally
            {
                接続.Init();
            }
        }

        [Fact]
        public void SQLの実行と値と件数()
        {
            接続.Init();
            mm40Database.doSqlExec("create table [t_実行] ([id] int, [名前] nvarchar(20), [値] float)");
            // doSqlExec returns the rows affected by the whole batch, here 1 + 1 = 2; the doubled
            // quote is T-SQL escaping and is stored as one apostrophe.
            Assert.Equal(2, mm40Database.doSqlExec("insert into [t_実行] values (1, 'い''ち', 1.5); insert into [t_実行] values (2, NULL, NULL)"));
            Assert.Equal(1, mm40Database.doSqlExec("update [t_実行] set [値] = 3 where [id] = 2"));

            // Rows come back in a DataTable with SQL NULL as DBNull.Value, and numeric columns
            // keep their CLR types (int, double) for the equality checks.
            DataTable dt = mm40Database.doSqlQuery("select * from [t_実行] order by [id]");
            Assert.Equal(2, dt.Rows.Count);
            Assert.Equal(1, dt.Rows[0]["id"]);
            Assert.Equal("い'ち", dt.Rows[0]["名前"]);
            Assert.Equal(1.5, dt.Rows[0]["値"]);
            Assert.Equal(DBNull.Value, dt.Rows[1]["名前"]);

            Assert.Equal(2, mm40Database.doSqlQueryValue("select count(*) from [t_実行]"));
            // A query that returns no rows gives DBNull.Value from doSqlQueryValue, the same value
            // as a NULL column, not null.
            Assert.Equal(DBNull.Value, mm40Database.doSqlQueryValue("select [id] from [t_実行] where [id] = 9"));

            // zzzSqlConnection hands back a connection that the caller opens and disposes, used
            // here for a parameterised SqlCommand.
            using (var cn = mm40Database.zzzSqlConnection())
            {
                var cm = new SqlCommand("select [名前] from [t_実行] where [id] = @id", cn);
                cm.Parameters.AddWithValue("@id", 1);
                cn.Open();
                Assert.Equal("い'ち", cm.ExecuteScalar());
            }
        }

        [Fact]
        public void SQLのエラーは例外になり接続は使い続けられる()
        {
            接続.Init();
            // SQL errors reach the caller as SqlException; the final scalar query shows the layer
            // still works after two failed calls.
            Assert.Throws<SqlException>(() => mm40Database.doSqlQuery("select * from [存在しないテーブル]"));
            Assert.Throws<SqlException>(() => mm40Database.doSqlExec("insert into [存在しないテーブル] values (1)"));
            Assert.Equal(1, mm40Database.doSqlQueryValue("select 1"));
        }

        [Fact]
        public void テーブルとビューとプロシージャとインデックスの存在()
        {
            var dn = 接続.団体;
            Assert.True(mm40Database.ExistTable("mm40_団体"));
            // ExistTable also reports views and, after the CREATE FUNCTION below, a function name;
            // a null name gives false instead of throwing.
            Assert.True(mm40Database.ExistTable("mm70_団体_v"));
            Assert.False(mm40Database.ExistTable("mm40_d999_健診データ"));
            Assert.False(mm40Database.ExistTable(null));

            Assert.False(mm40Database.ExistProcedure("mm全角数字"));
            mm40Database.doSqlExec("CREATE FUNCTION dbo.mm全角数字(@s varchar(512)) returns varchar(512) AS begin return @s end");
            Assert.True(mm40Database.ExistProcedure("mm全角数字"));
            Assert.True(mm40Database.ExistTable("mm全角数字"));

            Assert.True(拡張.mmDatabase.ExistIndex("IX_mm40_d001_健診データ_1"));
            Assert.False(拡張.mmDatabase.ExistIndex("IX_mm40_d999_健診データ_1"));
        }

        [Fact]
        public void SQLの値の変換()
        {
            // Conversions fall back to a default rather than throw: DBNull gives "" or 0, "1.5" is
            // not an integer so sqlCInt gives 0, and sqlCLong keeps 5000000000, above int.MaxValue
            // (2147483647).
            Assert.Equal("", mm40Database.sqlCString(DBNull.Value));
            Assert.Equal("12", mm40Database.sqlCString(12));
            Assert.Equal(12, mm40Database.sqlCInt("12"));
            Assert.Equal(0, mm40Database.sqlCInt(DBNull.Value));
            Assert.Equal(0, mm40Database.sqlCInt("1.5"));
            Assert.Equal(5000000000L, mm40Database.sqlCLong("5000000000"));
            Assert.Equal(7L, mm40Database.sqlCLong(7));
            Assert.Equal(0L, mm40Database.sqlCLong("x"));
        }
    }
}
