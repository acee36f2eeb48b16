/*
 * Reads and writes integer key/value settings for one group in that group's settings table.
 * Instances are cached per group id in a static dictionary for the life of the process.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using mm50Tables;

namespace mm50simple
{
    public class mm団体設定
    {
        /// <summary>
        /// Keyed by 団体 id. The first mm団体 object seen for an id is the one kept.
        /// </summary>
        static Dictionary<int, mm団体設定> diSetting = new System.Collections.Generic.Dictionary<int, mm団体設定>();

        mm団体 mmActive団体;
        string tableName;

        mm団体設定(mm団体 dn)
        {
            mmActive団体 = dn;
            tableName = mm50Tables.mmTableNamesUtils.mmGetTableNames(dn).sql団体設定;
        }



        /// <summary>
        /// A missing key gives no row, which becomes DBNull and then 0, so 0 is the default for
        /// every setting. A null key removes the placeholder and searches for ''.
        /// </summary>
        public int mmGetValue(string key)
        {
            string sql = "select [value] from [{table_name}] where [key] = '{key}'";
            sql = sql.Replace("{table_name}", tableName).Replace("{key}", key?.Replace("'", "''"));
            Object ob = mm40Database.doSqlQueryValue(sql);
         
            return mm40Database.sqlCInt(ob);
        }


        public void mmSetValue(string key, int n)
        {
            // Inserts the key row only if it is absent, then sets its value, so one call both
            // creates and updates. For example, key 判定色 and n 1 leave a single row with value 1.
            string sql = @"
insert into [{table_name}]  ([key]) select '{key}' where not exists(select * from [{table_name}]  where [key] = '{key}') ;
update [{table_name}] set [value] = {v} where [key] = '{key}'
";
            sql = sql.Replace("{table_name}", tableName).Replace("{key}",key?.Replace("'", "''")).Replace("{v}",n.ToString());
            mm40Database.doSqlExec(sql);
        }



        /// <summary>
        /// Creates the instance on the first request for an id and returns the same one afterwards.
        /// </summary>
        public static mm団体設定 mmGet団体設定(mm団体 dn)
        {
            if (!diSetting.ContainsKey(dn.id))
            {
                diSetting[dn.id] = new mm団体設定(dn);
            }

            return diSetting[dn.id];
        }

    }
}
