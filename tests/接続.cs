/*
 * Each read of 団体 or テーブルの無い団体 resets the connection. The first read in the process also inserts
 * both groups and creates group 1's tables. Every read then looks the group up through 団体一覧.
 */
using mm50Tables;

namespace mm50simple.Tests
{
    /// <summary>
    /// テスト用データベース（SQL Server の代替スタブ）への接続と、団体の準備
    /// 団体 1「B団体」は健診データ・判定結果・団体設定のテーブルを持ち、団体 2「A団体」はテーブルを持たない。
    /// </summary>
    internal static class 接続
    {
        static bool x準備済み;

        internal static mm団体 団体 => Get団体(1);

        internal static mm団体 テーブルの無い団体 => Get団体(2);

        static mm団体 Get団体(int id)
        {
            // Init runs on every read, so a test that cleared the licence flag or changed the
            // server still gets a localhost connection.
            Init();
            if (!x準備済み)
            {
                mm40Database.doSqlExec(@"
insert into [mm40_団体] ([団体番号], [団体名], [団体_説明], [団体_保険者番号], [団体_保健指導機関番号], [団体_個人識別キー])
values (1, 'B団体', '説明B', '01234567', '1234567890', '個人_名前カナ+個人_生年月日'),
       (2, 'A団体', NULL, NULL, NULL, '個人番号')");
                foreach (var sql in new[] {
                    new mmTables健診.mmTable団体_健診データ(1).mmGetSqlCreate(),
                    new mmTables健診.mmTable団体_判定結果(1).mmGetSqlCreate(),
                    new mmTables団体その他.mmTable団体_その他_団体設定(1).mmGetSqlCreate() })
                {
                    mm40Database.doSqlExec(sql);
                }
                // The flag is static and set only after all statements succeed, so setup runs once
                // per test process; if a statement throws, the next read tries again.
                x準備済み = true;
            }
            return 団体一覧.get団体(id);
        }

        internal static void Init()
        {
            mm50remote.ServerName = "localhost";
            mm50remote.withWindows認証 = false;
            Program.doInitForTest();
        }
    }
}
