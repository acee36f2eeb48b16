/*
 * Builds the SQL that creates the per-団体 checkup table, the tables keyed to it and the views over
 * them, and the SQL that copies their rows from another 団体. Each class names its table from the 団体
 * ID and keeps create text with placeholders such as {table_name}. Classes derived from
 * mmTable団体_健診参照 add a cascading foreign key to the 健診データ table. Their copies find each new row
 * through its SYS_健診_dummy column, so the 健診データ copy must run first. mmView団体_共通 creates a core
 * view at once and returns the SQL for a wrapper view that adds year-offset columns.
 */
using mm50simple;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace mm50Tables
{
    /// <summary>
    /// Groups the table and view classes below; it has no members of its own and only gives them an
    /// enclosing scope.
    /// </summary>
    class mmTables健診
    {
        /// <summary>
        /// The main checkup table, with one row per checkup record. Its IDENTITY key is the number
        /// that every referencing table below uses as its own primary key and as its foreign key.
        /// </summary>
        internal class mmTable団体_健診データ : mmTable団体
        {
            /// <summary>
            /// Pads the 団体 ID to at least three digits, so ID 5 gives mm40_d005_健診データ and ID 1234
            /// gives mm40_d1234_健診データ. The referencing classes call this to name the table that
            /// their foreign key and their copy subqueries point at.
            /// </summary>
            internal static String getTableName(int dnID)
            {
                return String.Format("mm40_d{0:000}_健診データ", dnID);
            }
            /// <summary>
            /// Fills the base fields. The {table_name} tokens in sqlCreate are not replaced
            /// anywhere in this class.
            /// </summary>
            internal mmTable団体_健診データ(int dnID)
            {
                this.mm団体ID = dnID;
                this.tableName = getTableName(dnID);

                // Only the key and 実施年月日 are NOT NULL, so each inserted row needs a date.
                // SYS_健診_dummy receives the source key during a copy. The first index covers
                // lookups by date, year and the three 分類 columns. The second covers the insurance
                // card number, birth date, sex, kana name, year and card symbol.
                this.sqlCreate = @"
create table [{table_name}] 
( 
	[健診_健診データ番号] [int] IDENTITY(1,1) NOT NULL primary key,
	[種別] [int] NULL,
	[送付元機関] [int] NULL,
	[送付先機関] [int] NULL,
	[作成年月日] [datetime] NULL,
	[取りまとめ機関] [int] NULL,
	[実施区分] [int] NULL,
	[実施区分２] [int] NULL,
	[実施年月日] [datetime] NOT NULL,
	[年度] [int] NULL,
	[健診名] [nvarchar](40) NULL,
	[健診回数] [int] NULL,
	[健診会場] [nvarchar](40) NULL,
	[健診機関番号] [varchar](10) NULL,
	[健診機関_名称] [nvarchar](40) NULL,
	[健診機関_郵便番号] [varchar](8) NULL,
	[健診機関_所在地] [nvarchar](256) NULL,
	[健診機関_電話番号] [varchar](20) NULL,
	[健診_医師名] [nvarchar](64) NULL,
	[個人番号] [bigint] NULL,
	[個人_名前漢字] [nvarchar](50) NULL,  -- サイズ変更済
	[個人_名前カナ] [nvarchar](100) NULL, -- サイズ変更済
	[個人_性別] [int] NULL,
	[個人_生年月日] [datetime] NULL,
	[個人_年度末年齢] [int] NULL,
	[個人_健診日年齢] [int] NULL,
	[個人_郵便番号] [varchar](8) NULL,
	[個人_住所] [nvarchar](256) NULL,
	[個人_地区名] [nvarchar](20) NULL,   -- mm7
	[個人_保険者番号] [varchar](40) NULL,
	[個人_被保険者証等記号] [varchar](40) NULL,
	[個人_被保険者証等番号] [varchar](40) NULL,
	[個人_家族コード] [varchar](40) NULL,
	[個人_分類１] [nvarchar](40) NULL,
	[個人_分類２] [nvarchar](40) NULL,
	[個人_分類３] [nvarchar](40) NULL,
	[個人_電話] [varchar](20) NULL,
	[個人_電話２] [varchar](20) NULL,   -- mm7
	[個人_電話３] [varchar](20) NULL,   -- mm7
	[個人_メールアドレス] [varchar](256) NULL,
	[個人_整理用番号１] [varchar](64) NULL,
	[個人_整理用番号２] [varchar](64) NULL,
	[個人_受診券整理番号] [varchar](11) NULL,
	[個人_受診券有効期限] [datetime] NULL,
	[個人_利用券整理番号] [varchar](11) NULL,
	[個人_利用券有効期限] [datetime] NULL,   -- mm7
	[身長] [decimal](4, 1) NULL,
	[体重] [decimal](4, 1) NULL,
	[ＢＭＩ] [decimal](4, 1) NULL,
	[腹囲] [decimal](4, 1) NULL,
	[内臓脂肪面積] [decimal](4, 1) NULL,
	[体脂肪率] [float] NULL,
	[既往歴] [int] NULL,
	[具体的な既往歴] [nvarchar](256) NULL,
	[自覚症状] [int] NULL,
	[自覚症状所見] [nvarchar](256) NULL,
	[他覚症状] [int] NULL,
	[他覚症状所見] [nvarchar](256) NULL,
	[収縮期血圧１] [int] NULL,
	[拡張期血圧１] [int] NULL,
	[収縮期血圧２] [int] NULL,
	[拡張期血圧２] [int] NULL,
	[収縮期血圧その他] [int] NULL,
	[拡張期血圧その他] [int] NULL,
	[収縮期血圧] [int] NULL,
	[拡張期血圧] [int] NULL,
	[採血時間(食後)] [int] NULL,
	[中性脂肪] [int] NULL,
	[ＨＤＬコレステロール] [int] NULL,
	[ＬＤＬコレステロール] [int] NULL,
	[ｎｏｎ－ＨＤＬコレステロール] [int] NULL,    -- mm7
	[総コレステロール] [int] NULL,
	[ＡＳＴ] [int] NULL,
	[ＡＬＴ] [int] NULL,
	[γ－ＧＴ] [int] NULL,
	[空腹時血糖] [int] NULL,
	[随時血糖] [int] NULL,
	[ＨｂＡ１ｃ] [decimal](4, 1) NULL,
	[ヘマトクリット値] [decimal](4, 1) NULL,
	[血色素量] [decimal](4, 1) NULL,
	[赤血球数] [int] NULL,
	[貧血検査実施理由] [nvarchar](256) NULL,
	[尿蛋白] [int] NULL,
	[尿潜血] [int] NULL,
	[尿糖] [int] NULL,
	[血清尿酸] [float] NULL,
	[血清クレアチニン] [float] NULL,
    [血清クレアチニン対象者] int,                  -- mm7
    [血清クレアチニン実施理由] nvarchar(256),       -- mm7
    [ｅＧＦＲ] decimal(5,1),                        -- mm7
	[尿中アルブミンＣｒ補正値] decimal(6,1),        -- mm7   
	[尿中アルブミン定量] decimal(6,1),            -- mm7
	[尿中アルブミン一日量] decimal(6,1),          -- mm7
	[尿蛋白定量] decimal(4,2) ,         -- mm7
	[眼底検査_キースワグナー分類] [int] NULL,
	[眼底検査_シェイエ分類Ｈ] [int] NULL,
	[眼底検査_シェイエ分類Ｓ] [int] NULL,
	[眼底検査_ＳＣＯＴＴ分類] [int] NULL,
    [眼底検査_ＷｏｎｇＭｉｔｃｈｅｌｌ分類] int,      -- mm7
    [眼底検査_改変Ｄａｖｉｓ分類] int,               -- mm7
	[眼底検査_その他の所見] [nvarchar](256) NULL,
	[眼底検査_その他] [nvarchar](100) NULL,
    [眼底検査対象者] int,                   -- mm7
	[眼底検査_実施理由] [nvarchar](256) NULL,
	[心電図所見の有無] [int] NULL,
	[心電図所見１] [nvarchar](256) NULL,
	[心電図所見２] [nvarchar](80) NULL,
	[心電図所見３] [nvarchar](80) NULL,
	[心電図コード１] [varchar](20) NULL,
	[心電図コード２] [varchar](20) NULL,
	[心電図コード３] [varchar](20) NULL,
    [心電図対象者] int,                   -- mm7
	[心電図実施理由] [nvarchar](256) NULL,
	[心電図判定] [nvarchar](40) NULL,
	[心電図結果] [nvarchar](40) NULL,
	[メタボリックシンドローム判定] [int] NULL,
	[保健指導レベル] [int] NULL,
	[判定結果Ａ] [int] NULL,             -- mm7 メタボ
	[判定結果Ｂ] [int] NULL,             -- mm7 保健指導レベル
    [支援相当該当区分] int,             -- mm7
	[医師の診断] [nvarchar](256) NULL,
	-- 第３期
    [情報提供の方法] [int] NULL,           -- mm7
	[初回面接実施] [int] NULL,             -- mm7   
    [医療との連携] int NULL,          -- mm7
    -- 
	[グリコアルブミン] [float] NULL,
	[初受診年度] [int] NULL,
	[白血球数] [int] NULL,
	[血小板数] [float] NULL,
	[総蛋白] [float] NULL,
	[Ａ／Ｇ] [float] NULL,
	[ＡＬＰ] [int] NULL,
	[血清アルブミン] [float] NULL,
	[総ビリルビン] [float] NULL,
	[直接ビリルビン] [float] NULL,
	[ＺＴＴ] [float] NULL,
	[ＬＡＰ] [float] NULL,
	[ＬＤＨ] [float] NULL,
	[ＣＨ－ｅ] [float] NULL,
	[ＢＵＮ] [float] NULL,
	[クレアチニン補正測定] [float] NULL,
	[尿ウロビリ] [int] NULL,
	[尿塩分] [float] NULL,
	[血液性状_乳び] [int] NULL,
	[血液性状_溶血] [int] NULL,
	[血液性状_凝集] [int] NULL,
	[胸部所見１] [nvarchar](40) NULL,
	[胸部所見２] [nvarchar](40) NULL,
	[胸部判定] [nvarchar](40) NULL,
	[胸部結果] [nvarchar](40) NULL,
	[胃所見１] [nvarchar](40) NULL,
	[胃所見２] [nvarchar](40) NULL,
	[胃所見３] [nvarchar](40) NULL,
	[胃判定] [nvarchar](40) NULL,
	[胃結果] [nvarchar](40) NULL,
	[心臓エコー] [nvarchar](40) NULL,
    -- 安全衛生法 mm7
    [視力右] decimal(8,2),
    [視力右矯正] decimal(8,2),
    [視力左] decimal(8,2),
    [視力左矯正] decimal(8,2),
    [聴力右１０００Ｈｚ] int,
    [聴力右４０００Ｈｚ] int,
    [聴力左１０００Ｈｚ] int,
    [聴力左４０００Ｈｚ] int,
    [聴力検査方法] int,
    [聴力その他の所見] nvarchar(256),
    [胸部Ｘ線検査所見] nvarchar(256),
    [胸部Ｘ線検査撮影年月日] datetime,
    [胸部Ｘ線検査方法] int,     -- 1直接、２間接
    [喀痰細胞診検査] int,
    [心拍数] int,
    [肺機能検査努力肺活量] decimal(8,1),
    [肺機能検査１秒量] decimal(8,1),
    [肺機能検査１秒率] decimal(8,1),
    [肺機能検査％ＶＣ] decimal(8,1),
    --
	[健診_作成日時] [datetime] NULL,
	[健診_更新日時] [datetime] NULL,
	[健診_備考１] [nvarchar](80) NULL,
	[健診_備考２] [nvarchar](80) NULL,
	[健診_備考３] [nvarchar](80) NULL,
	[健診_備考４] [nvarchar](80) NULL,
	[健診_備考５] [nvarchar](80) NULL,
	[健診_備考６] [nvarchar](80) NULL,
	[健診_備考７] [nvarchar](80) NULL,
	[健診_備考８] [nvarchar](80) NULL,
	[健診_備考９] [nvarchar](80) NULL,
	[健診_備考１０] [nvarchar](80) NULL,
	[健診_備考１１] [nvarchar](80) NULL,
	[健診_備考１２] [nvarchar](80) NULL,
	[健診_備考１３] [nvarchar](80) NULL,
	[健診_備考１４] [nvarchar](80) NULL,
	[健診_備考１５] [nvarchar](80) NULL,
	[健診_備考１６] [nvarchar](80) NULL,
	[健診_備考１７] [nvarchar](80) NULL,
	[健診_備考１８] [nvarchar](80) NULL,
	[健診_備考１９] [nvarchar](80) NULL,
	[健診_備考２０] [nvarchar](80) NULL,
	[健診_数値１] [float] NULL,
	[健診_数値２] [float] NULL,
	[健診_数値３] [float] NULL,
	[健診_数値４] [float] NULL,
	[健診_数値５] [float] NULL,
	[健診_数値６] [float] NULL,
	[健診_数値７] [float] NULL,
	[健診_数値８] [float] NULL,
	[健診_数値９] [float] NULL,
	[健診_数値１０] [float] NULL,
	[健診_数値１１] [float] NULL,
	[健診_数値１２] [float] NULL,
	[健診_数値１３] [float] NULL,
	[健診_数値１４] [float] NULL,
	[健診_数値１５] [float] NULL,
	[健診_数値１６] [float] NULL,
	[健診_数値１７] [float] NULL,
	[健診_数値１８] [float] NULL,
	[健診_数値１９] [float] NULL,
	[健診_数値２０] [float] NULL,
	[健診_一時健診データ番号] [int] NULL,
    -- 問診
	[職種] [nvarchar](50) NULL,
	[食後時間] [int] NULL,
	[服薬１_血圧] [int] NULL,
	[服薬１_血圧_薬剤] [nvarchar](256) NULL,
	[服薬１_血圧_服薬理由] [nvarchar](256) NULL,
	[服薬２_血糖] [int] NULL,
	[服薬２_血糖_薬剤] [nvarchar](256) NULL,
	[服薬２_血糖_服薬理由] [nvarchar](256) NULL,
	[服薬３_脂質] [int] NULL,
	[服薬３_脂質_薬剤] [nvarchar](256) NULL,
	[服薬３_脂質_服薬理由] [nvarchar](256) NULL,
	[既往歴１_脳血管] [int] NULL,
	[既往歴２_心血管] [int] NULL,
	[既往歴３_腎不全] [int] NULL,
	[貧血] [int] NULL,
	[喫煙] [int] NULL,
	[喫煙数] [int] NULL,
	[２０歳からの体重変化] [int] NULL,
	[３０分以上の運動習慣] [int] NULL,
	[歩行または身体活動] [int] NULL,
	[歩行速度] [int] NULL,
	[１年間の体重変化] [int] NULL,
    [咀嚼] int,                       -- mm7
	[食べ方１_早食い] [int] NULL,
	[食べ方２_就寝前] [int] NULL,
	[食べ方３_夜食] [int] NULL,
	[食べ方３_間食] [int] NULL,       -- mm7
	[食習慣] [int] NULL,
	[飲酒] [int] NULL,
	[飲酒量] [int] NULL,
	[睡眠] [int] NULL,
	[生活習慣の改善] [int] NULL,
	[保健指導の意識] [int] NULL,
	[２０歳時体重] [decimal](4, 1) NULL,
	[軽体重・年齢] [int] NULL,
	[軽体重・ｋｇ] [decimal](4, 1) NULL,
	[重体重・年齢] [int] NULL,
	[重体重・ｋｇ] [decimal](4, 1) NULL,
	[家族歴_（若）心筋梗塞・狭心症] [int] NULL,
	[自覚症状有無] [int] NULL,
	[自覚症状内容] [nvarchar](40) NULL,
	[低出生有無] [int] NULL,
	[低出生体重] [int] NULL,
	[蛋白尿有無] [int] NULL,
	[蛋白尿年齢] [int] NULL,
	[血尿有無] [int] NULL,
	[腎臓奇形有無] [int] NULL,
	[胃・十二指腸手術有無] [int] NULL,
	[食事開始時間・朝食] [nvarchar](20) NULL,
	[食事開始時間・昼食] [nvarchar](20) NULL,
	[食事開始時間・夕食] [nvarchar](20) NULL,
	[食事開始時間・間食] [nvarchar](20) NULL,
	[睡眠時間] [decimal](4, 1) NULL,
	[起床時刻] [nvarchar](20) NULL,
	[就寝時刻] [nvarchar](20) NULL,
	[生活活動強度] [nvarchar](10) NULL,
	[妊娠時_尿糖] [int] NULL,
	[妊娠時_高血圧] [int] NULL,
	[妊娠中] [int] NULL,
	[生理中] [int] NULL,
    [問診_備考１] [nvarchar](80) NULL,
	[問診_備考２] [nvarchar](80) NULL,
	[問診_備考３] [nvarchar](80) NULL,
	[問診_備考４] [nvarchar](80) NULL,
	[問診_備考５] [nvarchar](80) NULL,
	[問診_数値１] [float] NULL,
	[問診_数値２] [float] NULL,
	[問診_数値３] [float] NULL,
	[問診_数値４] [float] NULL,
	[問診_数値５] [float] NULL,
    [SYS_健診_dummy] int
);
create index [IX_{table_name}_1] on [{table_name}] ([実施年月日], [年度], [個人_分類１], [個人_分類２], [個人_分類３]);
create index [IX_{table_name}_2] on [{table_name}] ([個人_被保険者証等番号], [個人_生年月日], [個人_性別], [個人_名前カナ], [年度], [個人_被保険者証等記号]);
";

            }

            // コピー元が最小
            // コピー列は共通列名
            private List<mmCopyColumnInfo> lstCopyReNameCols = new List<mmCopyColumnInfo>
            {
                new mmCopyColumnInfo("ｅＧＦＲ", "腎機能_ｅＧＦＲ", "9999.9"),
                new mmCopyColumnInfo("尿中アルブミンＣｒ補正値", "尿中アルブミン", "99999.9"),
                new mmCopyColumnInfo("ｎｏｎ－ＨＤＬコレステロール", "マイ_ｎｏｎ－ＨＤＬコレステロール", ""),
                new mmCopyColumnInfo("咀嚼", "マイ_咀嚼", ""),
                new mmCopyColumnInfo("食べ方３_間食", "マイ_食べ方３_間食", ""),
            };

            /// <summary>
            /// Describes one column that the 健診データ copy renames. The value read from fromColName in
            /// the source table is written to toColName in this table, with an optional cap. The
            /// lstCopyReNameCols list holds these entries and puts the new name first in each one.
            /// </summary>
            private class mmCopyColumnInfo
            {
                internal string toColName;
                /// <summary>
                /// The cap is written as a SQL numeric literal. An empty value means the source
                /// column is copied without any cap.
                /// </summary>
                private string toDecimalSize;
                /// <summary>
                /// Has a getter only, so it is set once in the constructor. mmSqlCopyData tests it
                /// against the source table's real column list.
                /// </summary>
                internal string fromColName { get; }

                /// <summary>
                /// The arguments come target first, then source, then cap, which is the reverse of
                /// the direction the data flows. Swapping the first two would copy the data the
                /// wrong way.
                /// </summary>
                internal mmCopyColumnInfo(string toCol, string fromCol, string toDecimal)
                {
                    toColName = toCol;
                    fromColName = fromCol;
                    toDecimalSize = toDecimal;
                }

                /// <summary>
                /// Returns the source-side expression for the select list. With the cap 9999.9 and
                /// the source 腎機能_ｅＧＦＲ, it yields case when [腎機能_ｅＧＦＲ] &gt; 9999.9 then 9999.9 else
                /// [腎機能_ｅＧＦＲ] end. The cap equals the largest value the target ｅＧＦＲ decimal(5,1)
                /// can hold. Only the upper bound is limited, and NULL passes through the else
                /// branch unchanged.
                /// </summary>
                internal string sqlFromCol()
                {
                    if (toDecimalSize == "")
                    {
                        return "[" + fromColName + "]";
                    }
                    // The cap text appears twice in the expression, once as the comparison bound
                    // and once as the value that replaces anything larger.
                    return String.Format("case when [{0}] > {1} then {1} else [{0}] end", fromColName, toDecimalSize);
                }

                /// <summary>
                /// Gives the bracket-quoted target name for the insert column list. Its position
                /// there must match the position of sqlFromCol's expression in the select list.
                /// </summary>
                internal string sqlToCol()
                {
                    return "[" + toColName + "]";
                }
            }

            /// <summary>
            /// Returns SQL, without running it, that empties this 団体's checkup table and refills it
            /// from the source 団体's table, keeping each row's key. The insert lists the
            /// mmGetCopyColumns columns first, then the renamed columns, then the key. The source
            /// key is also written to SYS_健診_dummy, so the referencing tables' copies can find each
            /// new row from its source key.
            /// </summary>
            override internal string mmSqlCopyData(mm団体 from団体)
            {
                // The same column names are used on both sides of the insert, so each listed
                // column must exist in both tables.
                List<String> columns健診 = mmGetCopyColumns(from団体);
                // Bracket-quoting keeps names with parentheses, symbols or full-width characters
                // valid as identifiers.
                String cols = String.Join(",", columns健診.Select(s => String.Format("[{0}]", s)).ToArray());

                // Reads the source table's actual column names, so the rename list is matched
                // against what the source really has and not against this table's layout.
                var copyFrom = mmGetCopyFromTableInfo(from団体);
                var fromCols = mmUtils.getColumns(copyFrom.tableName);

                // Keeps a rename from lstCopyReNameCols only when the source still has the old
                // name and lacks the new one. For example, if the source already has ｅＧＦＲ, the
                // 腎機能_ｅＧＦＲ rename is dropped and does not add a second write to the same target
                // column.
                var copyCols = lstCopyReNameCols.Where(x => fromCols.Contains(x.fromColName) && !fromCols.Contains(x.toColName)).ToList();

                // Both strings put a comma before each item because they follow {cols} directly.
                // With no renames, both strings are empty and the column lists are left as they
                // were. Both Select calls walk copyCols in the same order, which keeps each target
                // aligned with its source expression.
                String colsToRename = String.Concat(copyCols.Select(x => "," + x.sqlToCol()).ToArray());
                String colsFromRename = String.Concat(copyCols.Select(x => "," + x.sqlFromCol()).ToArray());

                // The delete removes every current row first. Tables created with the {ForeignKey}
                // clause of mmTable団体_健診参照 lose their matching rows through the cascade.
                // IDENTITY_INSERT is switched on so the source keys can be written into the
                // IDENTITY column. It is switched off afterwards because a session can have it on
                // for only one table at a time.
                var sql = @"
-- update [{table_name}] set [SYS_健診_dummy] = null;
delete from [{table_name}] ;

SET IDENTITY_INSERT [{table_name}] ON;

INSERT
INTO [{table_name}]
    ({cols}{colsコピー先}, [健診_健診データ番号], [SYS_健診_dummy])
select {cols}{colsコピー元}, [健診_健診データ番号], [健診_健診データ番号] from [{from_table_name}] ;

SET IDENTITY_INSERT [{table_name}] OFF;
";
                // No token here is a substring of another token, so the order of these
                // replacements does not change the result.
                sql = sql.Replace("{table_name}", tableName)
                    .Replace("{from_table_name}", copyFrom.tableName)
                    .Replace("{colsコピー先}", colsToRename)
                    .Replace("{colsコピー元}", colsFromRename)
                    .Replace("{cols}", cols);
                return sql;
            }
        }

        // 共通
        internal class mmTable団体_健診参照 : mmTable団体
        {
            /// <summary>
            /// Names the column of the derived table that holds the 健診データ key. Each derived
            /// constructor sets it, and both the foreign key clause and the copy's key lookup write
            /// to this column.
            /// </summary>
            protected string colForeignKey;
            /// <summary>
            /// Takes the base create text and swaps {ForeignKey} for a constraint on colForeignKey
            /// that references this 団体's 健診データ key with ON DELETE CASCADE. Because of the cascade,
            /// deleting checkup rows also deletes the matching rows here. A create text without
            /// {ForeignKey} gets no constraint.
            /// </summary>
            internal override string mmGetSqlCreate()
            {
                string sql = base.mmGetSqlCreate();
                // The referenced table name comes from mmTable団体_健診データ.getTableName with this
                // table's own 団体 ID. The constraint therefore always points at the checkup table
                // of the same 団体.
                string ForeignKey = "FOREIGN KEY([{col}]) References[{ref_table}]([健診_健診データ番号]) ON DELETE CASCADE";
                ForeignKey = ForeignKey
                    .Replace("{col}", colForeignKey)
                    .Replace("{ref_table}", mmTable団体_健診データ.getTableName(mm団体ID));
                sql = sql.Replace("{ForeignKey}", ForeignKey);
                return sql;
            }

            /// <summary>
            /// Builds create text from a column list, for the classes that declare their columns
            /// with mmColumn. The first column becomes the primary key, and each list in this file
            /// puts the colForeignKey column first. An empty list makes First throw
            /// InvalidOperationException. {table_name} and {ForeignKey} stay in the text, and
            /// mmGetSqlCreate later fills {ForeignKey}.
            /// </summary>
            protected string mmGetSqlCreateFromColumns(List<mmColumn> columns)
            {
                var sqlFormat = @"
create table [{table_name}]
(
    {cols}, 
    {primaryKey},
    {ForeignKey}
);
";
                // Joins the declarations with a comma and a newline. The format supplies the
                // commas before the key clause and before the foreign key clause.
                var cols = String.Join(",\n", columns.Select(c => c.sqlDeclare()).ToArray());
                var primaryKey = String.Format("primary key ({0})", columns.First().sqlName());
                sqlFormat = sqlFormat.Replace("{cols}", cols).Replace("{primaryKey}", primaryKey);
                return sqlFormat;
            }
            /// <summary>
            /// Returns SQL that inserts rows from the source 団体's table without deleting anything
            /// first. When it runs after the 健診データ copy, that copy's delete has already cleared
            /// this table through the cascade. The key is not copied directly: for each source row
            /// t0, the subquery finds the checkup whose SYS_健診_dummy equals t0's key. The exists
            /// filter drops source rows that have no copied checkup, so every inserted key exists
            /// in the checkup table.
            /// </summary>
            internal override string mmSqlCopyData(mm団体 from団体)
            {
                // In the insert, the rename columns follow the key column, and in the select they
                // follow the subquery. This is why both rename strings start with a comma, and why
                // they stay empty when there is nothing to rename.
                var sql = @"   
INSERT
INTO [{table_name}]
    ({cols}, {col_id} {rename_cols_to})
select
    {cols_from}, 
    (select [健診_健診データ番号] from [{table_健診}] where [SYS_健診_dummy] = t0.[{from_col_id}])
    {rename_cols_from} 
from [{from_table_name}] t0
where
    exists(select * from [{table_健診}] where [SYS_健診_dummy] = t0.[{from_col_id}]);
";
                string colsToRename = "";
                string colsFromRename = "";
                // The keys are source names and the values are target names. Only renames that
                // this pair of tables can actually use are returned.
                Dictionary<string, string> diCols = mmGetRenameColumns(from団体);
                if (diCols.Count > 0)
                {
                    // For a renamed column, the source side uses the clamp from diCastColumns when
                    // one exists. So 腎機能_昨年度ｅＧＦＲ copied into 昨年度_ｅＧＦＲ is capped at 9999.9. The
                    // Keys and Values of one unchanged Dictionary enumerate in matching order,
                    // which keeps each source expression next to its target.
                    colsFromRename = "," + string.Join(",", diCols.Keys.Select(s => diCastColumns.ContainsKey(s) ? diCastColumns[s] : "[" + s + "]").ToArray());
                    colsToRename = "," + String.Join(",", diCols.Values.Select(s => String.Format("[{0}]", s)).ToArray());
                }
                // These columns are copied under their own names. The insert side lists the plain
                // names, while the select side may swap in a clamp. For example, ＬＨ比 is read as
                // case when [ＬＨ比] > 9999.9 then 9999.9 else [ＬＨ比] end, which fits the decimal(5,1)
                // declared for it in the 判定結果 create text.
                List<String> columns = mmGetCopyColumns(from団体);

                var colsCopy = columns.Select(s => diCastColumns.ContainsKey(s) ? diCastColumns[s] : "[" + s + "]");

                // Gives the source table and the key column that the subquery matches against
                // SYS_健診_dummy. mmTable団体_mm40_栞 overrides this method.
                var copyFrom = mmGetCopyFromTableInfo(from団体);

                // No token is a substring of another token, so the order of these calls does not
                // change the result. {from_col_id} fills both the subquery and the exists filter.
                sql = sql.Replace("{table_name}", tableName)
                    .Replace("{table_健診}", mmTable団体_健診データ.getTableName(mm団体ID))
                    .Replace("{from_table_name}", copyFrom.tableName)
                    .Replace("{from_col_id}", copyFrom.keyColumnName)
                    .Replace("{cols}", String.Join(",", columns.Select(s => "[" + s + "]").ToArray()))
                    .Replace("{cols_from}", String.Join(",", colsCopy.ToArray()))
                    .Replace("{rename_cols_from}", colsFromRename)
                    .Replace("{rename_cols_to}", colsToRename)
                    .Replace("{col_id}", colForeignKey);
                return sql;
            }

            /// <summary>
            /// Picks the entries from diCopyColumns that apply. The target must have the new name,
            /// the source must have the old name, and the source must not already have the new
            /// name. For example, a source with 保健指導_開始日 but no 保健指導_初回_実施日, copied into the 保健指導連携
            /// table, yields one entry that maps the former to the latter. A source that already
            /// has both names yields nothing for that pair.
            /// </summary>
            private Dictionary<String, String> mmGetRenameColumns(mm団体 from団体)
            {
                List<string> columnsコピー先 = mmUtils.getColumns(tableName);
                List<string> columnsコピー元 = mmUtils.getColumns(mmGetCopyFromTableInfo(from団体).tableName);
                // Removes target columns that start with SYS_ or contain 健診データ番号. As a result, no
                // rename can write into the key column or into the SYS_ work columns.
                columnsコピー先 = columnsコピー先.Where(s => !s.StartsWith("SYS_") && !s.Contains("健診データ番号")).ToList();

                Dictionary<string, string> dic = new Dictionary<string, string>();
                // Each entry is tested on its own, so one table can pick up several renames.
                // Entries whose new name belongs to another table are skipped.
                foreach (var kv in diCopyColumns.Where(kv => columnsコピー先.Contains(kv.Value) && columnsコピー元.Contains(kv.Key) && !columnsコピー元.Contains(kv.Value)))
                {
                    dic[kv.Key] = kv.Value;
                }
                return dic;
            }

            /// <summary>
            /// Maps old source column names to their current names in the referencing tables. The
            /// contents are the same for every derived class, and each table uses only the entries
            /// whose current name is one of its own columns. For example, 階層化_６－１０該当 feeds
            /// 階層化_フローチャート in the 判定結果 table, and the 共通 view later exposes the old names again as
            /// aliases of the new columns.
            /// </summary>
            private Dictionary<string, string> diCopyColumns = new Dictionary<string, string>
            {
                ["腎機能_昨年度ｅＧＦＲ"] = "昨年度_ｅＧＦＲ",
                ["ｎｏｎ－ＨＤＬ"] = "ｎｏｎ－ＨＤＬコレステロール",
                ["腎機能_ステージ_テキスト"] = "腎機能_ステージ分類",
                ["階層化_６－１０該当"] = "階層化_フローチャート",
                ["保健指導_開始日"] = "保健指導_初回_実施日",
                ["保健指導_実施者"] = "保健指導_初回_実施者氏名",
                ["保健指導_終了日"] = "保健指導_評価_実施日",
                ["保健指導_６か月後_腹囲"] = "保健指導_評価_腹囲",
                ["保健指導_６か月後_体重"] = "保健指導_評価_体重",
                ["保健指導_６か月後_収縮期血圧"] = "保健指導_評価_収縮期血圧",
                ["保健指導_６か月後_拡張期血圧"] = "保健指導_評価_拡張期血圧"
            };

            /// <summary>
            /// Holds clamp expressions keyed by source column name. They are used both for columns
            /// copied under their own name and for renamed ones. The value 9999.9 is the largest a
            /// decimal(5,1) target such as ＬＨ比 or 昨年度_ｅＧＦＲ can hold.
            /// </summary>
            private Dictionary<string, string> diCastColumns = new Dictionary<string, string>
            {
                ["ＬＨ比"] = "case when [ＬＨ比] > 9999.9 then 9999.9 else [ＬＨ比] end",
                ["腎機能_昨年度ｅＧＦＲ"] = "case when [腎機能_昨年度ｅＧＦＲ] > 9999.9 then 9999.9 else [腎機能_昨年度ｅＧＦＲ] end"
            };

        }

        // mm40
        internal class mmTable団体_脈波 : mmTable団体_健診参照
        {
            /// <summary>
            /// Follows the pattern mm40_dNNN_脈波, where NNN is the 団体 ID padded to three digits.
            /// </summary>
            internal static String getTableName(int dnID)
            {
                return String.Format("mm40_d{0:000}_脈波", dnID);
            }
            internal mmTable団体_脈波(int dnID)
            {
                this.mm団体ID = dnID;
                this.tableName = getTableName(dnID);
                // This is the table's first column and its primary key. The foreign key clause and
                // the copy's key lookup both target it.
                this.colForeignKey = "脈波_健診データ番号";
                // The key has no IDENTITY because its values come from the checkup table.
                // {ForeignKey} becomes the cascading constraint in mmGetSqlCreate.
                this.sqlCreate = @"
create table [{table_name}] 
(
	[脈波_健診データ番号] [int] NOT NULL primary key,
	[脈波_実施年月日] [datetime] NULL,
	[脈波_健診機関番号] [varchar](10) NULL,
	[脈波_健診機関名称] [nvarchar](40) NULL,
	[脈波_健診会場] [nvarchar](40) NULL,
	[脈波_医師名] [nvarchar](40) NULL,
	[脈波_受診番号] [varchar](40) NULL,
	[脈波_判定結果] [nvarchar](20) NULL,
	[脈波_所見] [nvarchar](100) NULL,
	[間歇性跛行有無] [int] NULL,
	[右上腕血圧_最高] [int] NULL,
	[右上腕血圧_平均] [int] NULL,
	[右上腕血圧_最低] [int] NULL,
	[右上腕血圧_脈圧] [int] NULL,
	[右足首血圧_最高] [int] NULL,
	[右足首血圧_平均] [int] NULL,
	[右足首血圧_最低] [int] NULL,
	[右足首血圧_脈圧] [int] NULL,
	[右ＡＢＩ] [float] NULL,
	[右ＰＷＶ] [float] NULL,
	[左上腕血圧_最高] [int] NULL,
	[左上腕血圧_平均] [int] NULL,
	[左上腕血圧_最低] [int] NULL,
	[左上腕血圧_脈圧] [int] NULL,
	[左足首血圧_最高] [int] NULL,
	[左足首血圧_平均] [int] NULL,
	[左足首血圧_最低] [int] NULL,
	[左足首血圧_脈圧] [int] NULL,
	[左ＡＢＩ] [float] NULL,
	[左ＰＷＶ] [float] NULL,
	[脈波_作成日時] [datetime] NULL,
	[脈波_更新日時] [datetime] NULL,
	[脈波_備考１] [nvarchar](80) NULL,
	[脈波_備考２] [nvarchar](80) NULL,
	[脈波_備考３] [nvarchar](80) NULL,
	[脈波_備考４] [nvarchar](80) NULL,
	[脈波_備考５] [nvarchar](80) NULL,
	[脈波_数値１] [float] NULL,
	[脈波_数値２] [float] NULL,
	[脈波_数値３] [float] NULL,
	[脈波_数値４] [float] NULL,
	[脈波_数値５] [float] NULL,
    [SYS_脈波_dummy] int,
    {ForeignKey}
);
";
            }
        }

        /// <summary>
        /// Has the same layout as 脈波, applied to the 糖負荷 results, with one row per checkup key and
        /// the cascading foreign key.
        /// </summary>
        internal class mmTable団体_糖負荷 : mmTable団体_健診参照
        {
            public static String getTableName(int dnID)
            {
                return String.Format("mm40_d{0:000}_糖負荷", dnID);
            }
            internal mmTable団体_糖負荷(int dnID)
            {
                this.mm団体ID = dnID;
                this.tableName = getTableName(dnID);
                this.colForeignKey = "糖負荷_健診データ番号";
                // The key column also carries the primary key, so each checkup can have at most
                // one 糖負荷 row.
                this.sqlCreate = @"
create table [{table_name}] 
(
	[糖負荷_健診データ番号] [int] NOT NULL primary key,
	[糖負荷_実施年月日] [datetime] NULL,
	[糖負荷_健診機関番号] [varchar](10) NULL,
	[糖負荷_健診機関名称] [nvarchar](40) NULL,
	[糖負荷_健診会場] [nvarchar](40) NULL,
	[糖負荷_医師名] [nvarchar](40) NULL,
	[糖負荷_受診番号] [varchar](40) NULL,
	[糖負荷_ＨｂＡ１ｃ] [decimal](4, 1) NULL,
	[血糖_負荷前] [float] NULL,
	[血糖_負荷３０分] [float] NULL,
	[血糖_負荷６０分] [float] NULL,
	[血糖_負荷１２０分] [float] NULL,
	[インスリン_負荷前] [float] NULL,
	[インスリン_負荷３０分] [float] NULL,
	[インスリン_負荷６０分] [float] NULL,
	[インスリン_負荷１２０分] [float] NULL,
	[Ｉ_Ｉ] [float] NULL,
	[ＨＯＭＡ－Ｒ] [float] NULL,
	[糖負荷_判定結果] [nvarchar](40) NULL,
	[糖負荷_判定コード] [varchar](10) NULL,
	[糖負荷_所見] [nvarchar](200) NULL,
	[糖負荷_その他０１] [nvarchar](20) NULL,
	[糖負荷_その他０２] [nvarchar](20) NULL,
	[糖負荷_その他０３] [nvarchar](20) NULL,
	[糖負荷_作成日時] [datetime] NULL,
	[糖負荷_更新日時] [datetime] NULL,
	[糖負荷_備考１] [nvarchar](80) NULL,
	[糖負荷_備考２] [nvarchar](80) NULL,
	[糖負荷_備考３] [nvarchar](80) NULL,
	[糖負荷_備考４] [nvarchar](80) NULL,
	[糖負荷_備考５] [nvarchar](80) NULL,
	[糖負荷_数値１] [float] NULL,
	[糖負荷_数値２] [float] NULL,
	[糖負荷_数値３] [float] NULL,
	[糖負荷_数値４] [float] NULL,
	[糖負荷_数値５] [float] NULL,
    [SYS_糖負荷_dummy] int,
    {ForeignKey}
);
";
            }
        }

        /// <summary>
        /// Has the same key and foreign key layout as 脈波, applied to the 頚部 results.
        /// </summary>
        internal class mmTable団体_頚部 : mmTable団体_健診参照
        {
            internal static String getTableName(int dnID)
            {
                return String.Format("mm40_d{0:000}_頚部", dnID);
            }
            internal mmTable団体_頚部(int dnID)
            {
                this.mm団体ID = dnID;
                this.tableName = getTableName(dnID);
                this.colForeignKey = "頚部_健診データ番号";
                // Unlike the 脈波 and 糖負荷 texts, this one declares no SYS_ column.
                this.sqlCreate = @"
create table [{table_name}] 
(
	[頚部_健診データ番号] [int] NOT NULL primary key,
	[頚部_実施年月日] [datetime] NULL,
	[頚部_健診機関番号] [varchar](10) NULL,
	[頚部_健診機関名称] [nvarchar](40) NULL,
	[頚部_健診会場] [nvarchar](40) NULL,
	[頚部_医師名] [nvarchar](40) NULL,
	[頚部_受診番号] [varchar](40) NULL,
	[ＩＭＴ右] [float] NULL,
	[ＩＭＴ左] [float] NULL,
	[総頚動脈径右] [float] NULL,
	[総頚動脈径左] [float] NULL,
	[内頚動脈径右] [float] NULL,
	[内頚動脈径左] [float] NULL,
	[頚部プラーク有無] [int] NULL,
	[プラーク部位１] [nvarchar](5) NULL,
	[プラーク径１] [float] NULL,
	[プラーク部位２] [nvarchar](5) NULL,
	[プラーク径２] [float] NULL,
	[プラーク部位３] [nvarchar](5) NULL,
	[プラーク径３] [float] NULL,
	[蛇行右] [nvarchar](5) NULL,
	[蛇行左] [nvarchar](5) NULL,
	[頚部_判定コード] [varchar](5) NULL,
	[頚部_判定結果] [nvarchar](10) NULL,
	[頚部_所見] [nvarchar](100) NULL,
	[甲状腺所見] [nvarchar](80) NULL,
	[頚部_その他０１] [nvarchar](20) NULL,
	[頚部_その他０２] [nvarchar](20) NULL,
	[頚部_その他０３] [nvarchar](20) NULL,
	[頚部_作成日時] [datetime] NULL,
	[頚部_更新日時] [datetime] NULL,
	[頚部_備考１] [nvarchar](80) NULL,
	[頚部_備考２] [nvarchar](80) NULL,
	[頚部_備考３] [nvarchar](80) NULL,
	[頚部_備考４] [nvarchar](80) NULL,
	[頚部_備考５] [nvarchar](80) NULL,
	[頚部_数値１] [float] NULL,
	[頚部_数値２] [float] NULL,
	[頚部_数値３] [float] NULL,
	[頚部_数値４] [float] NULL,
	[頚部_数値５] [float] NULL,
    {ForeignKey}
);
";

            }
        }

        // mm70 みなし
        internal class mmTable団体_判定結果 : mmTable団体_健診参照
        {
            /// <summary>
            /// The table name uses the mm70 prefix and ends in E, unlike the mm40 tables above.
            /// </summary>
            internal static String getTableName(int dnID)
            {
                return String.Format("mm70_d{0:000}_判定結果E", dnID);
            }
            internal mmTable団体_判定結果(int dnID)
            {
                this.mm団体ID = dnID;
                this.tableName = getTableName(dnID);
                this.colForeignKey = "判定結果_健診データ番号";
                // The 階層化_６－１０該当 lines are SQL comments, so those columns are not created. The 共通
                // view rebuilds both from 階層化_フローチャート. Copies from a source that still has
                // 階層化_６－１０該当 move it into 階層化_フローチャート through diCopyColumns. ＬＨ比 and 昨年度_ｅＧＦＲ are
                // decimal(5,1), which is why the copy caps them at 9999.9.
                this.sqlCreate = @"
create table [{table_name}]
(
	[判定結果_健診データ番号] [int] NOT NULL primary key,
    --　自動計算
    [ＨｂＡ１ｃ_ＮＧＳＰ] decimal(5,1),
    [ＨｂＡ１ｃ_ＪＤＳ] decimal(5,1),
    [糖負荷_ＨｂＡ１ｃ_ＮＧＳＰ] decimal(5,1),
    [SYS_ＨｂＡ１ｃ_種別] varchar(10),
    [ＬＨ比]  decimal(5,1),
    -- 階層化
	[階層化_ステップ１] [int] NULL,
	[階層化_ステップ２_血糖] [int] NULL,
	[階層化_ステップ２_脂質] [int] NULL,
	[階層化_ステップ２_血圧] [int] NULL,
	[階層化_ステップ２_喫煙] [int] NULL,
	[階層化_ステップ２_危険因子数] [int] NULL,
	[階層化_ステップ２_危険因子] [nvarchar](20) NULL,
	[階層化_ステップ２] [int] NULL,
	[階層化_ステップ３] [int] NULL,
	[階層化_ステップ４_前期高齢者] [int] NULL,
	[階層化_ステップ４_治療中] [int] NULL,
	[階層化_ステップ４] [int] NULL,
	[階層化_結果] [nvarchar](20) NULL,
	[階層化_判定値_血糖] [int] NULL,
	[階層化_判定値_血圧] [int] NULL,
	[階層化_判定値_脂質] [int] NULL,
	[階層化_判定値_肝機能] [int] NULL,
	[階層化_判定値_貧血] [int] NULL,
	[階層化_受診勧奨] [int] NULL,
	[階層化_受診勧奨_危険因子] [nvarchar](20) NULL,
	[階層化_保健指導] [int] NULL,
	[階層化_保健指導_危険因子] [nvarchar](20) NULL,
	[階層化_健診結果分類] [nvarchar](20) NULL,
	[階層化_服薬で情報提供] [int] NULL,
	[階層化_次年度詳細健診対象] [nvarchar](20) NULL,
	[階層化_詳細健診対象] [nvarchar](8) , -- mm7
--	[階層化_６－１０該当] [nvarchar](20) NULL,
--	[階層化_６－１０該当コード] [int] NULL,
	[階層化_フローチャート] [nvarchar](4) NULL,   -- mm7
	[階層化_動機付け支援相当候補] [int] NULL,    -- mm7
    -- メタボ学会
	[メタボ_学会_判定] [int] NULL,
	[メタボ_学会_判定結果] [nvarchar](20) NULL,
	[メタボ_学会_内臓脂肪] [int] NULL,
	[メタボ_学会_脂質] [int] NULL,
	[メタボ_学会_血圧] [int] NULL,
	[メタボ_学会_血糖] [int] NULL,
	[メタボ_学会_危険因子数] [int] NULL,
	[メタボ_学会_危険因子] [nvarchar](20) NULL,
	[メタボ_学会_腹囲のみ] [int] NULL,
    -- メタボ
	[メタボ_判定] [int] NULL,
	[メタボ_判定結果] [nvarchar](20) NULL,
	[メタボ_内臓脂肪] [int] NULL,
	[メタボ_脂質] [int] NULL,
	[メタボ_血圧] [int] NULL,
	[メタボ_血糖] [int] NULL,
	[メタボ_危険因子数] [int] NULL,
	[メタボ_危険因子] [nvarchar](20) NULL,
	[メタボ_腹囲のみ] [int] NULL,
    -- 血圧判定
	[血圧_分類] [nvarchar](20) NULL,
	[血圧_分類コード] [int] NULL,
	[血圧_収縮期高血圧分類] [nvarchar](20) NULL,
	[血圧_収縮期高血圧分類コード] [int] NULL,
    -- 腎判定
	[腎機能_ＣＣＲ] [float] NULL,
	[腎機能_ステージ] [int] NULL,
	[腎機能_ステージ分類] nvarchar(5) ,  -- mm7 「３ｂ」など
	[腎機能_腎専門医紹介] [int] NULL,
    [腎機能_ＣＫＤ重症度分類] nvarchar(10),
    [腎機能_ＣＫＤ重症度リスク] int,
    [腎機能_尿蛋白区分] int,
    [腎機能_糖尿病性腎症_病期] int,
    -- 冠動脈疾患リスク
	[冠動脈_カテゴリー] [nvarchar](6) NULL,
	[冠動脈_目標値_ＬＤＬ] [int] NULL,
	[冠動脈_目標値_ＬＤＬ_超過] [int] NULL,
	[冠動脈_既往] [int] NULL,
	[冠動脈_病態] [int] NULL,
	[冠動脈_因子_高血圧] [int] NULL,
	[冠動脈_因子_喫煙] [int] NULL,
	[冠動脈_因子_低ＨＤＬ] [int] NULL,
	[冠動脈_因子_家族歴] [int] NULL,
	[冠動脈_因子_耐糖能異常] [int] NULL,
	[冠動脈_因子数] [int] NULL,
	[冠動脈_総コレ代用値] [int] NULL,
	[冠動脈_総コレ区分] [int] NULL,
	[冠動脈_血圧区分] [int] NULL,
	[冠動脈_相対リスク値] [decimal](4, 1) NULL,
    -- 脳心血管リスク層別化
	[脳心血管_リスク判定] [nvarchar](20) NULL,
	[脳心血管_リスク判定コード] [int] NULL,
	[脳心血管_リスク層] [nvarchar](20) NULL,
	[脳心血管_リスク層コード] [int] NULL,
	[脳心血管_年齢] [int] NULL,
	[脳心血管_喫煙] [int] NULL,
	[脳心血管_脂質異常症] [int] NULL,
	[脳心血管_肥満] [int] NULL,
	[脳心血管_若年心血管病家族歴] [int] NULL,
	[脳心血管_メタボ] [int] NULL,
	[脳心血管_糖尿病] [int] NULL,
	[脳心血管_ＣＫＤ] [int] NULL,
	[脳心血管_臓器障害_脳] [int] NULL,
	[脳心血管_臓器障害_心臓] [int] NULL,
	[脳心血管_臓器障害_腎臓] [int] NULL,
	[脳心血管_臓器障害_血管] [int] NULL,
	[脳心血管_臓器障害_眼底] [int] NULL,
	[脳心血管_危険因子数] [int] NULL,
	[脳心血管_判定要因] [nvarchar](20) NULL,
	[脳心血管_降圧目標] [nvarchar](20) NULL,
	[脳心血管_降圧目標値オーバー] [int] NULL,
    -- 危険因子
    [危険因子_危険因子個数] [int] NULL,
	[危険因子_有効危険因子個数] [int] NULL,
    -- 昨年度
    [昨年度_体重] decimal(5,1),
    [昨年度_ＢＭＩ] decimal(5,1),
    [昨年度_腹囲] decimal(5,1),
    [昨年度_収縮期血圧] int,
    [昨年度_拡張期血圧] int,
    [昨年度_総コレステロール] int,
    [昨年度_中性脂肪] int,
    [昨年度_ＨＤＬコレステロール] int,
    [昨年度_ＬＤＬコレステロール] int,
    [昨年度_ｎｏｎ－ＨＤＬコレステロール] int,
    [昨年度_ＡＳＴ] int,
    [昨年度_ＡＬＴ] int,
    [昨年度_γ－ＧＴ] int,
    [昨年度_血清クレアチニン] decimal(5,2),
    [昨年度_ｅＧＦＲ] decimal(5,1),
    [昨年度_血清尿酸] decimal(5,1),
    [昨年度_空腹時血糖] int,
    [昨年度_随時血糖] int,
    [昨年度_採血時間] int,
    [昨年度_ＨｂＡ１ｃ_ＮＧＳＰ] decimal(5,1),
    [昨年度_尿糖] int,
    [昨年度_尿蛋白] int,
    [昨年度_尿潜血] int,
    [昨年度_尿中アルブミンＣｒ補正値] decimal(6,1),
    [昨年度_眼底検査_キースワグナー分類] int,
    [昨年度_眼底検査_シェイエ分類Ｈ] int,
    [昨年度_眼底検査_シェイエ分類Ｓ] int,
    [昨年度_心電図所見１] nvarchar(256),
    [昨年度_階層化_結果] nvarchar(20),
    [昨年度_階層化_健診結果分類] nvarchar(20),
    [昨年度_階層化_フローチャート] nvarchar(8),
    [昨年度_階層化_受診勧奨] int,
    [昨年度_階層化_判定値_血糖] [int] ,
	[昨年度_階層化_判定値_血圧] [int] ,
	[昨年度_階層化_判定値_脂質] [int] ,
    [昨年度_メタボ_判定結果]  nvarchar(20),
    [昨年度_血圧_分類] nvarchar(20),
    [昨年度_冠動脈_カテゴリー] nvarchar(10),
    [昨年度_脳心血管_リスク判定] nvarchar(10),
    [昨年度_腎機能_ＣＫＤ重症度分類] nvarchar(10),
    [昨年度_保健指導_実施時点コード] int,
    -- ソフトで使用
    [SYS_判定結果_判定対象] int,
    [SYS_判定結果_昨年度ＩＤ] int,
    [SYS_判定結果_DUMMY] [int] NULL,
	[判定結果_作成日時] [datetime] NULL,
	[判定結果_更新日時] [datetime] NULL,
    --追加1件
    [脳心血管_男性] [int] NULL,
    {ForeignKey}
);";
            }
        }

        /// <summary>
        /// This table is built from the Columns list instead of literal SQL. diマスタデータ holds the
        /// code labels that mmSqlテキスト列 turns into text columns for the 共通 view.
        /// </summary>
        internal class mmTable団体_保健指導連携 : mmTable団体_健診参照
        {
            internal static String getTableName(int dnID)
            {
                return String.Format("mm70_d{0:000}_保健指導連携データC", dnID);
            }
            internal mmTable団体_保健指導連携(int dnID)
            {
                this.mm団体ID = dnID;
                this.tableName = getTableName(dnID);
                this.colForeignKey = "保健指導_健診データ番号";
                // Columns is a static field, so it is initialised before the first instance is
                // constructed and is ready here. Its first entry, 保健指導_健診データ番号, matches
                // colForeignKey and becomes the primary key.
                this.sqlCreate = this.mmGetSqlCreateFromColumns(Columns);
            }

            /// <summary>
            /// Builds one simple CASE per entry of diマスタデータ and names the result column after the
            /// source column with _テキスト added. The key -999 becomes the else branch. For 保健指導_対象者
            /// this gives case [保健指導_対象者] when 1 then '対象者' else '非対象者' end as [保健指導_対象者_テキスト], so
            /// any other value, NULL included, reads 非対象者. That entry is listed last in its
            /// dictionary, and ELSE is only valid after every WHEN.
            /// </summary>
            internal static String mmSqlテキスト列()
            {
                // case when [服薬情報番号] = 3 then '３服薬中' when [服薬情報番号] = 2 then '２確認中' when [服薬情報番号] = 1 then '１対象者' ELSE '該当無' END [服薬情報番号_テキスト],
                Dictionary<String, String> dic = new Dictionary<string, string>();
                foreach (var kv in diマスタデータ)
                {
                    var lst = kv.Value.Select(kv2 => String.Format(kv2.Key == -999 ? @"else '{1}'" : @"when {0} then '{1}'", kv2.Key, kv2.Value));
                    String whenBlock = String.Join(" ", lst.ToArray());
                    // A column without a -999 entry gets no else branch, so unmapped codes and
                    // NULL come out as NULL text. For example, 保健指導_指導区分 5 falls between the
                    // listed codes 4 and 11.
                    dic[kv.Key] = String.Format("case [{0}] {1} end as [{0}_テキスト]", kv.Key, whenBlock);
                }
                // The items are joined with a comma and a newline and get no leading comma,
                // because the view text already puts one before {sql保健指導連携_テキスト列}.
                return String.Join("," + Environment.NewLine, dic.Values.ToArray());
            }

            /// <summary>
            /// The order of this list is the column order of the created table. The first entry
            /// becomes the primary key through mmGetSqlCreateFromColumns.
            /// </summary>
            static List<mmColumn> Columns = new List<mmColumn>
            {
                new mmColumn("保健指導_健診データ番号", mmColumn.colType_e.mmInt, 0,0),
                new mmColumn("保健指導_支援レベル", mmColumn.colType_e.mmInt, 0,0),
                new mmColumn("保健指導_指導区分", mmColumn.colType_e.mmInt, 0,0),
                new mmColumn("保健指導_行動変容ステージ", mmColumn.colType_e.mmInt, 0,0),
                new mmColumn("保健指導_コース名", mmColumn.colType_e.mmNVarchar, 50,0),
                new mmColumn("保健指導_実施時点コード", mmColumn.colType_e.mmInt, 0,0),
                new mmColumn("保健指導_対象者", mmColumn.colType_e.mmInt, 0,0),
                new mmColumn("保健指導_初回_実施日", mmColumn.colType_e.mmDatetime, 0,0),
                new mmColumn("保健指導_初回_実施者", mmColumn.colType_e.mmInt, 0,0),
                new mmColumn("保健指導_初回_実施者氏名", mmColumn.colType_e.mmNVarchar, 20,0),
                new mmColumn("保健指導_初回_腹囲", mmColumn.colType_e.mmDecimal, 4,1),
                new mmColumn("保健指導_初回_体重", mmColumn.colType_e.mmDecimal, 4,1),
                new mmColumn("保健指導_初回_収縮期血圧", mmColumn.colType_e.mmInt, 0,0),
                new mmColumn("保健指導_初回_拡張期血圧", mmColumn.colType_e.mmInt, 0,0),
                new mmColumn("保健指導_目標_腹囲", mmColumn.colType_e.mmDecimal, 4,1),
                new mmColumn("保健指導_目標_体重", mmColumn.colType_e.mmDecimal, 4,1),
                new mmColumn("保健指導_目標_収縮期血圧", mmColumn.colType_e.mmInt, 0,0),
                new mmColumn("保健指導_目標_拡張期血圧", mmColumn.colType_e.mmInt, 0,0),
                new mmColumn("保健指導_評価_実施日", mmColumn.colType_e.mmDatetime, 0,0),
                new mmColumn("保健指導_評価_実施者", mmColumn.colType_e.mmInt, 0,0),
                new mmColumn("保健指導_評価_実施者氏名", mmColumn.colType_e.mmNVarchar, 20,0),
                new mmColumn("保健指導_評価_腹囲", mmColumn.colType_e.mmDecimal, 4,1),
                new mmColumn("保健指導_評価_体重", mmColumn.colType_e.mmDecimal, 4,1),
                new mmColumn("保健指導_評価_収縮期血圧", mmColumn.colType_e.mmInt, 0,0),
                new mmColumn("保健指導_評価_拡張期血圧", mmColumn.colType_e.mmInt, 0,0),
                new mmColumn("保健指導_評価_生活改善_食事", mmColumn.colType_e.mmInt, 0,0),
                new mmColumn("保健指導_評価_生活改善_運動", mmColumn.colType_e.mmInt, 0,0),
                new mmColumn("保健指導_評価_生活改善_喫煙", mmColumn.colType_e.mmInt, 0,0),
                new mmColumn("保健指導_評価_確認回数", mmColumn.colType_e.mmInt, 0,0),
                new mmColumn("保健指導_中断日", mmColumn.colType_e.mmDatetime, 0,0),
                new mmColumn("保健指導_中断事由", mmColumn.colType_e.mmInt, 0,0),
                new mmColumn("保健指導_初回_行動目標", mmColumn.colType_e.mmNVarchar, 500,0),
                new mmColumn("保健指導_初回_行動計画", mmColumn.colType_e.mmNVarchar, 500,0),
                new mmColumn("保健指導_初回_コメント", mmColumn.colType_e.mmNVarchar, 500,0),
                new mmColumn("保健指導_評価_コメント", mmColumn.colType_e.mmNVarchar, 500,0),
                new mmColumn("SYS_保健指導_Dummy", mmColumn.colType_e.mmInt, 0,0),
            };

            /// <summary>
            /// Holds the code-to-label map for each column. Several columns repeat the same
            /// wording, but each has its own dictionary. Only 保健指導_対象者 uses the -999 else key.
            /// </summary>
            static private Dictionary<string, Dictionary<int, string>> diマスタデータ =
                new Dictionary<string, Dictionary<int, string>>
                {
                    ["保健指導_支援レベル"] = new Dictionary<int, string> { [1] = "積極的支援", [2] = "動機づけ支援", [3] = "情報提供", [4] = "判定不能" },
                    ["保健指導_指導区分"] = new Dictionary<int, string> {
                        [1] = "積極的支援",
                        [2] = "動機づけ支援",
                        [3] = "動機付け支援相当",
                        [4] = "モデル実施",
                        [11] = "情報提供",
                        [12] = "重症化予防",
                        [13] = "医療との連携",
                        [99] = "その他"
                    },
                    ["保健指導_行動変容ステージ"] = new Dictionary<int, string> { [1] = "意志なし", [2] = "意志あり(6ヶ月以内)", [3] = "意志あり(近いうち)", [4] = "取組済み(6ヶ月未満)", [5] = "取組済み(6ヶ月以上)" },
                    ["保健指導_実施時点コード"] = new Dictionary<int, string> { [1] = "開始時", [2] = "実績評価時", [3] = "途中終了時", [4] = "その他", [5] = "初回未完了" },
                    ["保健指導_対象者"] = new Dictionary<int, string> { [1] = "対象者", [-999] = "非対象者" },
                    ["保健指導_初回_実施者"] = new Dictionary<int, string> { [1] = "医師", [2] = "保健師", [3] = "管理栄養士", [4] = "その他" },
                    ["保健指導_評価_実施者"] = new Dictionary<int, string> { [1] = "医師", [2] = "保健師", [3] = "管理栄養士", [4] = "その他" },
                    ["保健指導_評価_生活改善_食事"] = new Dictionary<int, string> { [0] = "変化なし", [1] = "改善", [2] = "悪化" },
                    ["保健指導_評価_生活改善_運動"] = new Dictionary<int, string> { [0] = "変化なし", [1] = "改善", [2] = "悪化" },
                    ["保健指導_評価_生活改善_喫煙"] = new Dictionary<int, string> { [1] = "禁煙継続", [2] = "非継続", [3] = "非喫煙", [4] = "禁煙の意志なし" },
                    ["保健指導_中断事由"] = new Dictionary<int, string> { [1] = "服薬開始", [2] = "他で利用済", [3] = "所在不明", [4] = "脱落認定", [5] = "資格喪失", [6] = "除外対象者", [7] = "自己都合", [8] = "その他" },
                };

        }

        /// <summary>
        /// Built from its Columns list in the same way as 保健指導連携, with 疾病_健診データ番号 first as the key
        /// and mostly int flag columns.
        /// </summary>
        internal class mmTable団体_疾病管理 : mmTable団体_健診参照
        {
            internal static String getTableName(int dnID)
            {
                return String.Format("mm70_d{0:000}_疾病管理B", dnID);
            }
            internal mmTable団体_疾病管理(int dnID)
            {
                this.mm団体ID = dnID;
                this.tableName = getTableName(dnID);
                this.colForeignKey = "疾病_健診データ番号";
                this.sqlCreate = this.mmGetSqlCreateFromColumns(Columns);
            }

            static List<mmColumn> Columns = new List<mmColumn>
            {
                new mmColumn("疾病_健診データ番号", mmColumn.colType_e.mmInt, 0,0),
                new mmColumn("疾病_糖尿病", mmColumn.colType_e.mmInt, 0,0),
                new mmColumn("疾病_高血圧症", mmColumn.colType_e.mmInt, 0,0),
                new mmColumn("疾病_脂質異常症", mmColumn.colType_e.mmInt, 0,0),
                new mmColumn("疾病_高尿酸血症", mmColumn.colType_e.mmInt, 0,0),
                new mmColumn("疾病_脂肪肝", mmColumn.colType_e.mmInt, 0,0),
                new mmColumn("疾病_動脈硬化症", mmColumn.colType_e.mmInt, 0,0),
                new mmColumn("疾病_脳卒中", mmColumn.colType_e.mmInt, 0,0),
                new mmColumn("疾病_脳出血", mmColumn.colType_e.mmInt, 0,0),
                new mmColumn("疾病_脳梗塞", mmColumn.colType_e.mmInt, 0,0),
                new mmColumn("疾病_虚血性心疾患", mmColumn.colType_e.mmInt, 0,0),
                new mmColumn("疾病_狭心症", mmColumn.colType_e.mmInt, 0,0),
                new mmColumn("疾病_心筋梗塞", mmColumn.colType_e.mmInt, 0,0),
                new mmColumn("疾病_慢性腎臓病", mmColumn.colType_e.mmInt, 0,0),
                new mmColumn("疾病_腎症", mmColumn.colType_e.mmInt, 0,0),
                new mmColumn("疾病_網膜症", mmColumn.colType_e.mmInt, 0,0),
                new mmColumn("疾病_神経障害", mmColumn.colType_e.mmInt, 0,0),
                new mmColumn("疾病_要介護状態区分", mmColumn.colType_e.mmNVarchar, 5,0),
                new mmColumn("疾病_１型糖尿病", mmColumn.colType_e.mmInt, 0,0),
                new mmColumn("疾病_歯肉炎・歯周病", mmColumn.colType_e.mmInt, 0,0),
                new mmColumn("疾病_糖尿病投薬治療", mmColumn.colType_e.mmInt, 0,0),
                new mmColumn("疾病_高血圧投薬治療", mmColumn.colType_e.mmInt, 0,0),
                new mmColumn("疾病_脂質異常症投薬治療", mmColumn.colType_e.mmInt, 0,0),
                new mmColumn("疾病_脳卒中投薬治療", mmColumn.colType_e.mmInt, 0,0),
                new mmColumn("疾病_虚血性心疾患投薬治療", mmColumn.colType_e.mmInt, 0,0),
                new mmColumn("疾病_αＧＩ", mmColumn.colType_e.mmInt, 0,0),
                new mmColumn("疾病_ＳＵ剤", mmColumn.colType_e.mmInt, 0,0),
                new mmColumn("疾病_グリニド", mmColumn.colType_e.mmInt, 0,0),
                new mmColumn("疾病_ビグアナイド", mmColumn.colType_e.mmInt, 0,0),
                new mmColumn("疾病_インスリン抵抗", mmColumn.colType_e.mmInt, 0,0),
                new mmColumn("疾病_ＤＰＰ４阻害剤", mmColumn.colType_e.mmInt, 0,0),
                new mmColumn("疾病_インスリン注射", mmColumn.colType_e.mmInt, 0,0),
                new mmColumn("疾病_ＨｂＡ１ｃ検査", mmColumn.colType_e.mmInt, 0,0),
                new mmColumn("疾病_生活習慣病管理料", mmColumn.colType_e.mmInt, 0,0),
                new mmColumn("疾病_栄養指導料", mmColumn.colType_e.mmInt, 0,0),
                new mmColumn("疾病_地域包括診療料等", mmColumn.colType_e.mmInt, 0,0),
                new mmColumn("疾病_ＳＧＬＴ２阻害剤", mmColumn.colType_e.mmInt, 0,0),
                new mmColumn("疾病_配合剤", mmColumn.colType_e.mmInt, 0,0),
                new mmColumn("疾病_ＧＬＰ１受容体注射", mmColumn.colType_e.mmInt, 0,0),
                new mmColumn("疾病_糖尿病投薬のみ",mmColumn.colType_e.mmInt,0,0),
                new mmColumn("SYS_疾病_Dummy",mmColumn.colType_e.mmInt,0,0),
            };

        }

        /// <summary>
        /// Uses the same list-built layout for the 後期 questionnaire. The 共通 view decodes its codes
        /// into the 後期_…_テキスト columns.
        /// </summary>
        internal class mmTable団体_後期高齢問診データ : mmTable団体_健診参照
        {
            internal static String getTableName(int dnID)
            {
                return String.Format("mm70_d{0:000}_後期高齢問診データ", dnID);
            }
            internal mmTable団体_後期高齢問診データ(int dnID)
            {
                this.mm団体ID = dnID;
                this.tableName = getTableName(dnID);
                this.colForeignKey = "後期_健診データ番号";
                // The primary key comes from the first list entry, 後期_健診データ番号, which is also
                // colForeignKey.
                this.sqlCreate = this.mmGetSqlCreateFromColumns(Columns);
            }

            static List<mmColumn> Columns = new List<mmColumn>
            {
                new mmColumn("後期_健診データ番号", mmColumn.colType_e.mmInt, 0,0),
                new mmColumn("後期_健康状態", mmColumn.colType_e.mmInt, 0, 0),
                new mmColumn("後期_心の健康状態", mmColumn.colType_e.mmInt, 0, 0),
                new mmColumn("後期_食習慣", mmColumn.colType_e.mmInt, 0, 0),
                new mmColumn("後期_口腔機能（咀嚼）", mmColumn.colType_e.mmInt, 0, 0),
                new mmColumn("後期_口腔機能（嚥下）", mmColumn.colType_e.mmInt, 0, 0),
                new mmColumn("後期_体重変化", mmColumn.colType_e.mmInt, 0, 0),
                new mmColumn("後期_運動転倒（歩行速度）", mmColumn.colType_e.mmInt, 0, 0),
                new mmColumn("後期_運動転倒（転倒）", mmColumn.colType_e.mmInt, 0, 0),
                new mmColumn("後期_運動転倒（運動習慣）", mmColumn.colType_e.mmInt, 0, 0),
                new mmColumn("後期_認知機能（物忘れ）", mmColumn.colType_e.mmInt, 0, 0),
                new mmColumn("後期_認知機能（年月日）", mmColumn.colType_e.mmInt, 0, 0),
                new mmColumn("後期_喫煙", mmColumn.colType_e.mmInt, 0, 0),
                new mmColumn("後期_社会参加（外出）", mmColumn.colType_e.mmInt, 0, 0),
                new mmColumn("後期_社会参加（付き合い）", mmColumn.colType_e.mmInt, 0, 0),
                new mmColumn("後期_ソーシャルサポート", mmColumn.colType_e.mmInt, 0, 0),
                new mmColumn("SYS_後期_dummy", mmColumn.colType_e.mmInt, 0, 0),
            };

        }

        /// <summary>
        /// Stores a flag and a comment per checkup. The 共通 view reads 栞_フラグ values 1, 2, 4, 8 and
        /// 16 as five colour labels.
        /// </summary>
        internal class mmTable団体_mm40_栞 : mmTable団体_健診参照
        {
            internal static String getTableName(int dnID)
            {
                return String.Format("mm40_d{0:000}_栞A", dnID);
            }
            internal mmTable団体_mm40_栞(int dnID)
            {
                this.mm団体ID = dnID;
                this.tableName = getTableName(dnID);
                this.colForeignKey = "栞_健診データ番号";
                // The schema-qualified [dbo] name and the separate PRIMARY KEY clause still leave
                // {table_name} and {ForeignKey} to be replaced.
                this.sqlCreate = @"
CREATE TABLE [dbo].[{table_name}](
	[栞_健診データ番号] [int] NOT NULL,
	[栞_フラグ] [int] NULL,
	[栞_コメント] [nvarchar](50) NULL,
    PRIMARY KEY([栞_健診データ番号]),
    {ForeignKey}
);
";
            }

            // コピー元が別
            protected override mmCopyFromTableInfo mmGetCopyFromTableInfo(mm団体 from団体)
            {
                // Points the copy at the source 団体's own 栞A table, named with from団体.id through
                // this class's getTableName. Its key 栞_健診データ番号 is the value looked up in
                // SYS_健診_dummy.
                return new mmCopyFromTableInfo
                {
                    tableName = getTableName(from団体.id),
                    keyColumnName = "栞_健診データ番号"
                };
            }
        }

        /// <summary>
        /// Has the same columns as 栞A under an mm10 name. It keeps the base copy source instead of
        /// overriding it.
        /// </summary>
        internal class mmTable団体_mm10_栞B : mmTable団体_健診参照
        {
            internal static String getTableName(int dnID)
            {
                return String.Format("mm10_d{0:000}_栞B", dnID);
            }
            internal mmTable団体_mm10_栞B(int dnID)
            {
                this.mm団体ID = dnID;
                this.tableName = getTableName(dnID);
                this.colForeignKey = "栞_健診データ番号";
                // Has the same create text as 栞A. Only the table name produced by getTableName
                // differs.
                this.sqlCreate = @"
CREATE TABLE [dbo].[{table_name}](
	[栞_健診データ番号] [int] NOT NULL,
	[栞_フラグ] [int] NULL,
	[栞_コメント] [nvarchar](50) NULL,
    PRIMARY KEY([栞_健診データ番号]),
    {ForeignKey}
);
";
            }

        }

        /// <summary>
        /// The main read view: each checkup joined with its per-checkup tables, plus decoded text
        /// columns, compatibility aliases and computed columns.
        /// </summary>
        internal class mmView団体_共通 : mmView団体
        {
            /// <summary>
            /// The wrapper view takes this name. mmGetSqlCreate creates the inner view under
            /// mmView団体_共通_core's name.
            /// </summary>
            internal static String getTableName(int dnID)
            {
                return String.Format("mm40_d{0:000}_共通_v", dnID);
            }
            internal mmView団体_共通(int dnID)
            {
                this.mm団体ID = dnID;
                this.tableName = getTableName(dnID);
            }

            /// <summary>
            /// Runs SQL while it builds: it drops and recreates the core view in the database and
            /// only returns the SQL for the wrapper view. Calling it therefore changes the database
            /// even if the result is never executed. Every table and view the core joins must
            /// already exist, because SQL Server resolves a view's names when the view is created.
            /// </summary>
            override internal String mmGetSqlCreate()
            {
                // [kn].* and each joined .* bring in every column, so each name may appear in only
                // one of these sources, or the create fails on a duplicate column. Left joins keep
                // checkups that have no side-table row, and those columns come out NULL. Flag
                // values other than 1, 2, 4, 8 and 16, such as 3, give NULL. The eGFR CASE gives 1
                // and 保健指導値を超えている for 50. A NULL eGFR falls to the else branch and reads 0.
                String sql = @"
create view [{table_name}] AS 
SELECT 
 [kn].* 
,脈波.* 
,頚部.* 
,糖負荷.* 
,判定結果.* 
,ho.* 
,si.*,
[risk].*,
[重症化].*,
[高齢].*,
マイデータ.* ,
case [bmk].[栞_フラグ] when 1 then '緑' when 2 then '赤' when 4 then '青' when 8 then '黄' when 16 then '黒' end as [気になる人],
[bmk].[栞_フラグ] as [気になる人_色コード],
case [bmk2].[栞_フラグ] when 1 then '緑' when 2 then '赤' when 4 then '青' when 8 then '黄' when 16 then '黒' end as [ずっと気になる人],
[bmk2].[栞_フラグ] as [ずっと気になる人_色コード],

-- mm6との互換性のため
{sqlＭＭ６互換性},
{sql計算列}
--
,CASE 個人_性別 WHEN 1 THEN '男' WHEN 2 THEN '女' ELSE NULL END 個人_性別_テキスト 
,CASE 既往歴 WHEN 1 THEN '特記すべきことあり' WHEN 2 THEN '特記すべきことなし' END 既往歴_テキスト 
,CASE 自覚症状 WHEN 1 THEN '特記すべきことあり' WHEN 2 THEN '特記すべきことなし' END 自覚症状_テキスト 
,CASE 他覚症状 WHEN 1 THEN '特記すべきことあり' WHEN 2 THEN '特記すべきことなし' END 他覚症状_テキスト 
,CASE 眼底検査_キースワグナー分類 WHEN 1 THEN '０' WHEN 2 THEN 'Ⅰ' WHEN 3 THEN 'Ⅱａ' WHEN 4 THEN 'Ⅱｂ' WHEN 5 THEN 'Ⅲ' WHEN 6 THEN 'Ⅳ' END 眼底検査_キースワグナー分類_テキスト 
,CASE 眼底検査_シェイエ分類Ｈ WHEN 1 THEN '０' WHEN 2 THEN '１' WHEN 3 THEN '２' WHEN 4 THEN '３' WHEN 5 THEN '４' END 眼底検査_シェイエ分類Ｈ_テキスト 
,CASE 眼底検査_シェイエ分類Ｓ WHEN 1 THEN '０' WHEN 2 THEN '１' WHEN 3 THEN '２' WHEN 4 THEN '３' WHEN 5 THEN '４' END 眼底検査_シェイエ分類Ｓ_テキスト 
,CASE 眼底検査_ＳＣＯＴＴ分類 WHEN 1 THEN 'Ⅰ(ａ)' WHEN 2 THEN 'Ⅰ(ｂ)' WHEN 3 THEN 'Ⅱ' WHEN 4 THEN 'Ⅲ(ａ)' WHEN 5 THEN 'Ⅲ(ｂ)' WHEN 6 THEN 'Ⅳ' WHEN 7 THEN 'Ⅴ(ａ)' WHEN 8 THEN 'Ⅴ(ｂ)' WHEN 9 THEN 'Ⅵ' END 眼底検査_ＳＣＯＴＴ分類_テキスト 
,CASE 心電図所見の有無 WHEN 1 THEN '所見あり' WHEN 2 THEN '所見なし' END 心電図所見の有無_テキスト 
,CASE メタボリックシンドローム判定 WHEN 1 THEN '基準該当' WHEN 2 THEN '予備群該当' WHEN 3 THEN '非該当' WHEN 4 THEN '判定不能' END メタボリックシンドローム判定_テキスト 
,CASE 保健指導レベル WHEN 1 THEN '積極的支援' WHEN 2 THEN '動機付け支援' WHEN 3 THEN 'なし' WHEN 4 THEN '判定不能' END 保健指導レベル_テキスト 
,CASE WHEN 血液性状_乳び = 1 THEN '該当する' WHEN 血液性状_乳び IS NULL THEN '該当なし' END 血液性状_乳び_テキスト 
,CASE WHEN 血液性状_溶血 = 1 THEN '該当する' WHEN 血液性状_溶血 IS NULL THEN '該当なし' END 血液性状_溶血_テキスト 
,CASE WHEN 血液性状_凝集 = 1 THEN '該当する' WHEN 血液性状_凝集 IS NULL THEN '該当なし' END 血液性状_凝集_テキスト 

,CASE [１年間の体重変化] WHEN 1 THEN 'はい' WHEN 2 THEN 'いいえ' END [１年間の体重変化_テキスト] 
,case [咀嚼] when 1 then '何でも' when 2 then 'かみにくい' when 3 then 'ほとんどかめない' end [咀嚼_テキスト]    -- mm7
,CASE 食べ方１_早食い WHEN 1 THEN '速い' WHEN 2 THEN 'ふつう'  WHEN 3 THEN '遅い' END 食べ方１_早食い_テキスト 
,CASE 食べ方２_就寝前 WHEN 1 THEN 'はい' WHEN 2 THEN 'いいえ' END 食べ方２_就寝前_テキスト 
,CASE 食べ方３_夜食 WHEN 1 THEN 'はい' WHEN 2 THEN 'いいえ' END 食べ方３_夜食_テキスト 
,CASE [食べ方３_間食] WHEN 1 THEN '毎日' WHEN 2 THEN '時々' when 3 then 'ほとんど摂取しない'  END [食べ方３_間食_テキスト]   -- mm7
,CASE 食習慣 WHEN 1 THEN 'はい' WHEN 2 THEN 'いいえ' END 食習慣_テキスト 
,CASE 飲酒 WHEN 1 THEN '毎日' WHEN 2 THEN '時々' WHEN 3 THEN 'ほとんど飲まない' END 飲酒_テキスト 
,CASE 飲酒量 WHEN 1 THEN '１合未満' WHEN 2 THEN '１～２合未満' WHEN 3 THEN '２～３合未満' WHEN 4 THEN '３合以上' END 飲酒量_テキスト 
,CASE 睡眠 WHEN 1 THEN 'はい' WHEN 2 THEN 'いいえ' END 睡眠_テキスト 
,CASE 生活習慣の改善 WHEN 1 THEN '意志なし' WHEN 2 THEN '意志あり（６か月以内）' WHEN 3 THEN '意志あり（近いうち）' WHEN 4 THEN '取組済み（６か月未満）' WHEN 5 THEN '取組済み（６か月以上）' END 生活習慣の改善_テキスト 
,CASE 保健指導の意識 WHEN 1 THEN 'はい' WHEN 2 THEN 'いいえ' END 保健指導の意識_テキスト 
,CASE 自覚症状有無 WHEN 1 THEN 'はい' WHEN 2 THEN 'いいえ' END 自覚症状有無_テキスト 
,CASE 低出生有無 WHEN 1 THEN 'はい' WHEN 2 THEN 'いいえ' END 低出生有無_テキスト 
,CASE 蛋白尿有無 WHEN 1 THEN 'はい' WHEN 2 THEN 'いいえ' END 蛋白尿有無_テキスト 
,CASE 血尿有無 WHEN 1 THEN 'はい' WHEN 2 THEN 'いいえ' END 血尿有無_テキスト 
,CASE 腎臓奇形有無 WHEN 1 THEN 'はい' WHEN 2 THEN 'いいえ' END 腎臓奇形有無_テキスト 
,CASE [胃・十二指腸手術有無] WHEN 1 THEN 'はい' WHEN 2 THEN 'いいえ' END [胃・十二指腸手術有無_テキスト] 
,CASE 妊娠時_尿糖 WHEN 1 THEN 'はい' WHEN 2 THEN 'いいえ' END 妊娠時_尿糖_テキスト 
,CASE 妊娠時_高血圧 WHEN 1 THEN 'はい' WHEN 2 THEN 'いいえ' END 妊娠時_高血圧_テキスト 
,CASE 妊娠中 WHEN 1 THEN 'はい' WHEN 2 THEN 'いいえ' END 妊娠中_テキスト 
,CASE 生理中 WHEN 1 THEN 'はい' WHEN 2 THEN 'いいえ' END 生理中_テキスト 
,CASE [家族歴_（若）心筋梗塞・狭心症] WHEN 1 THEN 'はい' WHEN 2 THEN 'いいえ' END [家族歴_（若）心筋梗塞・狭心症_テキスト] 

-- mm7
,CASE [血清クレアチニン対象者] WHEN 0 THEN '詳細健診以外で実施' WHEN 1 THEN '検査結果による血清クレアチニン検査対象者' END [血清クレアチニン対象者_テキスト] 
,CASE [眼底検査対象者] WHEN 0 THEN '詳細健診以外で実施' WHEN 1 THEN '検査結果による眼底検査対象者' END [眼底検査対象者_テキスト] 
,CASE [心電図対象者]   WHEN 0 THEN '詳細健診以外で実施' WHEN 1 THEN '検査結果による心電図検査対象者' when 2 then '不整脈による心電図検査対象者' END [心電図対象者_テキスト] 
,CASE [初回面接実施] WHEN 1 THEN '健診当日に初回面接実施' END [初回面接実施_テキスト] 
,CASE [眼底検査_改変Ｄａｖｉｓ分類] WHEN 1 THEN '網膜症なし' WHEN 2 THEN '単純網膜症' when 3 then '増殖前網膜症' when 4 then '増殖網膜症' END [眼底検査_改変Ｄａｖｉｓ分類_テキスト] 
,CASE [判定結果Ａ] WHEN 1 THEN '基準該当' WHEN 2 THEN '予備群該当' when 3 then '非該当' when 4 then '判定不能' END [判定結果Ａ_テキスト] 
,CASE [判定結果Ｂ] WHEN 1 THEN '積極的支援' WHEN 2 THEN '動機づけ支援' when 3 then '情報提供' when 4 then '服薬のため情報提供' when 0 then '判定不能' END [判定結果Ｂ_テキスト] 
,{sql保健指導連携_テキスト列}
,case [医療との連携] when 1 then 'かかりつけ医と連携' when 2 then '個別に働きかけを実施' end [医療との連携_テキスト],
{sqlテキスト列}
-- mm7 end

,CASE 間歇性跛行有無 WHEN 1 THEN 'あり' WHEN 2 THEN 'なし' END 間歇性跛行有無_テキスト 
,CASE 頚部プラーク有無 WHEN 1 THEN 'あり' WHEN 2 THEN 'なし' END 頚部プラーク有無_テキスト 
,CASE 階層化_ステップ１ WHEN 1 THEN '腹囲' WHEN 2 THEN 'ＢＭＩ' WHEN 3 THEN 'その他' WHEN 4 THEN '判定不能' END 階層化_ステップ１_テキスト 
,CASE 階層化_ステップ２_血糖 WHEN 0 THEN 'なし' WHEN 1 THEN 'あり' END 階層化_ステップ２_血糖_テキスト 
,CASE 階層化_ステップ２_脂質 WHEN 0 THEN 'なし' WHEN 1 THEN 'あり' END 階層化_ステップ２_脂質_テキスト 
,CASE 階層化_ステップ２_血圧 WHEN 0 THEN 'なし' WHEN 1 THEN 'あり' END 階層化_ステップ２_血圧_テキスト 
,CASE 階層化_ステップ２_喫煙 WHEN 0 THEN 'なし' WHEN 1 THEN 'あり' END 階層化_ステップ２_喫煙_テキスト 
,CASE 階層化_ステップ３ WHEN 1 THEN '積極的支援' WHEN 2 THEN '動機付け支援' WHEN 3 THEN '情報提供' WHEN 4 THEN '判定不能' END 階層化_ステップ３_テキスト 
,CASE 階層化_ステップ４_前期高齢者 WHEN 0 THEN '非該当' WHEN 1 THEN '該当' END 階層化_ステップ４_前期高齢者_テキスト 
,CASE 階層化_ステップ４_治療中 WHEN 0 THEN '非該当' WHEN 1 THEN '該当' END 階層化_ステップ４_治療中_テキスト 
,CASE 階層化_判定値_血糖 WHEN 0 THEN '基準値以内' WHEN 1 THEN '保健指導値を超えている' WHEN 2 THEN '受診勧奨値を超えている' END 階層化_判定値_血糖_テキスト 
,CASE 階層化_判定値_血圧 WHEN 0 THEN '基準値以内' WHEN 1 THEN '保健指導値を超えている' WHEN 2 THEN '受診勧奨値を超えている' END 階層化_判定値_血圧_テキスト 
,CASE 階層化_判定値_脂質 WHEN 0 THEN '基準値以内' WHEN 1 THEN '保健指導値を超えている' WHEN 2 THEN '受診勧奨値を超えている' END 階層化_判定値_脂質_テキスト 
,CASE 階層化_判定値_肝機能 WHEN 0 THEN '基準値以内' WHEN 1 THEN '保健指導値を超えている' WHEN 2 THEN '受診勧奨値を超えている' END 階層化_判定値_肝機能_テキスト 
,CASE 階層化_判定値_貧血 WHEN 0 THEN '基準値以内' WHEN 1 THEN '保健指導値を超えている' WHEN 2 THEN '受診勧奨値を超えている' END 階層化_判定値_貧血_テキスト 
,CASE WHEN [ｅＧＦＲ] < 45 THEN 2 WHEN [ｅＧＦＲ] < 60 THEN 1 ELSE 0 END [階層化_判定値_腎機能]
,CASE WHEN [ｅＧＦＲ] < 45 THEN '受診勧奨値を超えている' WHEN [ｅＧＦＲ] < 60 THEN '保健指導値を超えている' ELSE '基準値以内' END [階層化_判定値_腎機能_テキスト]
,CASE 階層化_服薬で情報提供 WHEN 1 THEN '対象者' WHEN 2 THEN '非対象者' ELSE NULL END 階層化_服薬で情報提供_テキスト 
,CASE メタボ_内臓脂肪 WHEN -1 THEN '判定不能' WHEN 0 THEN 'なし' WHEN 1 THEN 'あり' END メタボ_内臓脂肪_テキスト 
,CASE メタボ_脂質 WHEN 0 THEN 'なし' WHEN 1 THEN 'あり' END メタボ_脂質_テキスト 
,CASE メタボ_血圧 WHEN 0 THEN 'なし' WHEN 1 THEN 'あり' END メタボ_血圧_テキスト 
,CASE メタボ_血糖 WHEN 0 THEN 'なし' WHEN 1 THEN 'あり' END メタボ_血糖_テキスト 
,CASE メタボ_腹囲のみ WHEN 0 THEN 'なし' WHEN 1 THEN 'メタボ_内臓脂肪のみ' END メタボ_腹囲のみ_テキスト 
,CASE [腎機能_腎専門医紹介] WHEN 1 THEN '該当' WHEN 2 THEN '非該当' when 3 then '要指導' when 9 then '判定不能' END [腎機能_腎専門医紹介_テキスト] 
,CASE 脳心血管_男性 WHEN 0 THEN 'なし' WHEN 1 THEN 'あり' END 脳心血管_男性_テキスト
,CASE 脳心血管_年齢 WHEN 0 THEN 'なし' WHEN 1 THEN 'あり' END 脳心血管_年齢_テキスト 
,CASE 脳心血管_喫煙 WHEN 0 THEN 'なし' WHEN 1 THEN 'あり' END 脳心血管_喫煙_テキスト 
,CASE 脳心血管_脂質異常症 WHEN 0 THEN 'なし' WHEN 1 THEN 'あり' END 脳心血管_脂質異常症_テキスト 
,CASE 脳心血管_肥満 WHEN 0 THEN 'なし' WHEN 1 THEN 'あり' END 脳心血管_肥満_テキスト 
,CASE 脳心血管_若年心血管病家族歴 WHEN 0 THEN 'なし' WHEN 1 THEN 'あり' END 脳心血管_若年心血管病家族歴_テキスト 
,CASE 脳心血管_メタボ WHEN 0 THEN 'なし' WHEN 1 THEN 'あり' END 脳心血管_メタボ_テキスト 
,CASE 脳心血管_糖尿病 WHEN 0 THEN 'なし' WHEN 1 THEN 'あり' END 脳心血管_糖尿病_テキスト 
,CASE 脳心血管_ＣＫＤ WHEN 0 THEN 'なし' WHEN 1 THEN 'あり' END 脳心血管_ＣＫＤ_テキスト 
,CASE when [脳心血管_臓器障害_脳] = 0 THEN 'なし' WHEN [脳心血管_臓器障害_脳] >= 1 THEN 'あり' END 脳心血管_臓器障害_脳_テキスト 
,CASE when [脳心血管_臓器障害_心臓] = 0 THEN 'なし' WHEN [脳心血管_臓器障害_心臓] >= 1 THEN 'あり' END 脳心血管_臓器障害_心臓_テキスト 
,CASE when [脳心血管_臓器障害_腎臓] = 0 THEN 'なし' WHEN [脳心血管_臓器障害_腎臓] >= 1 THEN 'あり' END 脳心血管_臓器障害_腎臓_テキスト 
,CASE 脳心血管_臓器障害_血管 WHEN 0 THEN 'なし' WHEN 1 THEN 'あり' END 脳心血管_臓器障害_血管_テキスト 
,CASE 脳心血管_臓器障害_眼底 WHEN 0 THEN 'なし' WHEN 1 THEN 'あり' END 脳心血管_臓器障害_眼底_テキスト 
,CASE 脳心血管_降圧目標値オーバー WHEN 0 THEN '判定不能' WHEN 1 THEN '該当' WHEN 2 THEN '非該当' END 脳心血管_降圧目標値オーバー_テキスト 
,CASE [昨年度_保健指導_実施時点コード] WHEN 1 THEN '開始時' WHEN 2 THEN '実績評価時' when 3 then '途中終了時' when 4 then 'その他' when 5 then '初回未完了' END [昨年度_保健指導_実施時点コード_テキスト] 
--TODO:後期高齢問診データのテキスト項目追加
,CASE [後期_健康状態] WHEN 1 THEN 'よい' WHEN 2 THEN 'まあよい' WHEN 3 THEN 'ふつう' WHEN 4 THEN 'あまりよくない'
 WHEN 5 THEN 'よくない' END [後期_健康状態_テキスト]
,CASE [後期_心の健康状態] WHEN 1 THEN '満足' WHEN 2 THEN 'やや満足' WHEN 3 THEN 'やや不満' WHEN 4 THEN '不満' 
 END [後期_心の健康状態_テキスト]
,CASE [後期_食習慣] WHEN 1 THEN 'はい' WHEN 2 THEN 'いいえ' END [後期_食習慣_テキスト]
,CASE [後期_口腔機能（咀嚼）] WHEN 1 THEN 'はい' WHEN 2 THEN 'いいえ' END [後期_口腔機能（咀嚼）_テキスト]
,CASE [後期_口腔機能（嚥下）] WHEN 1 THEN 'はい' WHEN 2 THEN 'いいえ' END [後期_口腔機能（嚥下）_テキスト]
,CASE [後期_体重変化] WHEN 1 THEN 'はい' WHEN 2 THEN 'いいえ' END [後期_体重変化_テキスト]
,CASE [後期_運動転倒（歩行速度）] WHEN 1 THEN 'はい' WHEN 2 THEN 'いいえ' END [後期_運動転倒（歩行速度）_テキスト]
,CASE [後期_運動転倒（転倒）] WHEN 1 THEN 'はい' WHEN 2 THEN 'いいえ' END [後期_運動転倒（転倒）_テキスト]
,CASE [後期_運動転倒（運動習慣）] WHEN 1 THEN 'はい' WHEN 2 THEN 'いいえ' END [後期_運動転倒（運動習慣）_テキスト]
,CASE [後期_認知機能（物忘れ）] WHEN 1 THEN 'はい' WHEN 2 THEN 'いいえ' END [後期_認知機能（物忘れ）_テキスト]
,CASE [後期_認知機能（年月日）] WHEN 1 THEN 'はい' WHEN 2 THEN 'いいえ' END [後期_認知機能（年月日）_テキスト]
,CASE [後期_喫煙] WHEN 1 THEN '吸っている' WHEN 2 THEN '吸っていない' WHEN 3 THEN 'やめた' END [後期_喫煙_テキスト]
,CASE [後期_社会参加（外出）] WHEN 1 THEN 'はい' WHEN 2 THEN 'いいえ' END [後期_社会参加（外出）_テキスト]
,CASE [後期_社会参加（付き合い）] WHEN 1 THEN 'はい' WHEN 2 THEN 'いいえ' END [後期_社会参加（付き合い）_テキスト]
,CASE [後期_ソーシャルサポート] WHEN 1 THEN 'はい' WHEN 2 THEN 'いいえ' END [後期_ソーシャルサポート_テキスト]
FROM [{table_健診}] as [kn] 
LEFT JOIN [{table_脈波}] as 脈波 ON [kn].健診_健診データ番号 = 脈波.脈波_健診データ番号 
LEFT JOIN [{table_頚部}] as 頚部 ON [kn].健診_健診データ番号 = 頚部.頚部_健診データ番号 
LEFT JOIN [{table_糖負荷}] as 糖負荷 ON [kn].健診_健診データ番号 = 糖負荷.糖負荷_健診データ番号 
LEFT JOIN [{table_判定結果}] as 判定結果 ON [kn].[健診_健診データ番号] = 判定結果.[判定結果_健診データ番号] 
LEFT JOIN [{table_保健指導連携}] as [ho] ON [kn].健診_健診データ番号 = ho.保健指導_健診データ番号 
LEFT JOIN [{table_疾病管理}] as [si] ON [kn].[健診_健診データ番号] = si.[疾病_健診データ番号] 
--TODO:後期高齢者問診データの結合
LEFT JOIN [{table_後期高齢問診データ}] as [高齢] ON [kn].[健診_健診データ番号] = [高齢].[後期_健診データ番号]
LEFT JOIN mm60_d{0:000}_マイデータ_001 as [マイデータ] ON [kn].健診_健診データ番号 = マイデータ.[マイ_健診データ番号] 
left outer join [{table_危険因子判定結果}] as [risk] on [kn].[健診_健診データ番号] = risk.[危険因子_健診データ番号]
left outer join [{table_重症化}] as [重症化] on [kn].[健診_健診データ番号] = [重症化].[重症化_健診データ番号]
left outer join [{table_気になる人}] as [bmk] on [kn].[健診_健診データ番号] = [bmk].[栞_健診データ番号]
left outer join [{table_ずっと気になる人}] as [bmk2] on [kn].[健診_健診データ番号] = [bmk2].[栞_健診データ番号]
";
                // Each key is emitted as an alias of its expression, for example [ｅＧＦＲ] as
                // [腎機能_ｅＧＦＲ], so older column names still resolve. 階層化_６－１０該当コード maps the letters
                // Ｋ through Ｐ onto 1 through 6, and anything else, NULL included, onto 7.
                // 危険因子_判定値合計 is the constant 0.
                Dictionary<String, String> dicMM6 = new Dictionary<string, string>
                {
                    ["階層化_６－１０該当"] = "[階層化_フローチャート]",
                    ["階層化_６－１０該当コード"] = @"case [階層化_フローチャート] 
                        when 'Ｋ' then 1
                        when 'Ｌ' then 2
                        when 'Ｍ' then 3 
                        when 'Ｎ' then 4
                        when 'Ｏ' then 5
                        when 'Ｐ' then 6
                        else 7
                        end
                        ",
                    ["ｎｏｎ－ＨＤＬ"] = "[ｎｏｎ－ＨＤＬコレステロール]",
                    ["尿中アルブミン"] = "[尿中アルブミンＣｒ補正値]",
                    ["腎機能_ｅＧＦＲ"] = "[ｅＧＦＲ]",
                    ["腎機能_昨年度ｅＧＦＲ"] = "[昨年度_ｅＧＦＲ]",
                    ["腎機能_ステージ_テキスト"] = "[腎機能_ステージ分類]",
                    ["保健指導_昨年度実施"] = "CASE [昨年度_保健指導_実施時点コード] WHEN 2 THEN 1 else 0 end",
                    ["保健指導_昨年度実施_テキスト"] = "CASE [昨年度_保健指導_実施時点コード] WHEN 2 THEN '実施あり' else '実施なし' END",
                    ["危険因子_判定値合計"] = "0",
                    ["保健指導_開始日"] =  "保健指導_初回_実施日",
                    ["保健指導_実施者"]  = "保健指導_初回_実施者氏名",
                    ["保健指導_終了日"]   =  "保健指導_評価_実施日",
                    ["保健指導_６か月後_腹囲"] = "保健指導_評価_腹囲",
                    ["保健指導_６か月後_体重"] = "保健指導_評価_体重",
                    ["保健指導_６か月後_収縮期血圧"] = "保健指導_評価_収縮期血圧",
                    ["保健指導_６か月後_拡張期血圧"] = "保健指導_評価_拡張期血圧",
                };

                // Puts "as [key]" after each expression and joins the items with a comma and a
                // newline. There is no leading comma because {sqlＭＭ６互換性} follows one in the view
                // text.
                String sql互換性 = String.Join(",\n",dicMM6.Select(kv => kv.Value + " as [" + kv.Key + "]").ToArray());

                // 重症化_因子数 adds the six 重症化 flags through isnull, so each set flag counts 1 and
                // NULL counts 0. Three set flags give 3, and a checkup with no 重症化 row gives 0.
                Dictionary<String, String> dic計算列 = new Dictionary<string, string>();
                // 重症化予防と重複
                dic計算列["重症化_因子数"] = @"
                        isnull([重症化_メタボ], 0) + isnull([重症化_血圧], 0) + isnull([重症化_血糖], 0) 
                        + isnull([重症化_脂質], 0) + isnull([重症化_心電図], 0) +isnull([重症化_腎臓], 0)";

                // 2018年血糖透析の変更
                dic計算列["血糖食後空腹区分"] = @"
case
when [年度] >= 2018 then
    case
    when [採血時間(食後)] = 2 then '空腹'
    when [採血時間(食後)] = 3 then '食後3.5'
    when [採血時間(食後)] = 4 then '食直後'
    end
else
    case
    when [採血時間(食後)] = 2 then '空腹'
    when [採血時間(食後)] = 1 then '食後'
    when [空腹時血糖] > 0 then '空腹'
    when [随時血糖] > 0 then '食後'
    end
end";
                // In 血糖食後空腹区分, years at or after the threshold decode only codes 2, 3 and 4.
                // Earlier years try codes 2 and 1 first, then a positive 空腹時血糖 gives 空腹 before a
                // positive 随時血糖 gives 食後. An earlier record with no code and 空腹時血糖 95 reads 空腹,
                // while a later record with code 1 reads NULL.
                String sql計算列 = String.Join(",\n", dic計算列.Select(kv => kv.Value + " as [" + kv.Key + "]").ToArray());

                // Neither block contains braces, so neither one interferes with the String.Format
                // call that runs later.
                sql = sql.Replace("{sqlＭＭ６互換性}", sql互換性).Replace("{sql計算列}", sql計算列);

                // dic1 to dic4 are label maps shared by several columns below. dic4 gives the
                // urine columns their scale, from code 1 for － up to code 8 for ＋＋＋＋＋＋.
                var dic1 = new Dictionary<int, String>
                {
                    [1] = "所見あり",
                    [2] = "所見なし"
                };
                var dic2 = new Dictionary<int, String>
                {
                    [1] = "はい",
                    [2] = "いいえ"
                };
                var dic3 = new Dictionary<int, String>
                {
                    [1] = "服薬あり",
                    [2] = "服薬なし"
                };
                var dic4 = new Dictionary<int, String>
                {
                    [1] = "－",
                    [2] = "±",
                    [3] = "＋",
                    [4] = "＋＋",
                    [5] = "＋＋＋",
                    [6] = "＋＋＋＋",
                    [7] = "＋＋＋＋＋",
                    [8] = "＋＋＋＋＋＋",
                };

                // These checkup columns are turned into _テキスト columns by mmUtils.mmSqlテキスト列. This
                // local map is separate from the static map of the same name in 保健指導連携.
                var diマスタデータ = new Dictionary<string, Dictionary<int, string>>
                {
                    ["尿蛋白"] = dic4,
                    ["尿潜血"] = dic4,
                    ["尿糖"] = dic4,
                    ["尿ウロビリ"] = dic4,

                    ["支援相当該当区分"] = new Dictionary<int,string> { [0] = "対象外", [1] = "動機付け支援相当該当" },
                    ["聴力右１０００Ｈｚ"] = dic1,
                    ["聴力右４０００Ｈｚ"] = dic1,
                    ["聴力左１０００Ｈｚ"] = dic1,
                    ["聴力左４０００Ｈｚ"] = dic1,
                    ["聴力検査方法"] = new Dictionary<int,string> { [1] = "オージオメトリー", [2] = "その他"},
                    ["胸部Ｘ線検査方法"] = new Dictionary<int,string>{ [1] = "直接", [2] = "間接"},
                    ["喀痰細胞診検査"] = new Dictionary<int,string> { [1] = "Ａ",[2] = "Ｂ",[3] = "Ｃ",[4] = "Ｄ",[5] = "Ｅ"},

                    ["服薬１_血圧"] = dic3,
                    ["服薬２_血糖"] = dic3,
                    ["服薬３_脂質"] = dic3,
                    ["既往歴１_脳血管"] = dic2,
                    ["既往歴２_心血管"] = dic2,
                    ["既往歴３_腎不全"] = dic2,
                    ["貧血"] = dic2,
                    ["喫煙"] = dic2,
                    ["２０歳からの体重変化"] = dic2,
                    ["３０分以上の運動習慣"] = dic2,
                    ["歩行または身体活動"] = dic2,
                    ["歩行速度"] = dic2,
                    ["採血時間(食後)"] = new Dictionary<int, string>
                    { [1] = "食後10時間未満",
                      [2] = "食後10時間以上",
                      [3] = "食後3.5時間以上",
                      [4] = "食後3.5時間未満"
                    },
                    ["眼底検査_ＷｏｎｇＭｉｔｃｈｅｌｌ分類"] = new Dictionary<int, string> { [1] = "所見なし", [2] = "軽度", [3] = "中等度", [4] = "重度" },
                    ["情報提供の方法"] = new Dictionary<int, string>{ [1] = "情報提供", [2] = "対面説明", [3] = "情報提供と対面説明" },
                };
                // In the view text, {sqlテキスト列} follows a trailing comma, and {sql保健指導連携_テキスト列}
                // follows a leading one.
                String sqlテキスト列 = mmUtils.mmSqlテキスト列(diマスタデータ);
                sql = sql.Replace("{sqlテキスト列}", sqlテキスト列)
                    .Replace("{sql保健指導連携_テキスト列}", mmTable団体_保健指導連携.mmSqlテキスト列());

                // 気になる人　ずっと気になる人
                mm50simple.mm団体 dn = mm50simple.団体一覧.get団体(this.mm団体ID);
                // Runs only when this 団体's person-identifying column list is not empty brackets.
                // The bracketed ずっと気になる人 token, brackets included, is then replaced by the derived
                // table from getずっと健診データ番号. That table spreads each flag to every checkup of the
                // same person. This happens before mmSqlReplace, so the tokens inside the derived
                // table are still present when mmSqlReplace runs.
                if (!mm個人識別.sql列名(dn, "").Equals("[]"))
                {
                    // ずっと（[mm40_dnnn_健診データ]）　旧ビュー「栞B（[mm10_dnnn_栞B]）」の結合結果
                    sql = sql.Replace("[{table_ずっと気になる人}]", getずっと健診データ番号(dn));
                }

                // String.Format must run after mmSqlReplace, because any {name} token still in the
                // text makes Format throw FormatException. Format fills {0:000} in the マイデータ join
                // with the padded ID.
                sql = mmSqlReplace(sql, mm団体ID);
                sql = String.Format(sql, mm団体ID);

                {
                    // Swaps this view's own name for the core name, so the statement executed here
                    // creates mm10_dNNN_共通_core_v instead of the wrapper.
                    var core_name = mmView団体_共通_core.getTableName(this.mm団体ID);
                    sql = sql.Replace(this.tableName, core_name);
                    // An existing core view is dropped first, because create view fails when the
                    // name is already taken.
                    if (mm40Database.ExistTable(core_name))
                    {
                        mm40Database.doSqlExec("drop view " + core_name);
                    }
                    // The core view is created now, before returning, because the wrapper SQL from
                    // join経年table selects from it and joins it to itself.
                    mm40Database.doSqlExec(sql);

                    // The wrapper SQL is returned, not executed, and it creates the view under
                    // this class's own name.
                    return join経年table(core_name);
                }

            }


            /// <summary>
            /// Builds the SQL for a view over the core view. For each row of this 団体's 経年 table, in
            /// 経年_表示順 order, it adds a column taken from the same person's checkup in a year offset
            /// from the current row's 年度. Each distinct offset gets one self-join, and items that
            /// share an offset reuse it.
            /// </summary>
            private String join経年table(string core)
            {
                String sql = @"
create view [{table_name}] AS 
select v.* 
{sel経年}
from [{core}] as [v]
{left経年}
";
                String sel経年 = string.Empty;
                var left経年 = string.Empty;
                mm50simple.mm団体 dn = mm50simple.団体一覧.get団体(this.mm団体ID);
                // Records the aliases that already have a join, so a second item with the same
                // offset adds only a column.
                List<string> dic = new List<string>();
                string sql_cols = @"select 経年_表示年, 経年_項目名 from {table_経年} order by 経年_表示順";
                sql_cols = sql_cols.Replace("{table_経年}", mmTables団体その他.mmTable団体_その他_経年.getTableName(this.mm団体ID));
                // Queries the database while the SQL is being built, so the 経年 table must exist
                // and hold its rows before this view is generated.
                var dt = mm40Database.doSqlQuery(sql_cols);
                foreach (DataRow dr in dt.Rows)
                {
                    var newColName = dr.Field<String>("経年_項目名");
                    // A positive 経年_表示年 gives the alias +N and the label 後. Zero or a negative
                    // value gives -N and 前, so 0 becomes -0 and 0年前. A NULL 経年_表示年 makes
                    // Field<Int32> throw.
                    var isPlus = (Math.Sign(dr.Field<Int32>("経年_表示年")) > 0);
                    var year = Math.Abs(dr.Field<Int32>("経年_表示年"));
                    var alias = isPlus ? "+" + year.ToString() : "-" + year.ToString();
                    // For 表示年 -1 and 項目名 体重, this appends ,[v-1].[体重] as [1年前_体重]. The item name
                    // must be a column of the core view.
                    sel経年 += String.Format(@",[{0}].[{1}] as [{2}年{3}_{1}]", "v" + alias, newColName, year, isPlus ? "後" : "前") + Environment.NewLine;
                    if (!dic.Contains(alias))
                    {
                        dic.Add(alias);
                        // The alias text doubles as the year arithmetic. For -1 the join reads
                        // [v-1].[年度] = [v].[年度] -1, and for +2 it reads [v+2].[年度] = [v].[年度] +2.
                        // {{core}} is an escaped brace pair that String.Format turns into {core},
                        // which the Replace below fills. The {0} in the person-key condition is
                        // filled with the alias name. Only rows with 健診回数 1 in the other year are
                        // joined.
                        left経年 += String.Format(@"left outer join [{{core}}] as [{0}] on {1} and [{0}].[年度] = [v].[年度] {2} and [{0}].[健診回数] = 1",
                                                  "v" + alias, string.Format(mm個人識別.sqlOn個人識別キー(dn, "[v]", "[{0}]"), "v" + alias), alias) + Environment.NewLine;
                    }
                }

                sql = sql.Replace("{sel経年}", sel経年);
                sql = sql.Replace("{left経年}", left経年);
                // {core} is replaced once after the loop, which covers every join, and the outer
                // view then takes this class's own name.
                sql = sql.Replace("{core}", core);

                sql = sql.Replace("{table_name}", getTableName(mm団体ID));
                return sql;
            }

            /// <summary>
            /// Returns a parenthesised derived table, not a table name. For each flagged row, it
            /// takes the marked checkup's person-identifying columns and joins back to every
            /// checkup with the same key, so each of that person's checkup numbers carries the
            /// flag. The {table_健診} and {table_ずっと気になる人} tokens are left in the text.
            /// </summary>
            private String getずっと健診データ番号(mm団体 dn)
            {
                var sql = @"
(
    select [健診_健診データ番号] as [栞_健診データ番号],[栞_フラグ]
    from [{table_健診}] as [健診]
    inner join 
    (
        select {select_個人識別}, [栞B].[栞_フラグ]
        from [{table_健診}] as [健診] 
        inner join [{table_ずっと気になる人}] as [栞B] 
            on [健診].[健診_健診データ番号] = [栞B].[栞_健診データ番号]
    ) as [栞B]
    on {on_個人識別}
)
";
                // sql列名 with an empty prefix supplies the inner select list. sqlOn個人識別キー supplies
                // the join condition between the inner [栞B] and the outer [健診].
                sql = sql.Replace("{select_個人識別}", mm個人識別.sql列名(dn, ""));
                sql = sql.Replace("{on_個人識別}", mm個人識別.sqlOn個人識別キー(dn, "[栞B]", "[健診]"));
                return sql;

            }
        }

        /// <summary>
        /// Carries only its name, because mmView団体_共通 creates the core view itself and points its
        /// own statement at this name.
        /// </summary>
        internal class mmView団体_共通_core : mmView団体
        {
            internal static String getTableName(int dnID)
            {
                return String.Format("mm10_d{0:000}_共通_core_v", dnID);
            }
            internal mmView団体_共通_core(int dnID)
            {
                this.mm団体ID = dnID;
                this.tableName = getTableName(dnID);
            }
        }

        /// <summary>
        /// A report view over 共通_v that adds NULL columns under 既往歴_, 治療中_, 服薬中_ and 家族歴_ names, so
        /// a query naming them gets NULL instead of an error. 共通_v must exist before this view is
        /// created.
        /// </summary>
        internal class mmView団体_帳票 : mmView団体
        {
            internal static String getTableName(int dnID)
            {
                return String.Format("mm40_d{0:000}_帳票_v", dnID);
            }
            internal mmView団体_帳票(int dnID)
            {
                this.mm団体ID = dnID;
                this.tableName = getTableName(dnID);
            }
            override internal String mmGetSqlCreate()
            {
                // The view name and its source are written with {0:000} directly instead of with
                // {table_name}.
                string sql = @"
create view [mm40_d{0:000}_帳票_v] AS 
SELECT *
,null as [既往歴_糖尿病]
,null as [既往歴_高血圧症]
,null as [既往歴_脂質異常症]
,null as [既往歴_脳卒中]
,null as [既往歴_心臓病]
,null as [既往歴_腎臓病]
,null as [既往歴_急性腎不全]
,null as [既往歴_閉塞性動脈硬化]
,null as [既往歴_腎・尿路結石]
,null as [既往歴_痛風関節炎]
,null as [既往歴_痛風]
,null as [既往歴_高尿酸血症]
,null as [既往歴_肝臓病]
,null as [既往歴_高中性脂肪血症]
,null as [既往歴_低ＨＤＬコレステロール血症]
,null as [既往歴_高ＬＤＬコレステロール血症]
,null as [既往歴_高コレステロール血症]
,null as [既往歴_脳梗塞]
,null as [既往歴_脳出血]
,null as [既往歴_無症候性脳血管疾患]
,null as [既往歴_一過性脳虚血発作]
,null as [既往歴_心筋梗塞・狭心症]
,null as [既往歴_心不全]
,null as [既往歴_大動脈解離]
,null as [既往歴_貧血]
,null as [既往歴_認知機能障害]
,null as [既往歴_精神疾患]
,null as [既往歴_その他]
,null as [治療中_糖尿病]
,null as [治療中_高血圧症]
,null as [治療中_脂質異常症]
,null as [治療中_脳卒中]
,null as [治療中_心臓病]
,null as [治療中_腎臓病]
,null as [治療中_急性腎不全]
,null as [治療中_閉塞性動脈硬化]
,null as [治療中_腎・尿路結石]
,null as [治療中_痛風関節炎]
,null as [治療中_痛風]
,null as [治療中_高尿酸血症]
,null as [治療中_肝臓病]
,null as [治療中_高中性脂肪血症]
,null as [治療中_低ＨＤＬコレステロール血症]
,null as [治療中_高ＬＤＬコレステロール血症]
,null as [治療中_高コレステロール血症]
,null as [治療中_脳梗塞]
,null as [治療中_脳出血]
,null as [治療中_無症候性脳血管疾患]
,null as [治療中_一過性脳虚血発作]
,null as [治療中_心筋梗塞・狭心症]
,null as [治療中_心不全]
,null as [治療中_大動脈解離]
,null as [治療中_貧血]
,null as [治療中_認知機能障害]
,null as [治療中_精神疾患]
,null as [治療中_人工透析]
,null as [治療中_その他]
,null as [服薬中_糖尿病]
,null as [服薬中_インスリン]
,null as [服薬中_高血圧症]
,null as [服薬中_脂質異常症]
,null as [服薬中_脳卒中]
,null as [服薬中_心臓病]
,null as [服薬中_腎臓病]
,null as [服薬中_急性腎不全]
,null as [服薬中_閉塞性動脈硬化]
,null as [服薬中_腎・尿路結石]
,null as [服薬中_痛風関節炎]
,null as [服薬中_痛風]
,null as [服薬中_高尿酸血症]
,null as [服薬中_肝臓病]
,null as [服薬中_高中性脂肪血症]
,null as [服薬中_低ＨＤＬコレステロール血症]
,null as [服薬中_高ＬＤＬコレステロール血症]
,null as [服薬中_高コレステロール血症]
,null as [服薬中_脳梗塞]
,null as [服薬中_脳出血]
,null as [服薬中_無症候性脳血管疾患]
,null as [服薬中_一過性脳虚血発作]
,null as [服薬中_心筋梗塞・狭心症]
,null as [服薬中_心不全]
,null as [服薬中_大動脈解離]
,null as [服薬中_貧血]
,null as [服薬中_認知機能障害]
,null as [服薬中_精神疾患]
,null as [服薬中_その他]
,null as [家族歴_糖尿病]
,null as [家族歴_高血圧症]
,null as [家族歴_脂質異常症]
,null as [家族歴_脳卒中]
,null as [家族歴_心臓病]
,null as [家族歴_腎臓病]
,null as [家族歴_急性腎不全]
,null as [家族歴_閉塞性動脈硬化]
,null as [家族歴_腎・尿路結石]
,null as [家族歴_痛風関節炎]
,null as [家族歴_痛風]
,null as [家族歴_高尿酸血症]
,null as [家族歴_肝臓病]
,null as [家族歴_高中性脂肪血症]
,null as [家族歴_低ＨＤＬコレステロール血症]
,null as [家族歴_高ＬＤＬコレステロール血症]
,null as [家族歴_高コレステロール血症]
,null as [家族歴_脳梗塞]
,null as [家族歴_脳出血]
,null as [家族歴_無症候性脳血管疾患]
,null as [家族歴_一過性脳虚血発作]
,null as [家族歴_心筋梗塞・狭心症]
,null as [家族歴_心不全]
,null as [家族歴_大動脈解離]
,null as [家族歴_貧血]
,null as [家族歴_認知機能障害]
,null as [家族歴_精神疾患]
FROM [mm40_d{0:000}_共通_v]
";
                sql = mmSqlReplace(sql, mm団体ID);
                // Fills both {0:000} items with the padded ID. This runs after mmSqlReplace, so no
                // named token is left to break the format.
                sql = String.Format(sql, this.mm団体ID);
                return sql;
            }
        }

        /// <summary>
        /// The view SQL comes from mm判定Utils and is returned unexecuted after mmSqlReplace. The 共通
        /// view has a join on the 危険因子判定結果 table placeholder.
        /// </summary>
        internal class mmView団体_危険因子判定結果 : mmView団体
        {
            internal static String getTableName(int dnID)
            {
                return String.Format("mm70_d{0:000}_危険因子判定結果_v", dnID);
            }
            internal mmView団体_危険因子判定結果(int dnID)
            {
                this.mm団体ID = dnID;
                this.tableName = getTableName(dnID);
                // Sets doDrop to false, in the same way as mmView団体_重症化予防.
                doDrop = false;
            }
            override internal String mmGetSqlCreate()
            {
                var sql = mm70Plg判定.mm判定Utils.getSqlCreateView危険因子判定結果();
                sql = mmSqlReplace(sql, mm団体ID);
                return sql;
            }
        }

        /// <summary>
        /// Produces one row per checkup with six 重症化 flags. Each flag is 1 or NULL, because no CASE
        /// has an else. The 共通 view adds them up into 重症化_因子数.
        /// </summary>
        internal class mmView団体_重症化予防 : mmView団体
        {
            internal static String getTableName(int dnID)
            {
                return String.Format("mm60_d{0:000}_重症化A_v", dnID);
            }
            internal mmView団体_重症化予防(int dnID)
            {
                this.mm団体ID = dnID;
                this.tableName = getTableName(dnID);
                doDrop = false;
            }
            override internal String mmGetSqlCreate()
            {
                // A flag is set for [メタボ_内臓脂肪] 1 with two or more [メタボ_危険因子数], [血圧_分類コード] 5 or
                // more, HbA1c NGSP at least 7.0 with 服薬２_血糖 1 or at least 6.5 with 2, LDL 180 or
                // 中性脂肪 300 and over, 心房細動 in any 心電図所見, and 腎専門医紹介 1. For HbA1c 6.8, 服薬２_血糖 2
                // gives 1 while 1 gives NULL. Unprefixed names must be unique across kn and jg, or
                // SQL Server reports them as ambiguous.
                var sql = @"
create view [{table_name}]
as
select
    [健診_健診データ番号] as [重症化_健診データ番号],
    case when [メタボ_内臓脂肪] = 1 and [メタボ_危険因子数] >= 2 then 1 end [重症化_メタボ],
    case when [血圧_分類コード] >= 5 then 1 end [重症化_血圧],
    case when ([ＨｂＡ１ｃ_ＮＧＳＰ] >= 7.0 and [服薬２_血糖] = 1) or ([ＨｂＡ１ｃ_ＮＧＳＰ] >= 6.5 and [服薬２_血糖] = 2) then 1 end [重症化_血糖],
    case when [LDLコレステロール] >= 180 or [中性脂肪] >= 300 then 1 end [重症化_脂質],
    case when ([心電図所見１] like '%心房細動%' or [心電図所見２] like '%心房細動%' or [心電図所見３] like '%心房細動%') then 1 end [重症化_心電図],
    case when [腎機能_腎専門医紹介] = 1 then 1 end [重症化_腎臓]
   from
   [{table_健診}] kn
   left outer join [{table_判定結果}] jg on kn.[健診_健診データ番号] = jg.[判定結果_健診データ番号]
";
                // Only mmSqlReplace is applied. The text has no {0} format item, so String.Format
                // is not called.
                sql = mmSqlReplace(sql, mm団体ID);
                return sql;
            }
        }


    }
}
