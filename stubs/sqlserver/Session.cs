// SQL Server の代替スタブ：一つの接続ぶんの SQLite セッション。
// T-SQL のバッチを SQLite で文ごとに実行し、文ごとの結果（列・行・件数）を返す。
// 書き換えはライブラリと呼び出し側の SQL に要る分だけ：
//   sysobjects / sysindexes / sys.columns（一時ビュー）、SUSER_SNAME() / OBJECT_ID()（関数）、
//   SET IDENTITY_INSERT（SQLite は常に id を入れられるので何もしない）、
//   CREATE PROCEDURE / CREATE FUNCTION（名前だけ記録）、sp_stored_procedures @sp_name = …（記録から答える）。
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;
using SQLitePCL;

namespace sqlserver
{
    enum ColumnKind { Int4, Int8, Float, Text }

    sealed class StatementResult
    {
        public string[] Names;          // null：結果セットなし
        public ColumnKind[] Kinds;
        public List<object[]> Rows;
        public long? Count;             // null：件数なし（DDL）
        public bool IsSelect;
    }

    sealed class SqlError : Exception
    {
        public SqlError(string message) : base(message) { }
    }

    sealed class Session : IDisposable
    {
        const string procTable = "__procedures";

        static readonly Regex createProc = new Regex(
            @"^\s*create\s+(procedure|proc|function)\s+(\[?dbo\]?\.)?\[?([^\s\(\]]+)",
            RegexOptions.IgnoreCase);
        static readonly Regex spStoredProcedures = new Regex(
            @"^\s*(exec(ute)?\s+)?sp_stored_procedures\s+@sp_name\s*=\s*(.+?)\s*;?\s*$",
            RegexOptions.IgnoreCase | RegexOptions.Singleline);
        static readonly Regex sysColumns = new Regex(@"\bsys\.columns\b", RegexOptions.IgnoreCase);
        static readonly Regex identityInsert = new Regex(@"\bset\s+identity_insert\s+\S+\s+(on|off)\s*;?", RegexOptions.IgnoreCase);

        readonly SqliteConnection cn;

        public Session(string path, string user)
        {
            cn = new SqliteConnection("Data Source=" + path + ";Default Timeout=30;Pooling=False");
            cn.Open();
            cn.CreateFunction("SUSER_SNAME", () => user);
            cn.CreateFunction("OBJECT_ID", (string name) => name);   // オブジェクトの id はその名前
            Exec("create table if not exists main.[" + procTable + "] (name text primary key, type text)");
            // Unlike SQL Server's sysobjects, this view has only the name and xtype columns. It
            // lists user tables as U, views as V and recorded procedures and functions, and it
            // includes no system objects.
            Exec("create temp view if not exists sysobjects as " +
                 "select name, case type when 'table' then 'U' else 'V' end as xtype from main.sqlite_master " +
                 "where type in ('table', 'view') and name not like 'sqlite%' and name <> '" + procTable + "' " +
                 "union all select name, type from main.[" + procTable + "]");
            Exec("create temp view if not exists sysindexes as select name from main.sqlite_master where type = 'index'");
            // object_id here is the object's name, matching the OBJECT_ID function above, whereas
            // SQL Server uses integer ids.
            Exec("create temp view if not exists sys_columns as select c.name as name, m.name as object_id " +
                 "from main.sqlite_master m join pragma_table_info(m.name) c where m.type in ('table', 'view')");
        }

        void Exec(string sql)
        {
            using (var cm = new SqliteCommand(sql, cn)) cm.ExecuteNonQuery();
        }

        /// <summary>
        /// バッチを実行する。エラーの時は、それまでの文の結果を results に残して SqlError を投げる。
        /// </summary>
        public void Run(string sql, IDictionary<string, object> parameters, List<StatementResult> results)
        {
            var m = createProc.Match(sql);
            if (m.Success)
            {
                using (var cm = new SqliteCommand("insert or replace into [" + procTable + "] (name, type) values (@n, @t)", cn))
                {
                    cm.Parameters.AddWithValue("@n", m.Groups[3].Value);
                    cm.Parameters.AddWithValue("@t", m.Groups[1].Value.ToLowerInvariant() == "function" ? "FN" : "P");
                    cm.ExecuteNonQuery();
                }
                results.Add(new StatementResult());
                return;
            }
            m = spStoredProcedures.Match(sql);
            if (m.Success)
            {
                // Only a PROCEDURE_NAME column holding the bare recorded name is returned, whereas
                // SQL Server's sp_stored_procedures returns several columns and adds a ;1 suffix
                // to each name.
                sql = "select name as PROCEDURE_NAME from [" + procTable + "] where name like " + m.Groups[3].Value;
            }
            sql = identityInsert.Replace(sysColumns.Replace(sql, "sys_columns"), "");

            var db = cn.Handle;
            string rest = sql;
            while (!string.IsNullOrWhiteSpace(rest))
            {
                int rc = raw.sqlite3_prepare_v2(db, rest, out sqlite3_stmt stmt, out string tail);
                if (rc != raw.SQLITE_OK)
                {
                    throw new SqlError(raw.sqlite3_errmsg(db).utf8_to_string());
                }
                rest = tail;
                if (stmt == null || stmt.IsInvalid)
                {
                    continue;   // コメントだけ
                }
                using (stmt)
                {
                    results.Add(Step(db, stmt, parameters));
                }
            }
        }

