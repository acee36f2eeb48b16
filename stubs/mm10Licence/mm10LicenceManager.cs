// ライセンス管理ライブラリ（mm10Licence.dll）の代替スタブ。
// 本物のライセンスライブラリは入手できないため、呼び出し側が使うメンバーだけを持つ。
// ライセンスは常に確認できない（拒否する）。キー・ファイル・設定・日付で通ることはない。
using System;
using System.Security.Cryptography;
using System.Text;

namespace mm10Licence
{
    public static class mm10LicenceManager
    {
        /// <summary>
        /// 常に false を返し、確認できなかった旨のメッセージを返す。
        /// </summary>
        public static bool isTryOk(out string message, out int 残り日数, bool withMessage)
        {
            message = "ライセンスを確認できませんでした。";
            残り日数 = 0;
            return false;
        }

        public static bool isLicenceNetwork() => false;

        public static class Util
        {
            /// <summary>
            /// このPCのマシン名とOSから作るID（16桁の16進数）
            /// </summary>
            public static string getPcID()
            {
                var src = Environment.MachineName + "/" + Environment.OSVersion.VersionString;
                using (var sha = SHA256.Create())
                {
                    var hash = sha.ComputeHash(Encoding.UTF8.GetBytes(src));
                    return BitConverter.ToString(hash, 0, 8).Replace("-", "");
                }
            }
        }
    }
}
