/*
 * Lists groups from the mm70_団体_v and mm50_団体_v views and builds mm団体 objects from their first
 * matching row. A missing id throws.
 */
using System;
using System.Data;
using System.Collections.Generic;

namespace mm50simple
{

    public static class 団体一覧
    {
        /// <summary>
        /// Does nothing; Program.doInit calls it.
        /// </summary>
        internal static void doInit()
        {
          
        }


        public static DataTable get団体一覧()
        {
            return mm40Database.doSqlQuery("select * from [mm70_団体_v] order by [団体_名称] ");
        }

        /// <summary>
        /// Always null.
        /// </summary>
        public static List<mm団体> Items => null;


        /// <summary>
        /// Always throws ApplicationException.
        /// </summary>
        public static mm団体 getActive団体()
        {
            throw new ApplicationException("getActive団体()メソッドは削除されます");
        }

        /// <summary>
        /// Builds the filter [団体_ID] = 12 for id 12 and reads from mm70_団体_v.
        /// </summary>
        public static mm団体 get団体(int id)
        {
            return xGet団体(string.Format("[団体_ID] = {0}", id));
        }

        /// <summary>
        /// Only the first matching row is used, and zero rows throw.
        /// </summary>
        static mm団体 xGet団体(string sqlWhere)
        {
            DataTable dt = mm40Database.doSqlQuery("select * from [mm70_団体_v] where  " + sqlWhere);

            if (dt.Rows.Count == 0)
            {
                throw new Exception("団体が登録されていません。");
            }
            mm団体 output = new mm団体(dt.Rows[0]);
            return output;
        }



        /// <summary>
        /// Same lookup against mm50_団体_v.
        /// </summary>
        public static mm団体 mm40Get団体(int id)
        {
            string sql = "select * from [mm50_団体_v] where [団体_ID] = {0} ";
            sql = string.Format(sql, id);
            DataTable dt = mm40Database.doSqlQuery(sql);

            if (dt.Rows.Count == 0)
            {
                throw new Exception("団体が登録されていません。");
            }
            mm団体 output = new mm団体(dt.Rows[0]);
            return output;
        }

        public static DataTable mm40Get団体一覧()
        {
            return mm40Database.doSqlQuery("select * from [mm50_団体_v] order by [団体_名称] ");
        }

        /// <summary>
        /// Works for a view because ExistTable searches sysobjects by name only.
        /// </summary>
        public static bool mm60Exist()
        {
            return mm40Database.ExistTable("mm50_団体_v");
        }



    }
}