        static StatementResult Step(sqlite3 db, sqlite3_stmt stmt, IDictionary<string, object> parameters)
        {
            foreach (var p in parameters)
            {
                int i = raw.sqlite3_bind_parameter_index(stmt, p.Key);
                if (i == 0) continue;
                switch (p.Value)
                {
                    case null: raw.sqlite3_bind_null(stmt, i); break;
                    case long n: raw.sqlite3_bind_int64(stmt, i, n); break;
                    case double d: raw.sqlite3_bind_double(stmt, i, d); break;
                    default: raw.sqlite3_bind_text(stmt, i, Convert.ToString(p.Value)); break;
                }
            }

            int n列 = raw.sqlite3_column_count(stmt);
            var rows = new List<object[]>();
            int rc;
            while ((rc = raw.sqlite3_step(stmt)) == raw.SQLITE_ROW)
            {
                var row = new object[n列];
                for (int i = 0; i < n列; i++)
                {
                    switch (raw.sqlite3_column_type(stmt, i))
                    {
                        case raw.SQLITE_INTEGER: row[i] = raw.sqlite3_column_int64(stmt, i); break;
                        case raw.SQLITE_FLOAT: row[i] = raw.sqlite3_column_double(stmt, i); break;
                        case raw.SQLITE_NULL: row[i] = null; break;
                        default: row[i] = raw.sqlite3_column_text(stmt, i).utf8_to_string(); break;
                    }
                }
                rows.Add(row);
            }
            if (rc != raw.SQLITE_DONE)
            {
                throw new SqlError(raw.sqlite3_errmsg(db).utf8_to_string());
            }

            if (n列 > 0)
            {
                var r = new StatementResult { Names = new string[n列], Kinds = new ColumnKind[n列], Rows = rows, Count = rows.Count, IsSelect = true };
                for (int i = 0; i < n列; i++)
                {
                    r.Names[i] = raw.sqlite3_column_name(stmt, i).utf8_to_string();
                    // Column types are inferred from the returned values, so the same query can
                    // report int one time and bigint or nvarchar another. SQL Server instead
                    // reports the declared column type.
                    r.Kinds[i] = KindOf(rows, i, raw.sqlite3_column_decltype(stmt, i).utf8_to_string());
                }
                return r;
            }

            string text = raw.sqlite3_sql(stmt).utf8_to_string().TrimStart().ToLowerInvariant();
            bool dml = text.StartsWith("insert") || text.StartsWith("update") || text.StartsWith("delete") || text.StartsWith("replace");
            return new StatementResult { Count = dml ? raw.sqlite3_changes(db) : (long?)null };
        }

        /// <summary>
        /// 列の型：値がすべて Int32 に収まる整数なら int、整数なら bigint、数なら float、他は nvarchar。
        /// 値が無い時は宣言された型から決める。
        /// </summary>
        static ColumnKind KindOf(List<object[]> rows, int col, string declType)
        {
            bool any = false, big = false, real = false;
            foreach (var row in rows)
            {
                switch (row[col])
                {
                    case null: continue;
                    case long n: big |= n < int.MinValue || n > int.MaxValue; break;
                    case double _: real = true; break;
                    default: return ColumnKind.Text;
                }
                any = true;
            }
            if (any)
            {
                return real ? ColumnKind.Float : big ? ColumnKind.Int8 : ColumnKind.Int4;
            }
            string t = (declType ?? "").ToLowerInvariant();
            if (t.Contains("int")) return ColumnKind.Int4;
            if (t.Contains("float") || t.Contains("real") || t.Contains("decimal") || t.Contains("numeric")) return ColumnKind.Float;
            return ColumnKind.Text;
        }

        public void Dispose() => cn.Dispose();
    }
}
