/*
 * Defines two per-dnID tables whose names carry the dnID padded to three digits. Each constructor
 * stores the ID, the table name and a create script containing a {table_name} placeholder, which
 * the base class fills in. The 経年 table also has static helpers that return its create SQL and a
 * select ordered by [経年_表示順].
 */
using System;

namespace mm50Tables
{
    internal class mmTables団体その他
    {
        /// <summary>
        /// 経年表示の項目（共通ビューに前年・翌年の列として結合する）
        /// </summary>
        internal class mmTable団体_その他_経年 : mmTable団体
        {
            internal static String getTableName(int dnID)
            {
                // The {0:000} format pads to at least three digits and never truncates: dnID 7
                // gives mm70_d007_経年, and 1234 gives mm70_d1234_経年.
                return String.Format("mm70_d{0:000}_経年", dnID);
            }

            internal static String getCreateSql(int dnID)
            {
                // A temporary instance is built so that the script goes through mmGetSqlCreate,
                // which puts this table's name into {table_name}.
                return new mmTable団体_その他_経年(dnID).mmGetSqlCreate();
            }

            internal static String getSelectFormat(int dnID)
            {
                return String.Format("select [経年_表示順], [経年_表示年], [経年_項目名] from [{0}] order by [経年_表示順]", getTableName(dnID));
            }

            internal mmTable団体_その他_経年(int dnID)
            {
                this.mm団体ID = dnID;
                this.tableName = getTableName(dnID);
                this.sqlCreate = @"
create table [{table_name}]
(
    [経年_表示順] [int] NOT NULL primary key,
    [経年_表示年] [int] NOT NULL,
    [経年_項目名] [nvarchar](100) NOT NULL
);
";
            }
        }

        /// <summary>
        /// 団体ごとの設定（[key] と整数の [value]）
        /// </summary>
        internal class mmTable団体_その他_団体設定 : mmTable団体
        {
            internal static String getTableName(int dnID)
            {
                return String.Format("mm70_d{0:000}_団体設定", dnID);
            }

            internal mmTable団体_その他_団体設定(int dnID)
            {
                this.mm団体ID = dnID;
                this.tableName = getTableName(dnID);
                // [key] is the primary key, so each setting name has at most one row; [value] may
                // be NULL.
                this.sqlCreate = @"
create table [{table_name}]
(
    [key] [nvarchar](50) NOT NULL primary key,
    [value] [int] NULL
);
";
            }
        }
    }
}
