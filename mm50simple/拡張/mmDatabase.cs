/*
 * Checks whether an index name appears in sysindexes, through the licence-checked connection from
 * mm40Database. A null name is sent as "".
 */
using System.Data.SqlClient;

namespace mm50simple.拡張
{
    public class mmDatabase
    {
        public static bool ExistIndex(string s)
        {
            //存在チェック
            string sql = "select count(*) from sysindexes where name = @name";
            int n = 0;
            using (SqlConnection cn = mm40Database.zzzSqlConnection())
            {
                var cm = new SqlCommand(sql, cn);
                cm.Parameters.AddWithValue("@name", s ?? "");
                cn.Open();
                n = (int)cm.ExecuteScalar();
            }
            return (n > 0);
        }
    }
}
