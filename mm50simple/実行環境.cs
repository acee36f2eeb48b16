/*
 * Sets up the working folders under the user's documents folder and keeps their paths, supplies
 * the application icon, and holds the colour tables for judgement values and themes. The judgement
 * table in use is process-wide state, switched per group from the stored 判定色 setting. Folder
 * properties return "" until フォルダ.doInit has run.
 */
using System;

using System.Windows.Forms;
using System.Drawing;

namespace mm50simple
{
    /// <summary>
    /// USB・サーバ共通
    /// </summary>
    public static class 実行環境
    {
        internal static void doInit()
        {
            // Program.doInit and doInitForTest reach folder setup through this call.
            実行環境.フォルダ.doInit();


        }

        // 「マイドキュメント」の場所
        static string xOutputFolderPath = "";
        static string x設定フォルダ = "";
        public static class フォルダ
        {
            internal static void doInit()
            {
                // マルチマーカー用フォルダ
                String folder = System.Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                if (folder == "")
                {
                    throw new Exception("「マイドキュメント」が見つかりません。");
                }

                // The folder is created only when absent, and its path is kept for 出力先フォルダ.
                string path = folder + @"\マルチマーカー１０";
                if (!System.IO.Directory.Exists(path))
                {
                    System.IO.Directory.CreateDirectory(path);
                }
                xOutputFolderPath = path;

                //設定フォルダ
                string settingPath = path + @"\設定";
                if (!System.IO.Directory.Exists(settingPath))
                {
                    System.IO.Directory.CreateDirectory(settingPath);
                }
                x設定フォルダ = settingPath;
            }

            /// <summary>
            /// Empty until doInit has run.
            /// </summary>
            public static string 出力先フォルダ => xOutputFolderPath;

            public static string 設定フォルダ => x設定フォルダ;

            public static string AppFolderPath
            {
                get
                {
                    return System.Windows.Forms.Application.StartupPath;
                }

            }

        }

        public static Icon AppIcon => mm50simple.Properties.Resources.mm10icon;
    
        public static class 色設定
        {
            /// <summary>
            /// Numeric values match the integer stored under the 判定色 setting.
            /// </summary>
            public enum mm判定色_e
            {
                mm判定色_mm6標準 = 0,
                mm判定色_mm7黄色 = 1
            }

            /// <summary>
            /// Eleven colours indexed 0–10; the two tables differ only at 4 and 5.
            /// </summary>
            static Color[] x判定色_mm6 = new Color[]{
                Color.FromArgb(   0   ,  0   ,  0)   //0
            ,   Color.FromArgb(   0   ,255   ,  0)   //1
            ,   Color.FromArgb( 102   ,255   ,  0)   //2
            ,   Color.FromArgb( 153   ,255   ,  0)   //3
            ,   Color.FromArgb( 204   ,255   ,  0)   //4
            ,   Color.FromArgb( 255   ,255   ,  0)   //5
            ,   Color.FromArgb( 255   ,204   ,  0)   //6
            ,   Color.FromArgb( 255   ,153   ,  0)   //7
            ,   Color.FromArgb( 255   ,102   ,  0)   //8
            ,   Color.FromArgb( 255   ,  0   ,  0)   //9
            ,   Color.FromArgb( 128   ,  0   ,  0) };  //10

            static Color[] x判定色_黄色 = new Color[]{
                Color.FromArgb(   0   ,  0   ,  0)   //0
            ,   Color.FromArgb(   0   ,255   ,  0)   //1
            ,   Color.FromArgb( 102   ,255   ,  0)   //2
            ,   Color.FromArgb( 153   ,255   ,  0)   //3
            ,   Color.FromArgb( 255   ,255   ,  0)   //4
            ,   Color.FromArgb( 255   ,221   ,  0)   //5
            ,   Color.FromArgb( 255   ,204   ,  0)   //6
            ,   Color.FromArgb( 255   ,153   ,  0)   //7
            ,   Color.FromArgb( 255   ,102   ,  0)   //8
            ,   Color.FromArgb( 255   ,  0   ,  0)   //9
            ,   Color.FromArgb( 128   ,  0   ,  0)   //10
            };  

            /// <summary>
            /// Starts as the mm6 table and is shared by every caller until doLoad判定色 or doSave判定色
            /// replaces it.
            /// </summary>
            static Color[] x判定色 = x判定色_mm6;

            /// <summary>
            /// 判定色カラーパターンを変更する。
            /// </summary>
            /// <param name="co"></param>
            private static void doChange判定色(mm判定色_e co)
            {
                x判定色 = mmGet判定色パターン(co);
            }

            /// <summary>
            /// Uses the stored 判定色 value for the group; an absent setting reads as 0 and selects
            /// the mm6 table.
            /// </summary>
            public static void doLoad判定色(mm団体 dn)
            {
                mm団体設定 bn = mm団体設定.mmGet団体設定(dn);
                int n = bn.mmGetValue("判定色");
                doChange判定色((mm判定色_e)n);
            }

            /// <summary>
            /// Stores the value first, then switches the active table.
            /// </summary>
            public static void doSave判定色(mm団体 dn, int n)
            {
                mm団体設定 bn = mm団体設定.mmGet団体設定(dn);
                bn.mmSetValue("判定色", n);
                doChange判定色((mm判定色_e)n);
            }

            /// <summary>
            /// Only mm判定色_mm7黄色 selects the yellow table; any other value, including undefined
            /// numbers cast to the enum, gives mm6.
            /// </summary>
            public static Color[] mmGet判定色パターン(mm判定色_e co)
            {
                var output = x判定色_mm6;
                switch (co)
                {
                    case mm判定色_e.mm判定色_mm7黄色: output = x判定色_黄色; break;
                }
                return output;
            }


            /// <summary>
            /// 判定色のリストからリスト番号1-10で指定される色を返す
            /// </summary>
            /// <param name="index"></param>
            /// <returns></returns>
            public static System.Drawing.Color mm40判定値色(int index)
            {
                // Outside 1–10, for example 0 or 11, white is returned.
                if (index < 1 || 10 < index)
                {
                    return Color.FromArgb(255, 255, 255);
                }

                return x判定色[index];
            }

            static Color[] xテーマ色 = { 
                      Color.FromArgb(254, 250, 240)
		            , Color.FromArgb(253, 233, 217)
                    , Color.FromArgb(252, 213, 180)
                    , Color.FromArgb(255, 204, 153)
                    , Color.FromArgb(250, 191, 143)
                    , Color.FromArgb(247, 150,  70)
                    };

            /// <summary>
            /// Index 1–5 maps to entries 0–4, so index 1 returns the first colour. Anything else
            /// returns LightGray.
            /// </summary>
            public static System.Drawing.Color rz20テーマ色(int index)
            {
                if (1 <= index && index <= 5)
                {
                    return xテーマ色[index - 1];
                }
                return Color.LightGray;
            }
        }
    }
}
