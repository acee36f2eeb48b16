/*
 * Central SQL Server access: builds a connection from a fixed connection string, optionally
 * swapping in mm50remote.ServerName, and runs queries, commands and existence checks, with helpers
 * that turn returned cells into strings and numbers. Each public call opens its own connection
 * inside a using block and disposes it, so no connection is kept between calls. Every call goes
 * through getSqlConnection, which first checks the licence flag in rzGlobal, so nothing here works
 * before Program's init has run.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;

namespace mm50simple
{
    public static class mm40Database
    {
        const string cnString = @"Data Source=localhost\MULTIMARKER2010;Initial Catalog=multimarker;User ID=checkup;Password=PASSWORD_PLACEHOLDER";
        const int cnTimeOut = 120;

        /// <summary>
        /// SqlDataAdapter.Fill opens and closes the connection itself when it is closed, which is
        /// why there is no cn.Open here.
        /// </summary>
        public static DataTable doSqlQuery(string sql)
        {
            var output = new DataTable();
            using (SqlConnection cn = getSqlConnection())
            {
                var da = new SqlDataAdapter();
                da.SelectCommand = new SqlCommand(sql, cn);
                da.SelectCommand.CommandTimeout = cnTimeOut;
                da.Fill(output);

              
                
                return output;
            }
        }

        /// <summary>
        /// Returns the first column of the first row, or DBNull.Value for an empty result, so
        /// sqlCInt or sqlCString turn "no row" into 0 or "".
        /// </summary>
        public static Object doSqlQueryValue(string sql)
        {
            DataTable dt = doSqlQuery(sql);
            if (dt.Rows.Count == 0)
            { return DBNull.Value; }

            return dt.Rows[0][0];
        }

        /// <summary>
        /// When ServerName is "localhost" the fixed string is used unchanged. Otherwise a
        /// Windows-authentication request throws NotImplementedException, and a non-empty name
        /// replaces "localhost" in the Data Source, keeping the instance part after the backslash.
        /// For example, "srv01" gives a Data Source of srv01\ plus the same instance. An empty name
        /// leaves the fixed string unchanged.
        /// </summary>
        static SqlConnection getSqlConnection()
        {
            rzGlobal.doCheckLicence();
            string cnStr = cnString;
            if (mm50remote.ServerName == "localhost")
            {
                cnStr = cnString;
            }
            else
            {
                cnStr = cnString;
                if (mm50remote.withWindows認証)
                {
                    throw new NotImplementedException("データベースとの接続でWindows認証は使いません。");
                }

                string cnServerName = mm50remote.ServerName;
                if (cnServerName != "")
                {
                    cnStr = cnStr.Replace("localhost", cnServerName);
                }
            }
            return new SqlConnection(cnStr);
        }

        /// <summary>
        /// Public access to the same licence-checked connection builder, used by 拡張.mmDatabase.
        /// </summary>
        public static SqlConnection zzzSqlConnection()
        {
            return getSqlConnection();
        }


        /// <summary>
        /// Returns the affected-row count reported by ExecuteNonQuery.
        /// </summary>
        public static int doSqlExec(string sql)
        {
            int output = 0;
            using (SqlConnection cn = getSqlConnection())
            {
                var cm = new SqlCommand(sql, cn);
                cm.CommandTimeout = cnTimeOut;
                cn.Open();
                output = cm.ExecuteNonQuery();
            }
            return output;
        }

        /// <summary>
        /// sysobjects holds more than tables, and only the name is filtered, so views and
        /// procedures with that name also count. mm60Exist relies on this to detect a view. A null
        /// name is sent as "".
        /// </summary>
        public static bool ExistTable(string tableName)
        {
            string sql = "select count(*) from sysobjects where name = @name";
            int n = 0;
            using (SqlConnection cn = getSqlConnection())
            {
                var cm = new SqlCommand(sql, cn);
                cm.Parameters.AddWithValue("@name", tableName ?? "");
                cn.Open();
                n = (int)cm.ExecuteScalar();
            }
            return (n > 0);
        }

        /// <summary>
        /// True when sp_stored_procedures returns at least one row for the given name. The reader
        /// is closed before the connection is disposed.
        /// </summary>
        public static bool ExistProcedure(string name)
        {
            string cmd = "sp_stored_procedures @sp_name = @name";
            var output = false;
            using (SqlConnection cn = getSqlConnection())
            {
                var sqlCommand = new SqlCommand(cmd, cn);
                sqlCommand.Parameters.AddWithValue("@name", name ?? "");
                cn.Open();

                SqlDataReader sqlReader = sqlCommand.ExecuteReader();

                output = sqlReader.HasRows;

                sqlReader.Close();
            }
            return output;
        }


        /// <summary>
        /// SQLから取った値を文字列に変換する。
        /// </summary>
        /// <param name="v"></param>
        /// <returns></returns>
        public static string sqlCString(object v)
        {
            // DBNull becomes ""; any other value goes through Convert.ToString.
            if (v is DBNull)
            { return string.Empty; }
            return Convert.ToString(v);
        }


        /// <summary>
        /// SQLから取った値をintに変換する。
        /// </summary>
        /// <param name="v"></param>
        /// <returns></returns>
        public static int sqlCInt(object v)
        {
            // An int is returned directly. Anything else is converted to text and parsed, so
            // DBNull (text "") gives 0, and a decimal such as 12.5 gives 0 because its text is not
            // an integer. A null argument throws at v.ToString().
            if (v is int)
            {
                return Convert.ToInt32(v);
            }
            else
            {
                int n = 0;
                string s = v.ToString();
                if (int.TryParse(s, out n))
                {
                    return n;
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// SQLから取った値をlongに変換する。
        /// </summary>
        /// <param name="v"></param>
        /// <returns></returns>
        public static long sqlCLong(object v)
        {
            // Same pattern as sqlCInt for long. An int value, such as a SQL COUNT result, is not a
            // long, so it takes the text-parse path and still parses correctly.
            if (v is long)
            {
                return Convert.ToInt64(v);
            }
            else
            {
                long n = 0;
                string s = v.ToString();
                if (long.TryParse(s, out n))
                {
                    return n;
                }
                else
                {
                    return 0;
                }
            }
        }
    }



}
