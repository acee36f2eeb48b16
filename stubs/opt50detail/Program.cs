// 詳細画面（VB6\opt50detail.exe）の代替スタブ。本物の詳細画面はこのリポジトリに無い。
// 起動引数 "1/団体ID/健診データ番号/サーバー名" の四つの値を表示し、
// 自分の隣の opt50detail.txt に一行ずつ書く（起動した側が確かめられるように）。
using System;
using System.IO;

namespace opt50detail
{
    static class Program
    {
        static int Main(string[] args)
        {
            var values = string.Join(" ", args).Split('/');
            if (values.Length != 4)
            {
                Console.Error.WriteLine("引数は 1/団体ID/健診データ番号/サーバー名 です。");
                return 2;
            }
            string[] names = { "区分", "団体ID", "健診データ番号", "サーバー" };
            for (int i = 0; i < 4; i++)
            {
                Console.WriteLine(names[i] + ": " + values[i]);
            }
            var folder = Path.GetDirectoryName(typeof(Program).Assembly.Location);
            File.WriteAllLines(Path.Combine(folder, "opt50detail.txt"), values);
            return 0;
        }
    }
}
