/*
 * Helper methods that read and change SQL Server table schemas through mm40Database. They read
 * column names, add columns only when missing, replace a primary key, resize nvarchar columns, and
 * build CASE expressions that map codes to text. Every SQL string is built by filling a template
 * with string Replace. Values placed inside string literals go through sqlStr, and names placed
 * inside brackets go through sqlIdent. Each conditional helper makes two calls: a query that
 * returns a 0/1 flag, then a separate command run only if needed.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System;
using mm50simple;

namespace mm50Tables
{
    internal class mmUtils
    {
        /// <summary>
        /// Doubles single quotes so the value can sit inside '...': it's becomes it''s. A null
        /// value is returned as null.
        /// </summary>
        private static string sqlStr(string s)
        {
            return s == null ? s : s.Replace("'", "''");
        }
        /// <summary>
        /// Doubles closing brackets so the name can sit inside [...]: a]b becomes a]]b.
        /// </summary>
        private static string sqlIdent(string s)
        {
            return s == null ? s : s.Replace("]", "]]");
        }

        internal static List<string> getColumns(string tableName)
        {
            // For an unknown table, OBJECT_ID gives NULL, no rows match, and the method returns an
            // empty list.
            string sql = @"select name from sys.columns where [object_id] = OBJECT_id('{table}')";
            sql = sql.Replace("{table}", sqlStr(tableName));
            var dt = mm40Database.doSqlQuery(sql);
            return dt.Rows.Cast<DataRow>()
                .Select(ro => mm40Database.sqlCString(ro[0])).ToList();
        }
        /// <summary>
        /// Decides only on whether the mm50_団体選択 table exists.
        /// </summary>
        internal static bool isExistMM6()
        {
            return mm40Database.ExistTable("mm50_団体選択");
        }
        internal static void doAddColum(string tableName, string colName, string colType)
        {
            string p01 = @"
exists(SELECT * 
  FROM sys.syscolumns
  WHERE (OBJECT_NAME(id) = '{table}') AND (name = '{col}')
)
";
            string p02 = @"
alter table [{table}] add [{col}] {type};
";

            string exists = p01.Replace("{table}", sqlStr(tableName)).Replace("{col}", sqlStr(colName));
            string add = p02.Replace("{table}", sqlIdent(tableName)).Replace("{col}", sqlIdent(colName)).Replace("{type}", colType);

            // EXISTS cannot be selected directly, so it is wrapped in CASE. This always returns a
            // single row holding 1 or 0, which makes reading Rows[0] safe.
            var sql = string.Format(@"select case when {0} then 1 else 0 end", exists);
            var dt = mm40Database.doSqlQuery(sql);
            var existsFlag = mm40Database.sqlCInt(dt.Rows[0][0]) == 1;
            // If the column already exists, nothing happens, so calling this again is harmless.
            if(existsFlag == false)
            {
                mm40Database.doSqlExec(add);
            }
        }
        internal static void doAddColumNotNull(string tableName, string colName, string colType, string defVal)
        {
            string p01 = @"
exists(SELECT * 
  FROM sys.syscolumns
  WHERE (OBJECT_NAME(id) = '{table}') AND (name = '{col}')
)
";
            // The default fills existing rows as the column is added, which lets NOT NULL succeed
            // on a table that already has data.
            string p02 = @"
alter table [{table}] add [{col}] {type} default {defVal} not null;
";

            string exists = p01.Replace("{table}", sqlStr(tableName)).Replace("{col}", sqlStr(colName));
            // colType and defVal go in unescaped, so defVal must already be a SQL literal, such as
            // 0 or N''.
            string add = p02.Replace("{table}", sqlIdent(tableName)).Replace("{col}", sqlIdent(colName)).Replace("{type}", colType).Replace("{defVal}", defVal);

            var sql = string.Format(@"select case when {0} then 1 else 0 end", exists);
            var dt = mm40Database.doSqlQuery(sql);
            var existsFlag = mm40Database.sqlCInt(dt.Rows[0][0]) == 1;
            if (existsFlag == false)
            {
                mm40Database.doSqlExec(add);
            }
        }
        internal static void doAddPrimeky(string tableName, string[] colName)
        {
            // Returns one row per primary-key column, and all rows share the constraint name. The
            // match is on table name only, not schema.
            string p01 = @"
SELECT
    key_const.name AS constraint_name
    ,idx_cols.key_ordinal AS key_ordinal
    ,cols.name AS col_name
FROM
    sys.tables AS tbls
        INNER JOIN sys.key_constraints AS key_const ON
            tbls.object_id = key_const.parent_object_id AND key_const.type = 'PK'
            AND tbls.name = '{table}'
        INNER JOIN sys.index_columns AS idx_cols ON
            key_const.parent_object_id = idx_cols.object_id
            AND key_const.unique_index_id  = idx_cols.index_id
        INNER JOIN sys.columns AS cols ON
            idx_cols.object_id = cols.object_id
            AND idx_cols.column_id = cols.column_id";
            p01 = p01.Replace("{table}", sqlStr(tableName));

            var dt = mm40Database.doSqlQuery(p01);
            // A table with no primary key yet returns no rows and has nothing to drop.
            if (dt.Rows.Count > 0)
            {
                string pk = mm40Database.sqlCString(dt.Rows[0][0]); // constraint_nameだけ使う

                string p02 = @"
ALTER TABLE {table} DROP CONSTRAINT {key}
";
                p02 = p02.Replace("{table}", tableName).Replace("{key}", pk);

                mm40Database.doSqlExec(p02);
            }

            string p03 = @"
ALTER TABLE {table} ADD PRIMARY KEY ({colName})
";
            // Column order sets key order: {"a","b"} gives PRIMARY KEY (a,b).
            p03 = p03.Replace("{table}", tableName).Replace("{colName}", string.Join(",", colName));

            // Runs whether or not a drop happened, so the given columns become the only primary
            // key.
            mm40Database.doSqlExec(p03);
        }

        /// <summary>
        /// Uses the same EXISTS test as the add helpers but returns the flag instead of acting on
        /// it.
        /// </summary>
        internal static bool ExistColomun(string tableName, string colName)
        {
            string col = @"
exists(SELECT * 
  FROM sys.syscolumns
  WHERE (OBJECT_NAME(id) = '{table}') AND (name = '{col}')
)
";
            col = col.Replace("{table}", sqlStr(tableName)).Replace("{col}", sqlStr(colName));

            var sql = string.Format(@"select case when {0} then 1 else 0 end", col);
            var dt = mm40Database.doSqlQuery(sql);
            return mm40Database.sqlCInt(dt.Rows[0][0]) == 1;
        }

        /// <summary>
        /// Does not check first, so the server rejects the call if the column already exists.
        /// Callers can test with ExistColomun beforehand.
        /// </summary>
        internal static void doAddColumWithout(string tableName, string colName, string colType)
        {
            string add = @"
alter table [{table}] add [{col}] {type};
";
            add = add.Replace("{table}", sqlIdent(tableName)).Replace("{col}", sqlIdent(colName)).Replace("{type}", colType);

            mm40Database.doSqlExec(add);
        }

        internal static void doChangeColumnSize(string tableName, string colName, int nVarCharLength)
        {
            // max_length is in bytes and nvarchar uses two per character, so a length of 50 is
            // compared with 100. If the column is missing, the subquery gives NULL, the comparison
            // is not true, and nothing is altered.
            string sql = @"
if (select [max_length] FROM sys.columns WHERE (object_id = object_id('{table}')) AND (name = '{col}')) <> ({nVarCharLength} * 2)
begin
	alter table [{table}] alter column [{col}] nvarchar({nVarCharLength});
end
";
            // The bracketed placeholders are replaced first with identifier escaping. The second
            // pass then reaches only the bare placeholders inside quotes, which need quote
            // escaping instead.
            sql = sql.Replace("[{table}]", "[" + sqlIdent(tableName) + "]").Replace("[{col}]", "[" + sqlIdent(colName) + "]");
            sql = sql.Replace("{table}", sqlStr(tableName)).Replace("{col}", sqlStr(colName)).Replace("{nVarCharLength}", nVarCharLength.ToString());
            mm40Database.doSqlExec(sql);
        }

        internal static string mmSqlテキスト列(Dictionary<string, Dictionary<int, string>> diマスタデータ)
        {
            List<string> ret = new List<string>();
            foreach (var kv in diマスタデータ)
            {
                // Key -999 becomes the else branch and every other key a when branch. For example,
                // {1:"男",2:"女",-999:"不明"} gives "when 1 then '男' when 2 then '女' else '不明'". The
                // -999 entry must come last in the inner dictionary, because SQL needs else after
                // every when.
                var caseWhen = kv.Value.Select(kv2 => string.Format(kv2.Key == -999 ? "else '{1}'" : "when {0} then '{1}'", kv2.Key, sqlStr(kv2.Value)));
                var when = string.Join(" ", caseWhen.ToArray());
                // Each entry becomes "case [列] ... end as [列_テキスト]", so the source column stays
                // selectable next to its text.
                ret.Add(string.Format("case [{0}] {1} end as [{0}_テキスト]", sqlIdent(kv.Key), when));
            }
            // Joined with comma and newline so the result fits into a select list. An empty
            // dictionary gives an empty string.
            return string.Join("," + Environment.NewLine, ret.ToArray());
        }

    }
}
