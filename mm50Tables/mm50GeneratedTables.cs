/*
 * Turns column definitions into SQL declaration text and gives, for one 団体 (through its id), the
 * names of its tables and views, plus the select format and create SQL of its 経年 table. Each
 * extension method on mm団体 reads dn.id once and wraps it in a small object. Every property on that
 * object hands the stored id to a static helper in an mmTables* class. Property values are
 * therefore worked out again on each read rather than stored.
 */
using System;
using System.Collections.Generic;

namespace mm50Tables
{
    #region mmColumn 列
    /// <summary>
    /// Holds one column's name, SQL type and optional length and scale, and renders it as bracketed
    /// SQL text.
    /// </summary>
    internal class mmColumn
    {
        private string Name;
        private colType_e Type;
        private int Length;
        private int SubLength;

        #region コンストラクタ
        internal mmColumn(string nm, colType_e ty, int len = 0, int sublen = 0)
        {
            this.Name = nm;
            this.Type = ty;
            this.Length = len;
            this.SubLength = sublen;
        }
        #endregion

        /// <summary>
        /// [{name}] {type}
        /// </summary>
        internal string sqlDeclare()
        {
            // All six enum members have entries, so the "@@@" fallback is reached only by a value
            // outside the enum.
            string strType = diTypeName.ContainsKey(Type) ? diTypeName[Type] : "@@@";
            string strLen = "";

            // SubLength is used only together with a positive Length: (mmDecimal, 10, 2) gives
            // "decimal(10,2)", (mmNVarchar, 50) gives "nvarchar(50)", and (mmInt, 0, 2) gives
            // plain "int".
            if (Length > 0 && SubLength > 0)
            {
                strLen = string.Format("({0},{1})", Length, SubLength);
            }
            else if (Length > 0)
            {
                strLen = string.Format("({0})", Length);
            }
            // For example, name 金額 with mmDecimal, 10, 2 yields "[金額] decimal(10,2)".
            return string.Format("[{0}] {1}{2}", Name, strType, strLen);
        }

        internal string sqlName()
        {
            // Same bracket quoting as sqlDeclare, without the type, for use where only the column
            // name is wanted.
            return string.Format("[{0}]", Name);
        }

        #region 定数_etc

        internal enum colType_e
        {
            mmInt,
            mmFloat,
            mmDecimal,
            mmVarchar,
            mmNVarchar,
            mmDatetime
        }

        /// <summary>
        /// Maps each column kind to its SQL Server type keyword; sqlDeclare appends any length
        /// suffix after it.
        /// </summary>
        static private Dictionary<colType_e, string> diTypeName = new Dictionary<colType_e, string>
        {
            {colType_e.mmInt ,"int"},
            {colType_e.mmFloat, "float"},
            {colType_e.mmDecimal,"decimal"},
            {colType_e.mmNVarchar,"nvarchar"},
            {colType_e.mmVarchar,"varchar"},
            {colType_e.mmDatetime,"datetime"},
        };

        #endregion
    }
    #endregion
    public static class mmTableNamesUtils
    {
        public static mmTableNames mmGetTableNames(this mm50simple.mm団体 dn)
        {
            return new mmTableNames(dn);
        }
        public class mmTableNames
        {
            private int dnId;
            /// <summary>
            /// Only the id is kept from the 団体; the 保健指導 group object is built once here and shares
            /// that id.
            /// </summary>
            internal mmTableNames(mm50simple.mm団体 dn)
            {
                this.dnId = dn.id;
                this.保健指導 = new Table保健指導(this.dnId);
            }
            /// <summary>
            /// Each getter calls the static name builder of the matching table or view class, so no
            /// table object is built just to read a name.
            /// </summary>
            public string sql健診データ { get => mmTables健診.mmTable団体_健診データ.getTableName(dnId); }
            public string sql判定結果 { get => mmTables健診.mmTable団体_判定結果.getTableName(dnId); }
            public string sql保健指導連携 { get => mmTables健診.mmTable団体_保健指導連携.getTableName(dnId); }
            public string sql疾病管理連携 { get => mmTables健診.mmTable団体_疾病管理.getTableName(dnId); }
            public string sql糖負荷 { get => mmTables健診.mmTable団体_糖負荷.getTableName(dnId); }
            public string sql共通 { get => mmTables健診.mmView団体_共通.getTableName(dnId); }
            public string sql帳票 { get => mmTables健診.mmView団体_帳票.getTableName(dnId); }

            public string sql判定設定 { get => mmTables判定.mmTable団体_判定_設定.getTableName(dnId); }
            public string sql団体設定 { get => mmTables団体その他.mmTable団体_その他_団体設定.getTableName(dnId); }


            public string sql経年 { get => mmTables団体その他.mmTable団体_その他_経年.getTableName(dnId); }

            public Table保健指導 保健指導 { get; private set; }
            /// <summary>
            /// Groups the 保健指導 table names, which come from mm40Tables rather than the mmTables健診
            /// classes used above.
            /// </summary>
            public class Table保健指導
            {
                private int dnID;

                /// <summary>
                /// 保健指導
                /// </summary>
                public string sql保健指導 { get => mmTables保健指導.mm40Tables.getTableName_保健指導(dnID); }

                public string sql保健指導_保健指導初回分割 { get => mmTables保健指導.mm40Tables.getTableName_保健指導初回分割(dnID); }

                internal Table保健指導(int dnID)
                {
                    this.dnID = dnID;
                }
            }
        }
    }
    public static class mmSelectFormatUtils
    {
        public static mmSelectFormat mmGetSelectFormat(this mm50simple.mm団体 dn)
        {
            return new mmSelectFormat(dn);
        }
        public class mmSelectFormat
        {
            private int dnId;
            internal mmSelectFormat(mm50simple.mm団体 dn)
            {
                this.dnId = dn.id;            }

            /// <summary>
            /// 経年
            /// </summary>
            public string sql経年 
            { 
                // Worked out from the stored id on every read.
                get => mmTables団体その他.mmTable団体_その他_経年.getSelectFormat(dnId);
            }
        }
    }
    public static class mmTblCreateSqlUtils
    {
        public static mmTblCreateSql mmGetCreateSql(this mm50simple.mm団体 dn)
        {
            return new mmTblCreateSql(dn);
        }
        public class mmTblCreateSql
        {
            private int dnId;
            internal mmTblCreateSql(mm50simple.mm団体 dn)
            {
                this.dnId = dn.id;
            }

            /// <summary>
            /// 経年用
            /// </summary>
            public string sql経年
            {
                // Built on each read, so it always reflects the id captured when the object was
                // made.
                get => mmTables団体その他.mmTable団体_その他_経年.getCreateSql(dnId);
            }
        }
    }

    public class mmForTest
    {
        public static string sqlCreateTable_mm50_m検査項目コード()
        {
            return "@@@";
        }
    }

}
