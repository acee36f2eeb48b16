/*
 * Shows that with the licence flag cleared, the start-up entry points and database calls refuse to
 * run, and pins the colour tables in 実行環境.色設定. The assembly attribute turns off parallel runs for
 * the whole test assembly, since all test classes share statics such as rzGlobal.isLicenceOK. The
 * flag is left false here and set again by the next 接続.Init.
 */
using System;
using System.Drawing;
using mm50simple;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace mm50simple.Tests
{
    public class LicenceTests
    {
        [Fact]
        public void doInitとdoInitUsbはライセンスで拒否され先へ進まない()
        {
            // doInit and doInitUsb both fail with the licence-check prefix and do not set the flag
            // back to true.
            rzGlobal.isLicenceOK = false;
            var e1 = Assert.Throws<Exception>(() => Program.doInit());
            Assert.StartsWith("ライセンスのチェックでエラーが起きました。", e1.Message);
            Assert.Contains("ライセンスを確認できませんでした。", e1.Message);
            var e2 = Assert.Throws<Exception>(() => Program.doInitUsb());
            Assert.StartsWith("ライセンスのチェックでエラーが起きました。", e2.Message);
            Assert.False(rzGlobal.isLicenceOK);
            Assert.Throws<Exception>(() => mmHaspKey.isOK());
            Assert.False(mmHaspKey.isLicenceNetwork);
        }

        [Fact]
        public void 初期化前のデータベース呼び出しはライセンスで止まる()
        {
            // Database calls check the flag before connecting and throw a plain Exception; doCheck
            // reports this as ApplicationException and leaves isConnect false.
            rzGlobal.isLicenceOK = false;
            var e = Assert.Throws<Exception>(() => mm40Database.doSqlQuery("select 1"));
            Assert.Equal("ライセンス認証されていないのでライブラリを使用できません。", e.Message);
            Assert.Throws<Exception>(() => mm40Database.ExistTable("mm40_団体"));
            Assert.Throws<Exception>(() => mm40Database.zzzSqlConnection());
            var e2 = Assert.Throws<ApplicationException>(() => mm50remote.doCheck());
            Assert.StartsWith("マルチマーカーデータベースに接続できませんでした。", e2.Message);
            Assert.False(mm50remote.isConnect);
        }
    }

    public class 色設定Tests
    {
        [Fact]
        public void 判定色パターンは黄色以外すべて標準()
        {
            var 標準 = 実行環境.色設定.mmGet判定色パターン(実行環境.色設定.mm判定色_e.mm判定色_mm6標準);
            var 黄色 = 実行環境.色設定.mmGet判定色パターン(実行環境.色設定.mm判定色_e.mm判定色_mm7黄色);
            Assert.Equal(Color.FromArgb(204, 255, 0).ToArgb(), 標準[4].ToArgb());
            Assert.Equal(Color.FromArgb(255, 255, 0).ToArgb(), 黄色[4].ToArgb());
            // An enum value outside the named ones returns the very same array object as the
            // standard pattern.
            Assert.Same(標準, 実行環境.色設定.mmGet判定色パターン((実行環境.色設定.mm判定色_e)5));
        }

        [Fact]
        public void 判定値色は1から10で範囲外は白()
        {
            // Only values 1 to 10 have colours; 0 and 11 both fall back to white.
            var 白 = Color.FromArgb(255, 255, 255).ToArgb();
            Assert.Equal(白, 実行環境.色設定.mm40判定値色(0).ToArgb());
            Assert.Equal(白, 実行環境.色設定.mm40判定値色(11).ToArgb());
            Assert.Equal(Color.FromArgb(0, 255, 0).ToArgb(), 実行環境.色設定.mm40判定値色(1).ToArgb());
            Assert.Equal(Color.FromArgb(128, 0, 0).ToArgb(), 実行環境.色設定.mm40判定値色(10).ToArgb());
        }

        [Fact]
        public void テーマ色は1から5で範囲外は薄い灰色()
        {
            Assert.Equal(Color.FromArgb(254, 250, 240).ToArgb(), 実行環境.色設定.rz20テーマ色(1).ToArgb());
            Assert.Equal(Color.FromArgb(250, 191, 143).ToArgb(), 実行環境.色設定.rz20テーマ色(5).ToArgb());
            // Out-of-range values return the named Color.LightGray, so these compare Color
            // directly. Color equality also compares named state, which is why the other checks
            // compare ToArgb values.
            Assert.Equal(Color.LightGray, 実行環境.色設定.rz20テーマ色(6));
            Assert.Equal(Color.LightGray, 実行環境.色設定.rz20テーマ色(0));
        }
    }
}
