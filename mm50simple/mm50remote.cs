/*
 * Holds the target server name and authentication choice read by mm40Database when it builds a
 * connection, plus a connection test that records its outcome in isConnect.
 */
using System;
using System.Data.SqlClient;
using System.Windows.Forms;
using System.Data;

namespace mm50simple
{
    public static class mm50remote
    {

        /// <summary>
        /// Defaults to "localhost", which makes mm40Database use its fixed connection string
        /// unchanged.
        /// </summary>
        static string xServerName = "localhost";
        public static string ServerName
        {
            set { xServerName = value; }
            get { return xServerName; }
        }
        public static bool withWindows認証 { get; set; }



        public static bool isConnect = false;

        /// <summary>
        /// isConnect is reset first, so it is true only after the trivial query succeeds. Licence
        /// and connection errors both become an ApplicationException whose message follows two line
        /// breaks.
        /// </summary>
        public static void doCheck()
        {
            try
            {
                isConnect = false;
                mm40Database.doSqlQuery("select SUSER_SNAME ()");

                isConnect = true;
            }
            catch (Exception exc)
            {
                throw new ApplicationException("マルチマーカーデータベースに接続できませんでした。" + "\n\n" + exc.Message);
            }
        }
    }
}
