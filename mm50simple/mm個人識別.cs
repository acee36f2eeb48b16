/*
 * Builds SQL fragments for the personal-identification key of a group. The key column list is read
 * from mm70_団体_v and split on '+', and each method repeats a template per column and joins the
 * results. Every method runs one query for the keys, and a group id with no row in the view throws
 * on Rows[0].
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;

namespace mm50simple
{
    public static class mm個人識別
    {
        /// <summary>
        /// The stored value is trimmed and split on '+': "A+B" gives ["A","B"], and a value without
        /// '+' gives one column.
        /// </summary>
        static string[] xGet個人識別キー(mm団体 dn)
        {
            string sql = "Select [団体_個人識別キー] From [mm70_団体_v] where [団体_ID] = {id}";
            sql = sql.Replace("{id}", dn.id.ToString());
            DataTable dt = mm40Database.doSqlQuery(sql);
            string keys = mm40Database.sqlCString(dt.Rows[0][0]).Trim();
            return keys.Split('+');
        }

        /// <summary>
        /// Join condition per key column. With t1 "a", t2 "b" and keys A+B, the result is " a.[A] =
        /// a.[A] " style pairs, namely " a.[A] = b.[A] " and " a.[B] = b.[B] " joined by and.
        /// </summary>
        public static string sqlOn個人識別キー(mm団体 dn,string t1,string t2)
        {
            string[] keys = xGet個人識別キー(dn);
            string[] cs = new string[keys.Length];
            for (int i = 0; i < keys.Length; i++)
            {
                string s = " %t1%.[%col%] = %t2%.[%col%] ";
                s = s.Replace("%t1%", t1);
                s = s.Replace("%t2%", t2);
                s = s.Replace("%col%", keys[i]);
                cs[i] = s;
            }

            //個人識別キーが複数列ある場合は and でつなぐ
            return string.Join(" and ", cs);
        }

        /// <summary>
        /// Like sqlOn個人識別キー, but the right-hand column name gets the suffix al. %col% is replaced
        /// before %alias%, so with al "_2" the right side becomes b.[A_2].
        /// </summary>
        public static string sqlOn個人識別キー2(mm団体 dn, string t1, string t2,string al)
        {
            string[] keys = xGet個人識別キー(dn);
            string[] cs = new string[keys.Length];
            for (int i = 0; i < keys.Length; i++)
            {
                string s = " %t1%.[%col%] = %t2%.[%col%%alias%] ";
                s = s.Replace("%t1%", t1);
                s = s.Replace("%t2%", t2);
                s = s.Replace("%col%", keys[i]);
                s = s.Replace("%alias%", al);
                cs[i] = s;
            }

            //個人識別キーが複数列ある場合は and でつなぐ
            return string.Join(" and ", cs);
        }


        /// <summary>
        /// Column list. With t "" the result is "[A], [B]", and with t "h" it is "h.[A], h.[B]";
        /// the %table% replace is a no-op when no prefix was added.
        /// </summary>
        public static string sql列名(mm団体 dn, string t)
        {
            string[] keys = xGet個人識別キー(dn);
            string[] cs = new string[keys.Length];
            string s0 = "[%col%]";
            if (t != "") s0 = "%table%." + s0;
            for (int i = 0; i < keys.Length; i++)
            {
                string s = s0;
                s = s.Replace("%table%", t);
                s = s.Replace("%col%", keys[i]);
                cs[i] = s;
            }
            return string.Join(", ", cs);
        }


        /// <summary>
        /// With al non-empty, each column is aliased with the suffix: t "h", al "_2" gives "h.[A]
        /// as [A_2]".
        /// </summary>
        public static string sql列名2(mm団体 dn, string t,string al)
        {
            string[] keys = xGet個人識別キー(dn);
            string[] cs = new string[keys.Length];
            string s0 = "[%col%]";
            if (t != "") s0 = "%table%." + s0;
            if (al != "") s0 += " as [%col%%alias%]";
            for (int i = 0; i < keys.Length; i++)
            {
                string s = s0;
                s = s.Replace("%table%", t);
                s = s.Replace("%col%", keys[i]);
                s = s.Replace("%alias%", al);
                cs[i] = s;
            }
            return string.Join(", ", cs);
        }

        /// <summary>
        /// For each key, the column must equal that column in the group's 健診 table row whose
        /// 健診_健診データ番号 is mmID. With mmID 5 that gives A = (select A from … where 健診_健診データ番号 = 5).
        /// Key names are not bracketed here.
        /// </summary>
        public static string sqlWhere個人識別(mm団体 dn,int mmID)
        {
            string[] keys = xGet個人識別キー(dn);
            List<string> ls = new List<string>();
            foreach(string s in keys)
            {
                string sql = "%key% = (select %key% from %table_健診% where 健診_健診データ番号 = %id%)";
                sql = sql.Replace("%key%", s);
                sql = sql.Replace("%table_健診%", dn.Tables.sql健診データ);
                sql = sql.Replace("%id%", mmID.ToString());
                ls.Add(sql);
            }

            return string.Join(" and ", ls.ToArray());
        }



    }
}
