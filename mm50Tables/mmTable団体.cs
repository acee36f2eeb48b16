/*
 * Base for per-group tables and views. Each object holds a group ID, a table name and a create
 * script whose placeholders mmSqlReplace fills with this table's name and the names of related
 * tables for the same ID. mmSqlCopyData builds an insert-select that copies the columns this table
 * shares with a source group's table; mmGetCopyColumns finds those columns through
 * mmUtils.getColumns. Subclasses can override the create script, the copy SQL and the copy source.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using mm50simple;

namespace mm50Tables
{
    /// <summary>
    /// 団体ごとのテーブルの基底クラス（作成スクリプト・データコピー）
    /// </summary>
    internal class mmTable団体
    {
        internal int mm団体ID;
        internal string tableName;
        internal string sqlCreate;

        /// <summary>
        /// プレースホルダを埋めた作成スクリプト（{0:000} は呼び出し側の String.Format に残す）
        /// </summary>
        internal virtual string mmGetSqlCreate()
        {
            // The names come from this object's own fields, so mm団体ID and tableName must be set
            // before this is called, as the constructors shown do.
            return mmSqlReplace(sqlCreate, mm団体ID);
        }

        /// <summary>
        /// {table_name} をこのテーブル名に、{table_…} を団体 id の各テーブル名に置き換える。
        /// </summary>
        internal string mmSqlReplace(string sql, int id)
        {
            // Each Replace is a literal match applied in turn, so a placeholder missing from this
            // list stays in the SQL as is. {table_name} takes the stored tableName, while every
            // other placeholder comes from a static getTableName(id). Passing a different id
            // therefore points those references at that ID's tables.
            return sql.Replace("{table_name}", tableName)
                .Replace("{table_健診}", mmTables健診.mmTable団体_健診データ.getTableName(id))
                .Replace("{table_脈波}", mmTables健診.mmTable団体_脈波.getTableName(id))
                .Replace("{table_頚部}", mmTables健診.mmTable団体_頚部.getTableName(id))
                .Replace("{table_糖負荷}", mmTables健診.mmTable団体_糖負荷.getTableName(id))
                .Replace("{table_判定結果}", mmTables健診.mmTable団体_判定結果.getTableName(id))
                .Replace("{table_保健指導連携}", mmTables健診.mmTable団体_保健指導連携.getTableName(id))
                .Replace("{table_疾病管理}", mmTables健診.mmTable団体_疾病管理.getTableName(id))
                .Replace("{table_後期高齢問診データ}", mmTables健診.mmTable団体_後期高齢問診データ.getTableName(id))
                .Replace("{table_危険因子判定結果}", mmTables健診.mmView団体_危険因子判定結果.getTableName(id))
                .Replace("{table_重症化}", mmTables健診.mmView団体_重症化予防.getTableName(id))
                .Replace("{table_気になる人}", mmTables健診.mmTable団体_mm40_栞.getTableName(id))
                .Replace("{table_ずっと気になる人}", mmTables健診.mmTable団体_mm10_栞B.getTableName(id))
                .Replace("{table_判定設定}", mmTables判定.mmTable団体_判定_設定.getTableName(id));
        }

        /// <summary>
        /// コピー元団体から共通列をコピーするSQL
        /// </summary>
        internal virtual string mmSqlCopyData(mm団体 from団体)
        {
            // The same bracketed list is used for both the insert and the select, so columns pair
            // up by position. For example, columns A and B give: insert into [t] ([A],[B]) select
            // [A],[B] from [src] ;
            var cols = String.Join(",", mmGetCopyColumns(from団体).Select(s => "[" + s + "]").ToArray());
            return String.Format("insert into [{0}] ({1}) select {1} from [{2}] ;", tableName, cols, mmGetCopyFromTableInfo(from団体).tableName);
        }

        /// <summary>
        /// このテーブルとコピー元に共通の列（SYS_ と 健診データ番号 の列を除く）
        /// </summary>
        internal List<string> mmGetCopyColumns(mm団体 from団体)
        {
            // The result keeps this table's column order. Example: this table has SYS_x, A, B and
            // C, and the source has A and C, so the result is A, C.
            var fromCols = mmUtils.getColumns(mmGetCopyFromTableInfo(from団体).tableName);
            return mmUtils.getColumns(tableName)
                .Where(s => !s.StartsWith("SYS_") && !s.Contains("健診データ番号") && fromCols.Contains(s)).ToList();
        }

        /// <summary>
        /// コピー元：コピー元団体の共通ビュー（キーは健診_健診データ番号）
        /// </summary>
        protected virtual mmCopyFromTableInfo mmGetCopyFromTableInfo(mm団体 from団体)
        {
            // This method is virtual so that a subclass can copy from a different source table or
            // key column.
            return new mmCopyFromTableInfo
            {
                tableName = from団体.Tables.sql共通,
                keyColumnName = "健診_健診データ番号"
            };
        }
    }

    internal class mmCopyFromTableInfo
    {
        internal string tableName;
        internal string keyColumnName;
    }

    /// <summary>
    /// 団体ごとのビューの基底クラス
    /// </summary>
    internal class mmView団体 : mmTable団体
    {
        /// <summary>
        /// 作成前に削除するか
        /// </summary>
        internal bool doDrop = true;
    }
}
