/*
 * Builds the SQL script text that creates the guidance schema and returns it to callers as
 * dictionaries keyed by the name of the object each script creates. There are three kinds of
 * script: shared lookup and master tables with their seed rows, per-団体 tables and views, and one
 * scalar function. Per-団体 scripts are templates. They carry {0:000} placeholders and named tokens
 * such as {table_健診}, which sqlCreate団体Tables and sqlCreate団体Views fill from an integer id. No
 * method here runs any SQL. The dictionaries impose no execution order, so callers must run
 * scripts in dependency order. The foreign keys need 保健指導C before 明細C, and 明細C before 目標C, 初回分割
 * and 更新日時. Tables must exist before the views that read them.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace mm50Tables
{
    static class mmTables保健指導
    {
        /// <summary>
        /// Scripts in the 共通 region create one shared copy of each object, while the 団体 region
        /// templates are expanded once per 団体 id; the nested classes near the end expose two shared
        /// views through mmTables共通.mmTable共通.
        /// </summary>
        internal static class mm40Tables
        {
            #region 共通
            /// <summary>
            /// 保険指導レベルD用マスター
            /// </summary>
            const string sql_mm40_optHg_m保健指導レベルD = @"
create table mm40_optHg_m保健指導レベルD (
 id int ,
 title nvarchar(30),
 dummy int,
 primary key(id)
);
insert into mm40_optHg_m保健指導レベルD (id,title) values(2,'動機づけ支援');
insert into mm40_optHg_m保健指導レベルD (id,title) values(1,'積極的支援');
insert into mm40_optHg_m保健指導レベルD (id,title) values(3,'情報提供');
insert into mm40_optHg_m保健指導レベルD (id,title) values(10,'情報提供（治受）');
insert into mm40_optHg_m保健指導レベルD (id,title) values(11,'情報提供（治○）');
insert into mm40_optHg_m保健指導レベルD (id,title) values(12,'情報提供（○受）');
insert into mm40_optHg_m保健指導レベルD (id,title) values(13,'情報提供（○○）');
insert into mm40_optHg_m保健指導レベルD (id,title) values(4,'判定不能');
";
            /// <summary>
            /// The inserts give no column list, so each values tuple must follow the declared order
            /// ID, title, 種別. 種別 'A' or 'B' is what 保健指導一覧_v reads to split points into ポＡ and ポＢ.
            /// </summary>
            const string sql_mm40_optHg_m支援形態
                = @"
 create table mm40_optHg_m支援形態 (
 ID int ,
 title nvarchar(10),
 種別 varchar(1),
 primary key (id)
 );
insert into mm40_optHg_m支援形態 values(1,'個別支援A','A');
insert into mm40_optHg_m支援形態 values(2,'個別支援B','B');
insert into mm40_optHg_m支援形態 values(3,'グループ支援','A');
insert into mm40_optHg_m支援形態 values(4,'電話支援A','A');
insert into mm40_optHg_m支援形態 values(5,'電話支援B','B');
insert into mm40_optHg_m支援形態 values(6,'電子メール支援A','A');
insert into mm40_optHg_m支援形態 values(7,'電子メール支援B','B');
";

            /// <summary>
            /// The inserts here also depend on column position: the first value goes to 行動変容ステージ_id
            /// and the second to 行動変容ステージ_title.
            /// </summary>
            const string sql_mm40_optHg_m行動変容ステージ = @"
create table mm40_optHg_m行動変容ステージ (
 行動変容ステージ_id int ,
 行動変容ステージ_title nvarchar(30),
 primary key(行動変容ステージ_id)
);
insert into mm40_optHg_m行動変容ステージ values(1,'意志なし');
insert into mm40_optHg_m行動変容ステージ values(2,'意志あり（６ヶ月以内）');
insert into mm40_optHg_m行動変容ステージ values(3,'意志あり（近いうち）');
insert into mm40_optHg_m行動変容ステージ values(4,'取組済み（６ヶ月未満）');
insert into mm40_optHg_m行動変容ステージ values(5,'取組済み（６ヶ月以上）');
";

            /// <summary>
            /// Views in this file treat 種別 ids as fixed codes. 保健指導一覧_v takes 1 as the
            /// first-interview date, 3 as the middle date, and 4 or 5 as the final values.
            /// コース支援形態_v counts only 2, 3 and 4.
            /// </summary>
            const string sql_mm40_optHg_m保健指導種別 = @"
create table mm40_optHg_m保健指導種別 (
 id int,
 title nvarchar(20),
 dummy int,
 primary key(id)
 );
insert into mm40_optHg_m保健指導種別 (id,title) values(1, '初回面接');
insert into mm40_optHg_m保健指導種別 (id,title) values(2, '継続的支援');
insert into mm40_optHg_m保健指導種別 (id,title) values(3, '継続的支援（中間評価）');
insert into mm40_optHg_m保健指導種別 (id,title) values(4, '継続的支援（最終評価）');
insert into mm40_optHg_m保健指導種別 (id,title) values(5, '最終評価の確認');
";
            /// <summary>
            /// Ids are 1 to 8 with no gaps; 保健指導途中終了.中断事由 is an int column that can hold these ids.
            /// </summary>
            const string sql_mm40_optHg_m中断事由 = @"
create table mm40_optHg_m中断事由 (
 id int,
 title nvarchar(20),
 primary key(id)
);
insert into mm40_optHg_m中断事由 (id,title) values(1, '服薬開始');
insert into mm40_optHg_m中断事由 (id,title) values(2, '他で利用済');
insert into mm40_optHg_m中断事由 (id,title) values(3, '所在不明');
insert into mm40_optHg_m中断事由 (id,title) values(4, '脱落認定');
insert into mm40_optHg_m中断事由 (id,title) values(5, '資格喪失');
insert into mm40_optHg_m中断事由 (id,title) values(6, '除外対象者');
insert into mm40_optHg_m中断事由 (id,title) values(7, '自己都合');
insert into mm40_optHg_m中断事由 (id,title) values(8, 'その他');
";

            /// <summary>
            /// The sample rows in mm40_optHg_実施者 use 種別 values 1, 2 and 3, which are ids defined
            /// here.
            /// </summary>
            const string sql_mm40_optHg_m職種 = @"
create table mm40_optHg_m職種 (
 id int,
 title nvarchar(10),
 primary key(id)
);
insert into mm40_optHg_m職種 (id,title) values(1, '医師')
insert into mm40_optHg_m職種 (id,title) values(2, '保健師')
insert into mm40_optHg_m職種 (id,title) values(3, '管理栄養士')
insert into mm40_optHg_m職種 (id,title) values(4, 'その他')
";

            /// <summary>
            /// mm40_optHg_m保健指導区分_v reads this table and gives ids 1 to 4 a one-character 頭文字. Any
            /// other id added here would show a NULL 頭文字 in that view.
            /// </summary>
            const string sql_mm40_optHg_m保健指導区分 = @"
create table mm40_optHg_m保健指導区分 (
 id int,
 title nvarchar(10),
 primary key(id)
);
insert into mm40_optHg_m保健指導区分 (id,title) values(1, '積極的支援')
insert into mm40_optHg_m保健指導区分 (id,title) values(2, '動機づけ支援')
insert into mm40_optHg_m保健指導区分 (id,title) values(3, '動機付け支援相当')
insert into mm40_optHg_m保健指導区分 (id,title) values(4, 'モデル実施')
";

            /// <summary>
            /// Age bands run contiguously from 1 to 999 with no gaps (1–2, 3–5, … 50–69, 70–999),
            /// and each band has one row for 性別 1 and one for 性別 2. For example, age 35 with 性別 1
            /// falls in the 30–49 band, whose 代謝量 is 22.3.
            /// </summary>
            const string sql_mm40_m_基礎代謝量 = @"
create table mm40_m_基礎代謝量 (年齢１ int,年齢２ int,性別 int,代謝量 float);
insert into mm40_m_基礎代謝量 values( 1, 2,1, 61);
insert into mm40_m_基礎代謝量 values( 1, 2,2, 59.7);
insert into mm40_m_基礎代謝量 values( 3, 5,1, 54.8);
insert into mm40_m_基礎代謝量 values( 3, 5,2, 52.2);
insert into mm40_m_基礎代謝量 values( 6, 7,1, 44.3);
insert into mm40_m_基礎代謝量 values( 6, 7,2, 41.9);
insert into mm40_m_基礎代謝量 values( 8, 9,1, 40.8);
insert into mm40_m_基礎代謝量 values( 8, 9,2, 38.3);
insert into mm40_m_基礎代謝量 values(10,11,1, 37.4);
insert into mm40_m_基礎代謝量 values(10,11,2, 34.8);
insert into mm40_m_基礎代謝量 values(12,14,1, 31);
insert into mm40_m_基礎代謝量 values(12,14,2, 29.6);
insert into mm40_m_基礎代謝量 values(15,17,1, 27);
insert into mm40_m_基礎代謝量 values(15,17,2, 25.3);
insert into mm40_m_基礎代謝量 values(18,29,1, 24);
insert into mm40_m_基礎代謝量 values(18,29,2, 23.6);
insert into mm40_m_基礎代謝量 values(30,49,1, 22.3);
insert into mm40_m_基礎代謝量 values(30,49,2, 21.7);
insert into mm40_m_基礎代謝量 values(50,69,1, 21.5);
insert into mm40_m_基礎代謝量 values(50,69,2, 20.7);
insert into mm40_m_基礎代謝量 values(70,999,1,21.5);
insert into mm40_m_基礎代謝量 values(70,999,2,20.7);
";
            /// <summary>
            /// [mm40_optHg_実施者]
            /// </summary>
            const string sql_mm40_optHg_実施者 = @"
 create table mm40_optHg_実施者 (
 id int IDENTITY,
 氏名 nvarchar(20),
 種別 int,
 指導機関ID bigint,
 非表示 int,
 dummy int,
 primary key(id)
 );
insert into mm40_optHg_実施者 (氏名,種別,指導機関ID) values('サンプル保健師' ,2,NULL);
insert into mm40_optHg_実施者 (氏名,種別,指導機関ID) values('サンプル管理栄養士' ,3,NULL);
insert into mm40_optHg_実施者 (氏名,種別,指導機関ID) values('サンプル医師' ,1,NULL);
";
            /// <summary>
            /// [mm40_optHg_指導機関]
            /// </summary>
            const string sql_mm40_optHg_指導機関 = @"
create table mm40_optHg_指導機関 (
 id int IDENTITY,
 番号 bigint,
 title nvarchar(40),
 primary key(id),
 UNIQUE (番号)
);
insert into mm40_optHg_指導機関 (番号,title) values(9909999990, 'サンプル保険指導機関');
";
            /// <summary>
            /// [mm40_optHg_コース見出し]
            /// </summary>
            const string sql_mm40_optHg_コース見出し = @"
create table mm40_optHg_コース見出し (
 id int IDENTITY,
 コース名 nvarchar(50),
 説明 nvarchar(200),
 ポイントＡ int not null default 0,
 ポイントＢ int not null default 0,
 SYS_dummy int,
 primary key (ID)
);
insert into  mm40_optHg_コース見出し (コース名,説明,ポイントＡ,ポイントＢ) values('サンプルコース１','個別支援を中心とした例',160,20);
insert into  mm40_optHg_コース見出し (コース名,説明,ポイントＡ,ポイントＢ) values('サンプルコース２','個別支援と電話を組み合わせた例',160,20);
";
            /// <summary>
            /// The detail rows hard-code コースID 1 and 2. They therefore need the コース見出し script to
            /// have run first on a new table, where IDENTITY starts at 1, or the foreign key fails.
            /// ポイント is NULL on 種別 1 and 5 rows, and 実施月 allows fractions such as 0.5.
            /// </summary>
            const string sql_mm40_optHg_コース明細 = @"
create table mm40_optHg_コース明細 (
 コース明細ID int IDENTITY,
 コースID int,
 種別 int,
 実施月 float,
 支援形態 int,
 実施時間 int,
 実施者 int,
 ポイント int,
 SYS_dummy int,
 primary key (コース明細ID),
 FOREIGN KEY (コースID) REFERENCES mm40_optHg_コース見出し(ID) 
);
insert into mm40_optHg_コース明細 (コースID,種別,実施月,支援形態,実施時間,実施者,ポイント) values(1,1,0,1,20,1,NULL);
insert into mm40_optHg_コース明細 (コースID,種別,実施月,支援形態,実施時間,実施者,ポイント) values(1,2,0.5,5,5,1,10);
insert into mm40_optHg_コース明細 (コースID,種別,実施月,支援形態,実施時間,実施者,ポイント) values(1,3,1,1,20,1,80);
insert into mm40_optHg_コース明細 (コースID,種別,実施月,支援形態,実施時間,実施者,ポイント) values(1,2,2,1,20,1,80);
insert into mm40_optHg_コース明細 (コースID,種別,実施月,支援形態,実施時間,実施者,ポイント) values(1,2,1,7,1,1,5);
insert into mm40_optHg_コース明細 (コースID,種別,実施月,支援形態,実施時間,実施者,ポイント) values(1,2,3,7,1,1,5);
insert into mm40_optHg_コース明細 (コースID,種別,実施月,支援形態,実施時間,実施者,ポイント) values(1,5,6,1,20,1,NULL);
insert into mm40_optHg_コース明細 (コースID,種別,実施月,支援形態,実施時間,実施者,ポイント) values(2,1,0,3,80,1,NULL);
insert into mm40_optHg_コース明細 (コースID,種別,実施月,支援形態,実施時間,実施者,ポイント) values(2,2,0.5,5,5,1,10);
insert into mm40_optHg_コース明細 (コースID,種別,実施月,支援形態,実施時間,実施者,ポイント) values(2,2,1,4,20,1,60);
insert into mm40_optHg_コース明細 (コースID,種別,実施月,支援形態,実施時間,実施者,ポイント) values(2,3,2,4,20,1,60);
insert into mm40_optHg_コース明細 (コースID,種別,実施月,支援形態,実施時間,実施者,ポイント) values(2,2,3,1,10,1,40);
insert into mm40_optHg_コース明細 (コースID,種別,実施月,支援形態,実施時間,実施者,ポイント) values(2,2,1,7,1,1,5);
insert into mm40_optHg_コース明細 (コースID,種別,実施月,支援形態,実施時間,実施者,ポイント) values(2,2,3,7,1,1,5);
insert into mm40_optHg_コース明細 (コースID,種別,実施月,支援形態,実施時間,実施者,ポイント) values(2,5,6,1,10,1,NULL);
";
            /// <summary>
            /// Aggregates each course over 種別 2, 3 and 4 only, so first-interview and final-check
            /// rows add nothing. count(case…) counts only matching rows. A sum with no matching row
            /// gives NULL, not 0. Worked through for course 1: the rows with 支援形態 1 give 個別Ａ 2
            /// times, 40 minutes and 160 points. Form 5 gives 10 points, and form 7 gives 5 + 5.
            /// That makes 支援Ａ 160, 支援Ｂ 20, total 180 over 5 contacts, and 支援期間 = max(実施月) 3 × 4 =
            /// 12. The A and B lists match the 種別 column of mm40_optHg_m支援形態.
            /// </summary>
            const string sql_mm40_optHg_コース支援形態_v = @"
create view mm40_optHg_コース支援形態_v as 
select 
 コースID [SYS_コースID],
 count(case when 支援形態 = 1 then 1 end) [コース_個別Ａ_回数] ,
 count(case when 支援形態 = 2 then 1 end) [コース_個別Ｂ_回数] ,
 count(case when 支援形態 = 3 then 1 end) [コース_グループ_回数] ,
 count(case when 支援形態 = 4 then 1 end) [コース_電話Ａ_回数] ,
 count(case when 支援形態 = 5 then 1 end) [コース_電話Ｂ_回数] ,
 count(case when 支援形態 = 6 then 1 end) [コース_メールＡ_回数] ,
 count(case when 支援形態 = 7 then 1 end) [コース_メールＢ_回数] ,

 sum(case when 支援形態 = 1 then 実施時間 end) [コース_個別Ａ_時間] ,
 sum(case when 支援形態 = 2 then 実施時間 end) [コース_個別Ｂ_時間] ,
 sum(case when 支援形態 = 3 then 実施時間 end) [コース_グループ_時間] ,
 sum(case when 支援形態 = 4 then 実施時間 end) [コース_電話Ａ_時間] ,
 sum(case when 支援形態 = 5 then 実施時間 end) [コース_電話Ｂ_時間] ,
 sum(case when 支援形態 = 6 then 実施時間 end) [コース_メールＡ_時間] ,
 sum(case when 支援形態 = 7 then 実施時間 end) [コース_メールＢ_時間] ,

 sum(case when 支援形態 = 1 then ポイント end) [コース_個別Ａ_ポイント] ,
 sum(case when 支援形態 = 2 then ポイント end) [コース_個別Ｂ_ポイント] ,
 sum(case when 支援形態 = 3 then ポイント end) [コース_グループ_ポイント] ,
 sum(case when 支援形態 = 4 then ポイント end) [コース_電話Ａ_ポイント] ,
 sum(case when 支援形態 = 5 then ポイント end) [コース_電話Ｂ_ポイント] ,
 sum(case when 支援形態 = 6 then ポイント end) [コース_メールＡ_ポイント],
 sum(case when 支援形態 = 7 then ポイント end) [コース_メールＢ_ポイント],

 sum(case when 支援形態 in (1, 3, 4, 6) then ポイント end) [コース_支援Ａ_ポイント],
 sum(case when 支援形態 in (2, 5, 7)    then ポイント end) [コース_支援Ｂ_ポイント],
 sum(ポイント) [コース_合計_ポイント],
 count(*) [コース_合計_回数],
 max(実施月) * 4 [コース_支援期間],

 NULL コース_dummy
from
 mm40_optHg_コース明細
where
 種別 in (2,3,4)
group by 
 コースID";
            /// <summary>
            /// isnull makes a NULL 非表示 count as visible. Only rows with a non-zero flag are
            /// dropped.
            /// </summary>
            const string sql_mm40_optHg_実施者_v = @"
create view mm40_optHg_実施者_v as
select * from mm40_optHg_実施者
where isnull(非表示, 0) = 0
";
            /// <summary>
            /// Holds codes for a table column named 初回面談実施方法; in this file, mm40_d{0:000}_保健指導C has
            /// an int column of that name.
            /// </summary>
            const string sql_mm80_optHg_m初回面談実施方法 = @"
create table mm80_optHg_m初回面談実施方法 (
 id int,
 title nvarchar(20),
 primary key(id)
);
insert into mm80_optHg_m初回面談実施方法 (id,title) values(1, '一括');
insert into mm80_optHg_m初回面談実施方法 (id,title) values(2, '分割');
insert into mm80_optHg_m初回面談実施方法 (id,title) values(3, '訪問');
insert into mm80_optHg_m初回面談実施方法 (id,title) values(4, '来所');
insert into mm80_optHg_m初回面談実施方法 (id,title) values(5, '遠隔');
";
            /// <summary>
            /// mm40_d{0:000}_保健指導初回分割C has an int 初回未完了理由コード column, alongside a free-text 初回未完了理由
            /// column.
            /// </summary>
            const string sql_mm80_optHg_m初回未完了理由 = @"
create table mm80_optHg_m初回未完了理由 (
 id int,
 title nvarchar(20),
 primary key(id)
);
insert into mm80_optHg_m初回未完了理由 (id,title) values(1, '拒否');
insert into mm80_optHg_m初回未完了理由 (id,title) values(2, '連絡不通');
insert into mm80_optHg_m初回未完了理由 (id,title) values(3, '資格喪失');
";

            #endregion
            #region 団体
            /// <summary>
            /// [mm40_d{0:000}_保健指導C]
            /// </summary>
            const string sql_mm40_d000_保健指導C = @"
create table [mm40_d{0:000}_保健指導C]
(
 ID int IDENTITY,
 [保健指導区分] int,
 [健診ID] int,
 [状態] int,
 [指導コースID] int,
 dummy int,
 [初回面談実施方法] int,
 primary key (id),
 foreign key ([健診ID]) references [{table_健診}]([健診_健診データ番号])  on delete cascade
);
";
            /// <summary>
            /// [mm40_d{0:000}_保健指導明細C]
            /// </summary>
            const string sql_mm40_d000_保健指導明細C = @"
create table mm40_d{0:000}_保健指導明細C (
 ID int IDENTITY,
 保健指導ID int,
 種別 int,
 予約日 datetime,
 実施日 datetime,
 支援形態 int,
 実施時間 int,
 実施者 int,
 腹囲 decimal(4,1),
 体重 decimal(4,1),
 収縮期血圧 int,
 拡張期血圧 int,
 生活改善_食事 int,
 生活改善_運動 int,
 生活改善_喫煙 int,
 指導教材 nvarchar(20),
 コメント nvarchar(500),  --変更済
 ポイント int,
 仮ポイント int,
 確認回数 int,
 dummy int,
 primary key (id),
 foreign key ([保健指導ID]) references [mm40_d{0:000}_保健指導C](ID)  on delete cascade
);
";
            /// <summary>
            /// [mm40_d{0:000}_保健指導目標C]
            /// </summary>
            const string sql_mm40_d000_保健指導目標C = @"
create table mm40_d{0:000}_保健指導目標C (
 目標ID int IDENTITY,
 保健指導明細ID int not NULL default 0,
 腹囲 decimal(4,1),
 体重 decimal(4,1),
 収縮期血圧 int,
 拡張期血圧 int,
 削減量_１日 int,
 削減量_運動 int,
 削減量_食事 int,
 行動目標 nvarchar(200),
 行動計画 nvarchar(200),
 行動変容ステージ int,
 SYS_DUMMY int,
 primary key (目標ID),
 foreign key ([保健指導明細ID]) references [mm40_d{0:000}_保健指導明細C](ID)  on delete cascade
);
";
            /// <summary>
            /// [mm40_d{0:000}_保健指導途中終了]
            /// </summary>
            const string sql_mm40_d000_保健指導途中終了 = @"
create table mm40_d{0:000}_保健指導途中終了 (
 保健指導ID int not NULL,
 中断事由 int,
 中断日 datetime,
 中断認定者 int,
foreign key ([保健指導ID]) references [mm40_d{0:000}_保健指導C](ID)  on delete cascade
);
";

            /// <summary>
            /// This one format string is used three ways: as the dictionary key, by
            /// getTableName_保健指導初回分割, and as the value substituted for {table_保健指導初回分割} inside both
            /// the table script and 保健指導一覧_v. Changing it renames the table everywhere at once.
            /// </summary>
            const string tableName_保健指導初回分割 = "mm40_d{0:000}_保健指導初回分割C";
            /// <summary>
            /// Because the primary key is 保健指導明細ID, each 明細 row can have at most one
            /// split-interview row. The cascade removes that row when its 明細 row is deleted.
            /// </summary>
            const string sql_mm40_d000_保健指導初回分割 = @"
create table {table_保健指導初回分割} (
 [保健指導明細ID] int,
 [実施日] datetime,
 [種別] int,
 [支援形態] int,
 [実施時間] int,
 [実施者] int,
 [初回未完了] int,
 [dummy] int,
 [初回未完了認定日] datetime,
 [初回未完了認定者] int,
 [初回未完了理由] nvarchar(40),
 [初回未完了理由コード] int,
primary key ([保健指導明細ID]),
 foreign key ([保健指導明細ID]) references [mm40_d{0:000}_保健指導明細C](ID)  on delete cascade
);
";

            /// <summary>
            /// [mm60_d{0:000}_保健指導更新日時]
            /// </summary>
            const string sql_mm60_d000_保健指導更新日時 = @"
create table mm60_d{0:000}_保健指導更新日時 (
    [明細ID] int not NULL,
    [更新日時] datetime not NULL,
    primary key (明細ID),
    foreign key (明細ID) references mm40_d{0:000}_保健指導明細C  on delete cascade
)";


            /// <summary>
            /// [mm40_d{0:000}_保険者]
            /// </summary>
            const string sql_mm40_d000_保険者 = @"
create table mm40_d{0:000}_保険者 (
保険者番号 varchar(10),
保険者名 nvarchar(40),
保険者_dummy int
);
insert into  mm40_d{0:000}_保険者 ([保険者番号],[保険者名]) 
select [団体_保険者番号] ,[団体名] from mm40_団体 where [団体番号] = {0}
;";
            #endregion
            #region VIEW
            /// <summary>
            /// The left join combined with the is not null filter keeps only 保健指導 rows whose 健診ID
            /// finds a row in 健診データ. This behaves like an inner join and returns just the 保健指導ID.
            /// </summary>
            const string sql_mm40_d000_保健指導健診あり_v = @"
create view mm40_d{0:000}_保健指導健診あり_v as 
select
 ho.id [保健指導ID]
from 
 mm40_d{0:000}_保健指導C ho
left outer join mm40_d{0:000}_健診データ mm ON ho.健診ID = mm.健診_健診データ番号
where
 mm.健診_健診データ番号 is not null ;
";
            /// <summary>
            /// [mm40_d{0:000}_保健指導_指導機関_保険者含む_v]
            /// </summary>
            const string sql_mm40_d000_保健指導_指導機関_保険者含む_v = @"
create view [mm40_d{0:000}_保健指導_指導機関_保険者含む_v]
as 
select * from mm40_optHg_指導機関 
union
select 0,
    case when isnull(cast([団体_保健指導機関番号] as bigint),0) = 0 then 5521111111 else cast([団体_保健指導機関番号] as bigint) end,
    '医療保険者'
from mm40_団体 
where 団体番号 = {0} ;
";
            /// <summary>
            /// [mm40_d{0:000}_保健指導一覧_v]
            /// 初期表示用のデータソース
            /// </summary>
            const string sql_mm40_d000_保健指導一覧_v = @"
create view mm40_d{0:000}_保健指導一覧_v as
select 
 ho.ID SYS_ID, mm.個人_名前カナ,mm.個人_名前漢字,mm.個人番号,mm.個人_年度末年齢,mm.個人_生年月日,
 case 個人_性別 when 1 then '男' when 2 then '女' end 性別,
 m4.title [保健指導レベル],
 mm.階層化_ステップ４ 階層化_結果コード,
ho.[保健指導区分] as [保健指導区分コード],
kub.[title] as [保健指導区分],
kub.[頭文字] as [保健指導区分_頭文字],

 mm.実施年月日,
 hm.最終_腹囲 最終腹囲,
 hm.最終_体重 最終体重,
 hm.最終_収縮期血圧 最終収縮期血圧,
 hm.最終_拡張期血圧 最終拡張期血圧,
 hm.初回_実施日 初回面接, 
 hm.中間_実施日 中間評価, 
 hm.最終_実施日 最終評価,
 hm.ポＡ + hm.ポＢ [ポイント], hm.ポＡ [ポイントＡ], hm.ポＢ [ポイントＢ], 
 hm.初回_実施者 初回実施者,
 hm.最終_実施者 最終実施者,
 ho.健診ID,
 case when br.中断日 is not null then 1 end [途中終了],
 case 
    when hobk.[初回未完了] = 1 then 5    -- mm7 初回未完了
    when br.中断日 is not null then 9 
    when hm.初回_実施日 is null then 1 
    when hm.最終_実施日 is not null then 4 
    when hm.初回_実施日 <= '2013/3/31' and isnull([ポＢ], 0) < 20 then 2  -- 2012年度以前はポイントＢが２０以上必要だった
    when ISNULL(ポＡ, 0) < 160 then 2
    when ポＡ + ポＢ >= 180 then 3
    else 2
 end [進捗状況],
 mm.[年度] as [健診年度],
 -- mm7
 hobk.[初回１_実施日],
 hobk.[初回未完了],
 hobk.[初回未完了認定日],
 hobk.[初回未完了認定者],
 hobk.[初回分割状況],
 case
    when mm.[腹囲] - hm.[最終_腹囲] >= 2 and mm.[体重] - hm.[最終_体重] >= 2 then 0
    when mm.[腹囲] - hm.[最終_腹囲] >= cast(mm.[体重] * 0.024 as decimal(5,1)) and mm.[体重] - hm.[最終_体重] >= cast(mm.[体重] * 0.024 as decimal(5,1)) then 0
    when hm.[ポＡ] + hm.[ポＢ] >= 180 then 1
    else 2
 end [モデル実施_追加支援終了],
-- hm.[喫煙指導回数], 
 mm.[階層化_動機付け支援相当候補],
 --
 NULL dummy
from mm40_d{0:000}_保健指導C ho 
left outer join (
 select 保健指導ID,
  sum(ポイント * case when me.[実施日] is not NULL and m1.種別 = 'A' then 1 else 0 end) as ポＡ,
  sum(ポイント * case when me.[実施日] is not NULL and m1.種別 = 'B' then 1 else 0 end) as ポＢ,
  min(case when me.種別 = 1 then me.[実施日] else NULL end) as 初回_実施日, 
  min(case when me.種別 = 1 then 実施者 else NULL end) as 初回_実施者, 
  min(case when me.種別 = 3 then me.[実施日] else NULL end) as 中間_実施日, 
  min(case when me.種別 = 4 or me.種別 = 5 then me.[実施日] else NULL end) as 最終_実施日, 
  min(case when me.種別 = 4 or me.種別 = 5 then 実施者 else NULL end) as 最終_実施者, 
  min(case when me.種別 = 4 or me.種別 = 5 then 腹囲 else NULL end) as 最終_腹囲, 
  min(case when me.種別 = 4 or me.種別 = 5 then 体重 else NULL end) as 最終_体重, 
  min(case when me.種別 = 4 or me.種別 = 5 then 収縮期血圧 else NULL end) as 最終_収縮期血圧, 
  min(case when me.種別 = 4 or me.種別 = 5 then 拡張期血圧 else NULL end) as 最終_拡張期血圧, 
  count(case when me.種別 in (2,3,4) then [生活改善_喫煙] end) as [喫煙指導回数],         -- mm7
  0 dummy 
 from mm40_d{0:000}_保健指導明細C me 
 left outer join mm40_optHg_m支援形態 m1 ON me.支援形態 = m1.id
 group by 保健指導ID
) hm on ho.id = hm.保健指導ID 
-- mm7
left outer join (
     select ms.[保健指導ID],
      bk.[実施日] as [初回１_実施日],
      bk.[初回未完了],
      bk.[初回未完了認定日],
      bk.[初回未完了認定者],
        case 
        when bk.[実施日] is null then 0
        when bk.[初回未完了] = 1 then 19
        when ms.[実施日] is not null then 12
        else 1
        end as [初回分割状況],
      0 dummy 
     from [{table_保健指導初回分割}] bk
    inner join mm40_d{0:000}_保健指導明細C ms ON ms.id = bk.[保健指導明細ID]
) hobk on ho.id = hobk.[保健指導ID]
--
left outer join mm40_d{0:000}_保健指導途中終了 br ON ho.id = br.保健指導ID
left outer join mm10_d{0:000}_共通_core_v mm ON ho.健診ID = mm.健診_健診データ番号
left outer join mm40_optHg_m保健指導レベルD m4 
 ON 
  case 
   when 階層化_ステップ４ in (1,2,4) then 階層化_ステップ４ 
   when 階層化_ステップ４_治療中 = 1 and 階層化_受診勧奨 >= 1 then 10 
   when 階層化_ステップ４_治療中 = 1 and 階層化_受診勧奨 = 0 then 11 
   when 階層化_ステップ４_治療中 = 0 and 階層化_受診勧奨 >= 1 then 12 
   when 階層化_ステップ４_治療中 = 0 and 階層化_受診勧奨 = 0 then 13 
   else 階層化_ステップ４ 
  end = m4.id 
left outer join [mm40_optHg_m保健指導区分_v] kub on ho.[保健指導区分] = kub.[id]
";
            /// <summary>
            /// Lists the implementing 指導機関ID for each first-interview (種別 1) 明細 row. isnull turns a
            /// NULL 指導機関ID into 0. When 実施者 matches no row, the subquery returns nothing and the
            /// column is NULL rather than 0.
            /// </summary>
            const string sql_mm40_d000_初回面接指導機関一覧_v = @"
create view mm40_d{0:000}_初回面接指導機関一覧_v as
select
 保健指導ID, (select isnull(指導機関ID, 0) from mm40_optHg_実施者 where id = 実施者) [指導機関ID]
from
mm40_d{0:000}_保健指導明細C
where
 種別 = 1
";
            #endregion

            #region 共通関数
            /// <summary>
            /// [mm全角数字]
            /// </summary>
            const string sql_procedure_mm全角数字 = @"
CREATE FUNCTION dbo.mm全角数字(@s varchar(512))
 returns varchar(512) AS
begin
 set @s = replace(@s, '0', '０');
 set @s = replace(@s, '1', '１');
 set @s = replace(@s, '2', '２');
 set @s = replace(@s, '3', '３');
 set @s = replace(@s, '4', '４');
 set @s = replace(@s, '5', '５');
 set @s = replace(@s, '6', '６');
 set @s = replace(@s, '7', '７');
 set @s = replace(@s, '8', '８');
 set @s = replace(@s, '9', '９');
 return @s
end 
";
            #endregion
            #region 公開メソッド
            /// <summary>
            /// Keys equal the names of the objects the scripts create. Both views in the map read
            /// tables from the same map, and コース明細 references コース見出し, so those must be run first.
            /// Each call builds a new dictionary.
            /// </summary>
            static internal Dictionary<string, string> sqlCreateTable共通()
            {
                return new Dictionary<string, string>()
                {
                    { "mm40_optHg_m保健指導レベルD",sql_mm40_optHg_m保健指導レベルD},
                    { "mm40_optHg_m支援形態", sql_mm40_optHg_m支援形態 },
                    { "mm40_optHg_m行動変容ステージ",sql_mm40_optHg_m行動変容ステージ},
                    { "mm40_optHg_m保健指導種別",sql_mm40_optHg_m保健指導種別},
                    { "mm40_optHg_m中断事由",sql_mm40_optHg_m中断事由 },
                    { "mm40_optHg_m職種",sql_mm40_optHg_m職種},
                    { "mm40_m_基礎代謝量",sql_mm40_m_基礎代謝量},
                    { "mm40_optHg_m保健指導区分",sql_mm40_optHg_m保健指導区分},
                    { "mm40_optHg_実施者",sql_mm40_optHg_実施者},
                    { "mm40_optHg_指導機関",sql_mm40_optHg_指導機関},
                    { "mm40_optHg_コース見出し" ,sql_mm40_optHg_コース見出し},
                    { "mm40_optHg_コース明細",sql_mm40_optHg_コース明細},
                    { "mm40_optHg_実施者_v",sql_mm40_optHg_実施者_v },
                    { "mm40_optHg_コース支援形態_v",sql_mm40_optHg_コース支援形態_v},
                    { "mm80_optHg_m初回面談実施方法",sql_mm80_optHg_m初回面談実施方法},
                    { "mm80_optHg_m初回未完了理由",sql_mm80_optHg_m初回未完了理由},
                };
            }
            /// <summary>
            /// {0:000} pads to at least three digits: id 7 gives mm40_d007_保健指導初回分割C, and 1234
            /// gives mm40_d1234_保健指導初回分割C.
            /// </summary>
            static internal string getTableName_保健指導初回分割(int id)
                => string.Format(tableName_保健指導初回分割, id);
            /// <summary>
            /// Same {0:000} naming as the table script, so the result matches the key produced by
            /// sqlCreate団体Tables for the same id.
            /// </summary>
            static internal string getTableName_保健指導(int dnID)
                => string.Format("mm40_d{0:000}_保健指導C", dnID);
            /// <summary>
            /// Same padding rule: id 12 gives mm40_d012_保健指導途中終了.
            /// </summary>
            static internal string getTableName_保健指導途中終了(int dnID)
                => string.Format("mm40_d{0:000}_保健指導途中終了", dnID);
            /// <summary>
            /// Returns one ready-to-run CREATE script per 団体 table, keyed by the table name after
            /// formatting. Every key and script comes from the format map below.
            /// </summary>
            static internal Dictionary<string, string> sqlCreate団体Tables(int id)
            {
                // Keys are format strings, not names; they become real names only after
                // string.Format with the id.
                var diSqlFormat = new Dictionary<string, string>()
                {
                    { "mm40_d{0:000}_保健指導C", sql_mm40_d000_保健指導C},
                    { "mm40_d{0:000}_保健指導明細C", sql_mm40_d000_保健指導明細C},
                    { "mm40_d{0:000}_保健指導目標C",sql_mm40_d000_保健指導目標C},
                    { "mm40_d{0:000}_保健指導途中終了", sql_mm40_d000_保健指導途中終了},
                    {tableName_保健指導初回分割, sql_mm40_d000_保健指導初回分割},
                    { "mm40_d{0:000}_保険者", sql_mm40_d000_保険者},
                    { "mm60_d{0:000}_保健指導更新日時", sql_mm60_d000_保健指導更新日時 },
                };
                var output = new Dictionary<string, string>();
                foreach (var key in diSqlFormat.Keys)
                {
                    // For id 5, "mm40_d{0:000}_保健指導C" becomes "mm40_d005_保健指導C".
                    var tableName = string.Format(key, id);
                    var sql = diSqlFormat[key];
                    // The named tokens must be replaced before string.Format runs. Text such as
                    // {table_健診} is not a valid format item, and string.Format would throw
                    // FormatException on it. The substituted names are already formatted, so they
                    // carry no braces of their own.
                    sql = sql.Replace("{table_健診}", mmTables健診.mmTable団体_健診データ.getTableName(id))
                        .Replace("{table_保健指導初回分割}", getTableName_保健指導初回分割(id));
                    // string.Format then fills every {0:000} and bare {0}. The 保険者 script's "where
                    // [団体番号] = {0}" becomes a plain number, e.g. 5, while names become
                    // zero-padded. The indexer overwrites rather than throws on a repeated key.
                    output[tableName] = string.Format(sql, id);
                }
                return output;
            }
            /// <summary>
            /// The view scripts join objects from other scripts: 共通_core_v, 健診データ and
            /// mm40_optHg_m保健指導区分_v. Those must exist before these views are created.
            /// </summary>
            static internal Dictionary<string, string> sqlCreate団体Views(int id)
            {
                // In 保健指導一覧_v, 進捗状況 takes the first matching case. 初回未完了 = 1 gives 5, a 中断日 gives
                // 9, no first-interview date gives 1, and a final date gives 4. After one branch
                // tied to 初回_実施日, ポＡ under 160 gives 2 and ポＡ + ポＢ of 180 or more gives 3. For
                // example, ポＡ 160 with ポＢ 20 gives 3, while ポＡ 170 with ポＢ 0 totals 170 and gives
                // 2. Points count only where 実施日 is set.
                var diSqlFormat = new Dictionary<string, string>()
                {
                    { "mm40_d{0:000}_保健指導健診あり_v", sql_mm40_d000_保健指導健診あり_v },
                    { "mm40_d{0:000}_保健指導一覧_v", sql_mm40_d000_保健指導一覧_v },
                    { "mm40_d{0:000}_初回面接指導機関一覧_v", sql_mm40_d000_初回面接指導機関一覧_v},
                    { "mm40_d{0:000}_保健指導_指導機関_保険者含む_v", sql_mm40_d000_保健指導_指導機関_保険者含む_v },
                };
                var output = new Dictionary<string, string>();
                foreach (var key in diSqlFormat.Keys)
                {
                    // 保健指導_指導機関_保険者含む_v adds one row with id 0 to the 指導機関 rows. That row holds
                    // the 団体's 保健指導機関番号 cast to bigint, or a fixed number when the value is NULL
                    // or 0. union removes exact duplicates.
                    var tableName = string.Format(key, id);
                    var sql = diSqlFormat[key];
                    // View scripts hold no {table_健診} token, so only the 初回分割 name is substituted.
                    // In 保健指導一覧_v, 初回分割状況 is 0 with no split 実施日, 19 when 初回未完了 = 1, 12 when the
                    // parent 明細 has 実施日, and 1 otherwise.
                    sql = sql.Replace("{table_保健指導初回分割}", getTableName_保健指導初回分割(id));
                    // The 保健指導レベル join maps 階層化_ステップ４ values 1, 2 and 4 straight through. Other
                    // values use 治療中 (1 or 0) and 受診勧奨 (≥1 or 0) to pick 10, 11, 12 or 13. For
                    // example, 治療中 0 with 受診勧奨 2 joins id 12.
                    output[tableName] = string.Format(sql, id);
                }
                return output;
            }
            /// <summary>
            /// mm全角数字 replaces each ASCII digit with its full-width form one digit at a time. Other
            /// characters pass through unchanged, so 'No105' becomes 'No１０５'.
            /// </summary>
            static internal Dictionary<string, string> sqlCreate共通関数()
            {
                return new Dictionary<string, string>()
                {
                    {"mm全角数字", sql_procedure_mm全角数字},
                };
            }

            #endregion
            #region mm50(design)コンパイラ用tableに定義（クラス）

            /// <summary>
            /// [mm40_optHg_m保健指導区分_v]
            /// </summary>
            internal class
            mmTable共通_mm40_optHg_m保健指導区分_v
                : mmTables共通.mmTable共通
            {
                internal
                mmTable共通_mm40_optHg_m保健指導区分_v()
                {
                    base.tableName = "mm40_optHg_m保健指導区分_v";
                    // Adds fixed rows 11, 12, 13 and 99 to the base table's rows, each with a
                    // one-character 頭文字. 保健指導一覧_v joins this view on 保健指導区分 to show the title and
                    // 頭文字.
                    base.sqlCreate = @"
create view [{table_name}]
as
SELECT id,title, case [id] when 1 then '積' when 2 then '動' when 3 then '相' when 4 then 'モ' end [頭文字] from mm40_optHg_m保健指導区分
union
select 11, '情報提供', '情'
union
select 12, '重症化予防', '重'
union
select 13, '医療との連携', '医'
union
select 99, 'その他', '他'
";
                    base.isDropView = true;
                }
            }

            /// <summary>
            /// [mm40_optHg_m支援形態_v]
            /// </summary>
            internal class
            mmTable共通_mm40_optHg_m支援形態_v
                : mmTables共通.mmTable共通
            {
                internal
                mmTable共通_mm40_optHg_m支援形態_v()
                {
                    base.tableName = "mm40_optHg_m支援形態_v";
                    // SELECT * with union depends on the base table having exactly three columns
                    // in the order ID, title, 種別. The added row 11 is 種別 'A'.
                    base.sqlCreate = @"
create view [{table_name}]
as
SELECT * from mm40_optHg_m支援形態
union
select 11, '遠隔面接', 'A'
";
                    base.isDropView = true;
                }
            }
            #endregion



        }
    }
}
