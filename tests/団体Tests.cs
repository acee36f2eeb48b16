/*
 * Tests the group layer: listing and lookup through 団体一覧, the folder and table names a group
 * derives from its number and name, per-group key/value settings and the judgement colour stored
 * in them, SQL built from a group's personal-identity key, logging, status checks, and create and
 * copy SQL. Data comes from 接続, whose first use inserts groups 1 and 2 and creates group 1's
 * tables. Tests that add rows or tables remove them in finally, so the database stays as 接続 left
 * it.
 */
using System;
using System.Data;
using System.Drawing;
using System.Linq;
using mm50Tables;
using Xunit;

namespace mm50simple.Tests
{
    public class 団体Tests
    {
        [Fact]
        public void 団体一覧は名称順で未登録の団体は例外()
        {
            var dn = 接続.団体;
            // Both lists sort by name, so A団体 (id 2) comes before B団体 (id 1).
            var ids = 団体一覧.get団体一覧().Rows.Cast<DataRow>().Select(r => (int)r["団体_ID"]).ToArray();
            Assert.Equal(new[] { 2, 1 }, ids);
            Assert.Equal(new[] { 2, 1 }, 団体一覧.mm40Get団体一覧().Rows.Cast<DataRow>().Select(r => (int)r["団体_ID"]).ToArray());
            Assert.True(団体一覧.mm60Exist());
            Assert.Equal("A団体", 団体一覧.mm40Get団体(2).名称);

            // An unknown id throws a plain Exception with a fixed message; in this state Items is
            // null and getActive団体 throws ApplicationException.
            var e = Assert.Throws<Exception>(() => 団体一覧.get団体(99));
            Assert.Equal("団体が登録されていません。", e.Message);
            Assert.Throws<Exception>(() => 団体一覧.mm40Get団体(99));
            Assert.Null(団体一覧.Items);
            Assert.Throws<ApplicationException>(() => 団体一覧.getActive団体());
        }

        [Fact]
        public void 団体の項目とフォルダとテーブル名()
        {
            var dn = 接続.団体;
            Assert.Equal(1, dn.id);
            Assert.Equal("B団体", dn.名称);
            Assert.Equal("説明B", dn.説明);
            Assert.Equal("01234567", dn.保険者番号);
            Assert.Equal("1234567890", dn.保健指導機関番号);
            // Group 2 was inserted with NULL details, which come back as "".
            Assert.Equal("", 接続.テーブルの無い団体.保険者番号);
            Assert.False(dn.is突合実施());
            // Folders are the output folder plus the group name, and the settings folder sits
            // under 設定\団体ごと.
            Assert.Equal(実行環境.フォルダ.出力先フォルダ + @"\B団体", dn.出力先フォルダ);
            Assert.Equal(実行環境.フォルダ.出力先フォルダ + @"\設定\団体ごと\B団体", dn.設定フォルダ);

            // Every name embeds the group number as three digits, so id 1 gives d001, between a
            // fixed prefix and suffix per table.
            Assert.Equal("mm40_d001_健診データ", dn.Tables.sql健診データ);
            Assert.Equal("mm70_d001_判定結果E", dn.Tables.sql判定結果);
            Assert.Equal("mm70_d001_保健指導連携データC", dn.Tables.sql保健指導連携データ);
            Assert.Equal("mm40_d001_共通_v", dn.Tables.sql共通);
            Assert.Equal("mm10_d001_共通_core_v", dn.Tables.sql共通_core);
            Assert.Equal("mm40_d001_栞A", dn.Tables.sql栞);
            Assert.Equal("mm10_d001_栞B", dn.Tables.sql栞B);
            Assert.Equal("mm40_d001_保健指導C", dn.Tables保健指導.sql保健指導);
            Assert.Equal("mm40_d001_保健指導明細C", dn.Tables保健指導.sql保健指導明細);
            Assert.Equal("mm40_d001_保健指導途中終了", dn.Tables保健指導.sql保健指導途中終了);

            var names = dn.mmGetTableNames();
            Assert.Equal("mm70_d001_疾病管理B", names.sql疾病管理連携);
            Assert.Equal("mm40_d001_糖負荷", names.sql糖負荷);
            Assert.Equal("mm40_d001_帳票_v", names.sql帳票);
            Assert.Equal("mm70_d001_判定設定C", names.sql判定設定);
            Assert.Equal("mm70_d001_団体設定", names.sql団体設定);
            Assert.Equal("mm70_d001_経年", names.sql経年);
            Assert.Equal("mm40_d001_保健指導C", names.保健指導.sql保健指導);
            Assert.Equal("mm40_d001_保健指導初回分割C", names.保健指導.sql保健指導_保健指導初回分割);
        }

