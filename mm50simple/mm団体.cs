/*
 * Represents one group read from a view row, with its id, name, numbers, folder paths and
 * per-group table names. rzTables builds names from the zero-padded id, and mmTables保健指導 derives
 * its names by rewriting rzTables.sql共通. Folder paths depend on 実行環境.フォルダ having been set up
 * first; before that they start with a backslash.
 */
using System;
using System.Data;

using System.Windows.Forms;
using mm50Tables;

namespace mm50simple
{
    public class mm団体
    {
        public readonly int id = 0;
        public readonly string 名称 = "";
        public readonly string 保険者番号 = "";
        public readonly string 説明 = "";
        public readonly string 保健指導機関番号 = "";
        public readonly mm団体.rzTables Tables = null;
        public readonly mm団体.mmTables保健指導 Tables保健指導 = null;

        /// <summary>
        /// Only 団体一覧 creates instances, from rows of mm70_団体_v or mm50_団体_v. Each of the five
        /// columns must exist in the row, and null-valued cells become 0 or "".
        /// </summary>
        internal mm団体(DataRow ro)
        {
            int idc = mm40Database.sqlCInt(ro["団体_ID"]);
            this.id = idc;
            this.名称 = mm40Database.sqlCString(ro["団体_名称"]);
            this.説明 = mm40Database.sqlCString(ro["団体_説明"]);
            保険者番号 = mm40Database.sqlCString(ro["団体_保険者番号"]);
            保健指導機関番号 = mm40Database.sqlCString(ro["団体_保健指導機関番号"]);
            this.Tables = new mm団体.rzTables(idc, this);
            Tables保健指導 = new mm団体.mmTables保健指導(this);
        }

        public string 出力先フォルダ => 実行環境.フォルダ.出力先フォルダ + "\\" + this.名称;
        /// <summary>
        /// Built from 出力先フォルダ plus \設定\団体ごと\ and the group name, so the group name must be usable
        /// as a folder name.
        /// </summary>
        public string 設定フォルダ => 実行環境.フォルダ.出力先フォルダ + @"\設定\団体ごと\" + this.名称;





        #region 保健指導機関番号、データ突合実施の設定
        /// <summary>
        /// Always false.
        /// </summary>
        public bool is突合実施()
        {
            return false;
        }
        #endregion




        public class mmTables保健指導
        {
            mm団体 mmActive団体 = null;

            internal mmTables保健指導(mm団体 dn)
            {
                mmActive団体 = dn;
            }

            /// <summary>
            /// Rewrites the common view name: for id 7, mm40_d007_共通_v becomes mm40_d007_保健指導C.
            /// </summary>
            public string sql保健指導 => mmActive団体.Tables.sql共通.Replace("_共通_v", "_保健指導C");

            public string sql保健指導明細 => mmActive団体.Tables.sql共通.Replace("_共通_v", "_保健指導明細C");

            public string sql保健指導途中終了 => mmActive団体.Tables.sql共通.Replace("_共通_v", "_保健指導途中終了");

        }




        public class rzTables
        {
            mm団体 mmActive団体;
            int xid = 0;
            internal rzTables(int id, mm団体 dn)
            {
                xid = id;
                mmActive団体 = dn;
            }




            public string sql保健指導連携データ => mm50Tables.mmTableNamesUtils.mmGetTableNames(mmActive団体).sql保健指導連携;
            public string sql健診データ => mm50Tables.mmTableNamesUtils.mmGetTableNames(mmActive団体).sql健診データ;
            public string sql判定結果 => mm50Tables.mmTableNamesUtils.mmGetTableNames(mmActive団体).sql判定結果;

            public string sql共通 => xTableName("共通_v", "40");

            public string sql共通_core => xTableName("共通_core_v", "10");

            public string sql栞 => xTableName("栞A", "40");

            public string sql栞B  => xTableName("栞B", "10");



            /// <summary>
            /// The id is padded to three digits: id 7 with name 共通_v and ver 40 gives
            /// mm40_d007_共通_v. Ids of 1000 or more print all digits.
            /// </summary>
            string xTableName(string name,string ver)
            {
                return string.Format("mm{0}_d", ver) + xid.ToString("000") + "_" + name;
            }
        }



     
            
    }

}
