-- 共通のテーブルとビュー：団体一覧とログ。
-- 団体ごとのテーブル・ビューは mm50Tables のテーブルクラス（mmGetSqlCreate）から作る。
create table [mm40_団体]
(
    [団体番号] int NOT NULL primary key,
    [団体名] nvarchar(40) NOT NULL,
    [団体_説明] nvarchar(200) NULL,
    [団体_保険者番号] varchar(10) NULL,
    [団体_保健指導機関番号] varchar(10) NULL,
    [団体_個人識別キー] nvarchar(200) NULL
);
GO
create view [mm70_団体_v] as
select [団体番号] as [団体_ID], [団体名] as [団体_名称], [団体_説明],
       [団体_保険者番号], [団体_保健指導機関番号], [団体_個人識別キー]
from [mm40_団体];
GO
create view [mm50_団体_v] as
select [団体番号] as [団体_ID], [団体名] as [団体_名称], [団体_説明],
       [団体_保険者番号], [団体_保健指導機関番号], [団体_個人識別キー]
from [mm40_団体];
GO
create table [mm50_ログ]
(
    [種別] nvarchar(20) NULL,
    [ログ] nvarchar(1000) NULL,
    [機能名称] nvarchar(100) NULL,
    [その他] nvarchar(1000) NULL
);
GO
