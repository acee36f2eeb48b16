/*
 * Defines the 団体-specific tables and view that hold judgement (判定) settings. Each class has a
 * static getTableName that turns a 団体 id into a table name, and a constructor that fills the
 * base-class fields mm団体ID, tableName and sqlCreate. The create scripts contain a {table_name}
 * placeholder and insert one row of default settings right after creating the table. The view
 * class takes a different path: it overrides mmGetSqlCreate and builds its SQL from a helper in
 * mm70Plg判定.
 */
using mm50simple;

namespace mm50Tables
{
    internal class mmTables判定
    {
        #region 
        internal class mmTable判定設定 : mmTable団体
        {
        }

        #endregion

        internal class mmTable団体_判定_重症化予防 : mmTable判定設定
        {
            internal static string getTableName(int dnID)
            {
                // {0:000} pads the id to at least three digits: id 7 gives "mm60_d007_重症化予防", and
                // id 1234 gives "mm60_d1234_重症化予防".
                return string.Format("mm60_d{0:000}_重症化予防", dnID);
            }
            internal mmTable団体_判定_重症化予防(int dnID)
            {
                mm団体ID = dnID;
                tableName = getTableName(dnID);
                // The create and insert run as one script, so a new table starts with exactly one
                // row of default thresholds.
                this.sqlCreate = @"
create table [{table_name}] 
(
	[メタボ_有効] [int] NOT NULL,
	[メタボ_値] [int] NOT NULL,
	[血圧_有効] [int] NOT NULL,
	[血圧_値] [int] NOT NULL,
	[血糖_有効] [int] NOT NULL,
	[血糖_服薬あり_値] [decimal](5, 1) NOT NULL,
	[血糖_服薬なし_値] [decimal](5, 1) NOT NULL,
	[中性脂肪_有効] [int] NOT NULL,
	[中性脂肪_値] [int] NOT NULL,
	[LDL_有効] [int] NOT NULL,
	[LDL_値] [int] NOT NULL,
	[心電図_有効] [int] NOT NULL,
	[腎専門医_有効] [int] NOT NULL
);
insert into [{table_name}]
    ([メタボ_有効],[メタボ_値],[血圧_有効],[血圧_値],[血糖_有効],[血糖_服薬あり_値],[血糖_服薬なし_値],
    [中性脂肪_有効],[中性脂肪_値],[LDL_有効],[LDL_値],[心電図_有効],[腎専門医_有効])
    values(1, 2, 1, 5, 1, 7.0, 6.5, 1, 300, 1, 180, 1, 1) ;  
";
            }
        }

        internal class mmTable団体_判定_設定 : mmTable判定設定
        {
            internal static string getTableName(int dnID)
            {
                // Static, so mmTableNames can get this name without building the table object.
                return string.Format("mm70_d{0:000}_判定設定C", dnID);
            }

            internal mmTable団体_判定_設定(int dnID)
            {
                mm団体ID = dnID;
                tableName = getTableName(dnID);
                // The comment on [自動計算_ｅＧＦＲ_計算方法] gives its codes. The seed row starts it at 1.
                this.sqlCreate = @"
create table [{table_name}] 
(
    [判定色] int,
    [自動計算_ＬＤＬ] int,
    [自動計算_ｎｏｎＨＤＬ] int,
    [自動計算_ｅＧＦＲ] int,
    [自動計算_ｅＧＦＲ_計算方法] int,    -- １：年度末年齢、２：健診日年齢、上書きなら＋１０
    [危険因子カウント対象] nvarchar(100),
    [色付けルール] nvarchar(100),
);
insert into [{table_name}]
    ([判定色], [自動計算_ＬＤＬ],[自動計算_ｎｏｎＨＤＬ],[自動計算_ｅＧＦＲ],[自動計算_ｅＧＦＲ_計算方法],
    [危険因子カウント対象], [色付けルール])
    values(0, 0, 1, 1, 1,
    '収縮期血圧,拡張期血圧,ＡＳＴ,ＡＬＴ,γ－ＧＴ,ＬＤＬコレステロール,ＨＤＬコレステロール,中性脂肪,血糖,ＨｂＡ１ｃ,腹囲,ＢＭＩ',
    '標準ルール');  
";
            }
        }
        internal class mmView団体_判定_危険因子判定_基準値 : mmView団体
        {
            internal static string getTableName(int dnID)
            {
                return string.Format("mm40_d{0:000}_危険因子判定_基準値_v", dnID);
            }
            internal mmView団体_判定_危険因子判定_基準値(int dnID)
            {
                mm団体ID = dnID;
                tableName = getTableName(dnID);
                doDrop = false; // 君はCreateだけでいい
            }
            /// <summary>
            /// Builds the view SQL when called, not in the constructor, then passes it and the 団体
            /// id through mmSqlReplace from the base class.
            /// </summary>
            internal override string mmGetSqlCreate()
            {
                string sql = mm70Plg判定.mm判定Utils.getSqlCreateView危険因子判定基準値();
                return mmSqlReplace(sql, mm団体ID);
            }
        }
    }
}
