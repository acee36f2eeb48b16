/*
 * Reports a group's processing state from the existence and content of its per-group tables.
 */
using System.Linq;

namespace mm50simple.拡張
{
    public static class 団体拡張機能
    {
        /// <summary>
        /// 保健指導記録が登録されているか？（共同利用担当はデータを上書きしてしまうのでよく考えて使うこと！！）
        /// </summary>
        /// <param name="dn"></param>
        /// <returns></returns>
        public static bool is保健指導済み(mm団体 dn)
        {
            // For id 7 this names mm40_d007_保健指導C, the same name Tables保健指導.sql保健指導 derives. Only
            // existence is checked, not row content.
            string sql = string.Format("mm40_d{0:000}_保健指導C",dn.id);
            return mm40Database.ExistTable(sql);
        }

        /// <summary>
        /// 「判定」機能が終了しているかどうか？
        /// </summary>
        /// <param name="dn"></param>
        /// <returns></returns>
        public static bool is判定済み(mm団体 dn)
        {
            // A missing result table means false; otherwise true when COUNT finds at least one
            // non-null 判定結果_健診データ番号.
            var tableName = dn.Tables.sql判定結果;
            if (!mm40Database.ExistTable(tableName))
            {
                return false;
            }

            var sql = string.Format("select COUNT([判定結果_健診データ番号]) AS [c] from {0}", tableName);
            var dt = mm40Database.doSqlQuery(sql);
            var n = mm40Database.sqlCLong(dt.Rows[0][0]);
            return (n > 0);
        }
    }
}