        [Fact]
        public void 団体設定は書いて読めて無いキーは0()
        {
            // mmGet団体設定 returns the same object for the same group, and a missing key reads as 0.
            var bn = mm団体設定.mmGet団体設定(接続.団体);
            Assert.Same(bn, mm団体設定.mmGet団体設定(接続.団体));
            Assert.Equal(0, bn.mmGetValue("無いキー"));
            // The key keeps its apostrophe in storage, and setting it twice leaves one row, so the
            // second set updates in place; '件数''' in the count query is that key in T-SQL quoting.
            bn.mmSetValue("件数'", 3);
            Assert.Equal(3, bn.mmGetValue("件数'"));
            bn.mmSetValue("件数'", 5);
            Assert.Equal(5, bn.mmGetValue("件数'"));
            Assert.Equal(1, mm40Database.doSqlQueryValue("select count(*) from [mm70_d001_団体設定] where [key] = '件数'''"));
        }

        [Fact]
        public void 判定色は団体の設定で切り替わる()
        {
            var dn = 接続.団体;
            var 黄色 = Color.FromArgb(255, 255, 0).ToArgb();
            var 標準 = Color.FromArgb(204, 255, 0).ToArgb();
            try
            {
                // doSave判定色 stores the choice in the group settings and applies it at once;
                // doLoad判定色 reads the setting back, 0 giving the standard pattern and 1 yellow,
                // told apart here by value 4.
                実行環境.色設定.doSave判定色(dn, 1);
                Assert.Equal(黄色, 実行環境.色設定.mm40判定値色(4).ToArgb());
                Assert.Equal(1, mm団体設定.mmGet団体設定(dn).mmGetValue("判定色"));

                mm団体設定.mmGet団体設定(dn).mmSetValue("判定色", 0);
                実行環境.色設定.doLoad判定色(dn);
                Assert.Equal(標準, 実行環境.色設定.mm40判定値色(4).ToArgb());

                mm団体設定.mmGet団体設定(dn).mmSetValue("判定色", 1);
                実行環境.色設定.doLoad判定色(dn);
                Assert.Equal(黄色, 実行環境.色設定.mm40判定値色(4).ToArgb());
            }
            finally
            {
                // Putting 0 back keeps the standard colours for later tests, since the setting and
                // the current pattern are both shared.
                実行環境.色設定.doSave判定色(dn, 0);
            }
        }

