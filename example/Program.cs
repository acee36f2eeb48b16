/*
 * Console entry point that takes an optional server name from the first argument and runs the
 * library's initialisation. It prints a message and returns 0 on success, or prints the exception
 * text and returns 1.
 */
using System;

namespace example
{
    /// <summary>
    /// 呼び出し側プログラムと同じ手順でライブラリを初期化する例
    /// 引数：サーバー名（省略時は localhost）
    /// </summary>
    static class Program
    {
        static int Main(string[] args)
        {
            if (args.Length > 0)
            {
                mm50simple.mm50remote.ServerName = args[0];
            }
            try
            {
                mm50simple.Program.doInit();
                Console.WriteLine("初期化しました。");
                return 0;
            }
            catch (Exception exc)
            {
                Console.WriteLine(exc.Message);
                return 1;
            }
        }
    }
}
