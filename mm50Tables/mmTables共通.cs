/*
 * Declares a plain data holder for a table or view name, its create SQL and an isDropView flag.
 */
namespace mm50Tables
{
    internal class mmTables共通
    {
        /// <summary>
        /// 団体に属さない共通のテーブル・ビューの基底クラス
        /// </summary>
        internal class mmTable共通
        {
            internal string tableName;
            internal string sqlCreate;
            internal bool isDropView;
        }
    }
}
