/*
 * Returns create-view scripts as raw templates. Each one selects a single column from another
 * per-group table named by a placeholder, so the text is not runnable SQL until those placeholders
 * are substituted.
 */
namespace mm70Plg判定
{
    /// <summary>
    /// 判定プラグインのビュー作成SQL（プレースホルダは mmTable団体.mmSqlReplace で埋める）
    /// </summary>
    internal static class mm判定Utils
    {
        /// <summary>
        /// 危険因子判定の基準値：団体の判定設定
        /// </summary>
        internal static string getSqlCreateView危険因子判定基準値()
        {
            return @"
create view [{table_name}] as
select [危険因子カウント対象] from [{table_判定設定}]
";
        }

        /// <summary>
        /// 危険因子判定の結果：健診データ１件につき１行
        /// </summary>
        internal static string getSqlCreateView危険因子判定結果()
        {
            return @"
create view [{table_name}] as
select [健診_健診データ番号] as [危険因子_健診データ番号] from [{table_健診}]
";
        }
    }
}
