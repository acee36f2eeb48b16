/*
 * Startup entry points check the licence, set a shared flag, probe the database and prepare
 * folders, and rzGlobal holds that flag for every database call. rzGlobal.doCheckLicence is called
 * from mm40Database before each connection is built, so until one of the init methods has set
 * isLicenceOK, every query throws. Callers pick doInit for the full start, doInitUsb for the
 * licence alone, or doInitForTest, which sets the flag without asking the licence manager.
 */
using System;


namespace mm50simple
{
    /// <summary>
    /// サーバー接続用インタフェースのためのクラス
    /// </summary>
    public static class Program
    {


        /// <summary>
        /// Full start: licence, then database, then folders and the group list. Any failure in the
        /// first two steps is rethrown as a plain Exception that carries the inner message.
        /// </summary>
        public static void doInit()
        {
            try
            {
                int n = mmHaspKey.isOK();
            }
            catch (Exception exc)
            {
                throw new Exception("ライセンスのチェックでエラーが起きました。　（" + exc.Message + "）");
            }


            // Must come before the database probe, because every connection first calls
            // rzGlobal.doCheckLicence and would otherwise throw.
            rzGlobal.isLicenceOK = true;
            
            try
            {
                // The lookup serves as a connection test. A server or login failure surfaces here
                // and is wrapped in the message below.
                if (!(mm40Database.ExistTable("mm40_団体")))
                {
                }
            }
            catch (Exception exc)
            {
                throw new Exception("データベースの接続でエラーが起きました。　（" + exc.Message + "）");
            }


           

            // Creates the output and settings folders under the user's documents folder, which
            // mm団体 paths depend on.
            実行環境.doInit();
            団体一覧.doInit();

        }

        /// <summary>
        /// Licence only: no database probe and no folder setup. Callers that later need mm団体 folder
        /// paths must still run 実行環境 setup some other way.
        /// </summary>
        public static void doInitUsb()
        {
            try
            {
                int n = mmHaspKey.isOK();
            }
            catch (Exception exc)
            {
                // InnerException?.Message is null when there is no inner exception, and
                // concatenating null adds nothing.
                throw new Exception("ライセンスのチェックでエラーが起きました。　（" + exc.Message + exc.InnerException?.Message + "）");
            }

            rzGlobal.isLicenceOK = true;


        }


        /// <summary>
        /// Same as doInit but sets the licence flag without calling the licence manager, so
        /// database access works without a key.
        /// </summary>
        public static void doInitForTest()
        {

            rzGlobal.isLicenceOK = true;


            try
            {
                if (!(mm40Database.ExistTable("mm40_団体")))
                {
                }
            }
            catch (Exception exc)
            {
                throw new Exception("データベースの接続でエラーが起きました。　（" + exc.Message + "）");
            }




            実行環境.doInit();
            団体一覧.doInit();

        }



    }

    /// <summary>
    /// Process-wide licence state shared by all database access in this library.
    /// </summary>
    public static class rzGlobal
    {
        internal static bool isLicenceOK;

        /// <summary>
        /// Gate called before each connection is created; throws until isLicenceOK has been set.
        /// </summary>
        internal static void doCheckLicence()
        {
            if (!isLicenceOK)
            {
                throw new Exception("ライセンス認証されていないのでライブラリを使用できません。");
            }
        }

    }
}
