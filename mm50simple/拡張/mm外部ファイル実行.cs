/*
 * Starts external programs located under subfolders of the application start-up folder, including
 * the detail screen for one record.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace mm50simple.拡張
{
    public static class mm外部ファイル実行
    {
        public static void doExecApp(string appPath, string opt, string title, string appType)
        {
            // The path is start-up folder\appType\appPath, and it may name either a file or a
            // folder.
            var appCompletePath = System.Windows.Forms.Application.StartupPath + "\\" + appType + "\\" + appPath;
            if (!File.Exists(appCompletePath) && !Directory.Exists(appCompletePath))
            {
                throw new ApplicationException(string.Format("{0}が見つかりません。（{1}）", title, appCompletePath));
            }


            // Process.Start can return null when no new process is started. Otherwise the method
            // waits up to 1000 ms for input idle and then releases the handle without ending the
            // process.
            Process p = Process.Start(appCompletePath, opt);
            if (p!=null)
            {
                p.WaitForInputIdle(1000);
                p.Close();
                p.Dispose();
            }
            
        }

        public static void doExecApp詳細画面(mm団体 dn,int id)
        {
            // Argument format is 1/group id/record id/server. Group 3, record 42 and server
            // localhost give "1/3/42/localhost".
            var opt = string.Format("{0}/{1}/{2}/{3}", 1, dn.id, id, mm50remote.ServerName);
            doExecApp("opt50detail.exe", opt, "詳細画面", "VB6");
        }

    }
}