        [Fact]
        public void 個人識別キーのSQLは同じ人の健診データを選ぶ()
        {
            var dn = 接続.団体;
            // Group 1's key '個人_名前カナ+個人_生年月日' becomes one bracketed column per part, and group 2's
            // single column gives one.
            Assert.Equal("[個人_名前カナ], [個人_生年月日]", mm個人識別.sql列名(dn, ""));
            // sql列名2 prefixes the alias, and adds "as" with the suffix only when the suffix is not
            // empty.
            Assert.Equal("a.[個人_名前カナ] as [個人_名前カナ_x], a.[個人_生年月日] as [個人_生年月日_x]", mm個人識別.sql列名2(dn, "a", "_x"));
            Assert.Equal("a.[個人_名前カナ], a.[個人_生年月日]", mm個人識別.sql列名2(dn, "a", ""));
            Assert.Equal(" a.[個人_名前カナ] = b.[個人_名前カナ]  and  a.[個人_生年月日] = b.[個人_生年月日] ", mm個人識別.sqlOn個人識別キー(dn, "a", "b"));
            Assert.Equal(" a.[個人_名前カナ] = b.[個人_名前カナ_x]  and  a.[個人_生年月日] = b.[個人_生年月日_x] ", mm個人識別.sqlOn個人識別キー2(dn, "a", "b", "_x"));
            Assert.Equal("[個人番号]", mm個人識別.sql列名(接続.テーブルの無い団体, ""));

            mm40Database.doSqlExec(@"
insert into [mm40_d001_健診データ] ([健診_健診データ番号], [実施年月日], [年度], [個人_名前カナ], [個人_生年月日])
values (11, '2024-05-01', 2024, 'ヤマダ', '1970-01-01'),
       (12, '2025-05-01', 2025, 'ヤマダ', '1980-01-01'),
       (13, '2025-06-01', 2025, 'ヤマダ', '1970-01-01')");
            try
            {
                // Record 13 has ヤマダ and 1970-01-01, so 11 also matches, while 12, with another
                // birth date, does not.
                var sql = "select [健診_健診データ番号] from [mm40_d001_健診データ] where " + mm個人識別.sqlWhere個人識別(dn, 13) + " order by 1";
                var ids = mm40Database.doSqlQuery(sql).Rows.Cast<DataRow>().Select(r => (int)r[0]).ToArray();
                Assert.Equal(new[] { 11, 13 }, ids);

                var on = "select count(*) from [mm40_d001_健診データ] a inner join [mm40_d001_健診データ] b on " + mm個人識別.sqlOn個人識別キー(dn, "a", "b");
                // Self-join count: 11 and 13 each match both of them and 12 matches only itself,
                // so 2 + 2 + 1 = 5.
                Assert.Equal(5, mm40Database.doSqlQueryValue(on));
            }
            finally
            {
                mm40Database.doSqlExec("delete from [mm40_d001_健診データ] where [健診_健診データ番号] in (11, 12, 13)");
            }
        }

        [Fact]
        public void ログは引用符を保ちテーブルが無ければ何もしない()
        {
            接続.Init();
            // A null last argument is stored as "", and quotes in every argument are kept.
            mm50Database拡張機能.doSaveLog("it's", "情報'", "機能", null);
            var dt = mm40Database.doSqlQuery("select * from [mm50_ログ] where [ログ] = 'it''s'");
            Assert.Equal(1, dt.Rows.Count);
            Assert.Equal("情報'", dt.Rows[0]["種別"]);
            Assert.Equal("機能", dt.Rows[0]["機能名称"]);
            Assert.Equal("", dt.Rows[0]["その他"]);

            mm40Database.doSqlExec("drop table [mm50_ログ]");
            try
            {
                // With the table gone, doSaveLog returns without throwing and does not create the
                // table.
                mm50Database拡張機能.doSaveLog("無視される", "情報", "機能", "");
                Assert.False(mm40Database.ExistTable("mm50_ログ"));
            }
            finally
            {
                mm40Database.doSqlExec("create table [mm50_ログ] ([種別] nvarchar(20), [ログ] nvarchar(1000), [機能名称] nvarchar(100), [その他] nvarchar(1000))");
            }
        }

        [Fact]
        public void 保健指導済みと判定済み()
        {
            var dn = 接続.団体;
            // Both checks are false while the 保健指導C table is missing and group 1 has no judgement
            // rows; group 2 has no tables at all.
            Assert.False(拡張.団体拡張機能.is保健指導済み(dn));
            Assert.False(拡張.団体拡張機能.is判定済み(接続.テーブルの無い団体));
            Assert.False(拡張.団体拡張機能.is判定済み(dn));

            // sqlCreate団体Tables(1) is keyed by table name, and only the 保健指導C statement is run
            // here.
            mm40Database.doSqlExec(mmTables保健指導.mm40Tables.sqlCreate団体Tables(1)["mm40_d001_保健指導C"]);
            mm40Database.doSqlExec("insert into [mm40_d001_健診データ] ([健診_健診データ番号], [実施年月日]) values (21, '2025-04-01')");
            mm40Database.doSqlExec("insert into [mm70_d001_判定結果E] ([判定結果_健診データ番号]) values (21)");
            try
            {
                Assert.True(拡張.団体拡張機能.is保健指導済み(dn));
                Assert.True(拡張.団体拡張機能.is判定済み(dn));
            }
            finally
            {
                mm40Database.doSqlExec("drop table [mm40_d001_保健指導C]; delete from [mm70_d001_判定結果E]; delete from [mm40_d001_健診データ]");
            }
        }

        [Fact]
        public void 経年テーブルを作り表示順に読む()
        {
            var dn = 接続.団体;
            mm40Database.doSqlExec(dn.mmGetCreateSql().sql経年);
            Assert.True(mm40Database.ExistTable(dn.mmGetTableNames().sql経年));
            mm40Database.doSqlExec("insert into [mm70_d001_経年] ([経年_表示順], [経年_表示年], [経年_項目名]) values (2, 1, '腹囲'), (1, -1, '体重')");

            // The select format orders by 経年_表示順, so 体重 (order 1) comes first, and the negative
            // 表示年 is kept.
            var dt = mm40Database.doSqlQuery(dn.mmGetSelectFormat().sql経年);
            Assert.Equal(new[] { "体重", "腹囲" }, dt.Rows.Cast<DataRow>().Select(r => (string)r["経年_項目名"]).ToArray());
            Assert.Equal(-1, (int)dt.Rows[0]["経年_表示年"]);
        }

        [Fact]
        public void 新しい列名のコピー元から健診データと判定結果をコピーする()
        {
            // Group 2 acts as the source, and its 共通_v table is made here with the columns the
            // copy reads.
            var from団体 = 接続.テーブルの無い団体;
            mm40Database.doSqlExec(@"
create table [mm40_d002_共通_v] ([健診_健診データ番号] int, [実施年月日] datetime, [年度] int, [昨年度_ｅＧＦＲ] decimal(5,1));
insert into [mm40_d002_共通_v] values (31, '2025-04-01', 2025, 55.5)");
            try
            {
                mm40Database.doSqlExec(new mmTables健診.mmTable団体_健診データ(1).mmSqlCopyData(from団体));
                mm40Database.doSqlExec(new mmTables健診.mmTable団体_判定結果(1).mmSqlCopyData(from団体));
                // The source record number lands in SYS_健診_dummy of the target, while 年度 and
                // 昨年度_ｅＧＦＲ keep their names.
                Assert.Equal(2025, mm40Database.doSqlQueryValue("select [年度] from [mm40_d001_健診データ] where [SYS_健診_dummy] = 31"));
                Assert.Equal(55.5, mm40Database.doSqlQueryValue("select [昨年度_ｅＧＦＲ] from [mm70_d001_判定結果E] where [判定結果_健診データ番号] = 31"));
            }
            finally
            {
                mm40Database.doSqlExec("drop table [mm40_d002_共通_v]; delete from [mm70_d001_判定結果E]; delete from [mm40_d001_健診データ]");
            }
        }
    }
}
