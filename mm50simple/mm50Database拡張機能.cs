/*
 * Writes a row to the mm50_ログ table with a type, message, function name and extra text, and does
 * nothing when that table does not exist.
 */
using System;
using System.Data.SqlClient;

using System.Windows.Forms;

namespace mm50simple
{
    public static class mm50Database拡張機能
    {
        /// <summary>
        /// ログテーブルにデータを格納する
        /// </summary>
        /// <param name="message"></param>
        /// <param name="logType"></param>
        /// <param name="mm機能名称"></param>
        /// <param name="mmその他"></param>
        public static void doSaveLog(string message, string logType, string mm機能名称, string mmその他)
        {
            string tableName = "mm50_ログ";
            if (mm40Database.ExistTable(tableName))
            {
                // {table} is replaced before string.Format, because Format would reject "{table}"
                // as an invalid format item.
                string sql = "insert into {table} (種別, ログ, 機能名称, その他) values('{0}', '{1}', '{2}', '{3}')";
                sql = sql.Replace("{table}", tableName);
                // Single quotes are doubled so that each value stays inside its quoted literal,
                // for example it's becomes it''s. message has no null check and must not be null.
                // The other three values may be null, and Format writes null as empty.
                message = message.Replace("'", "''");
                sql = string.Format(sql, logType?.Replace("'", "''"), message, mm機能名称?.Replace("'", "''"), mmその他?.Replace("'", "''"));
                mm40Database.doSqlExec(sql);
            }
        }


    }
}
