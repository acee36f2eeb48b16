/*
 * Tests the UI extension bases and external launching: a plugin that supplies its form, a gadget
 * that overrides doShow, the error for a missing program, the detail screen started as a separate
 * process that writes its four arguments to a file, and the icon and folder paths.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace mm50simple.Tests
{
    public class 画面Tests
    {
        /// <summary>
        /// Overrides only mmGetFormMain. The base doShow then gives the form its owner, stores the
        /// plugin in Tag, keeps the parameter and shows the form.
        /// </summary>
        class テストプラグイン : mmPluginBase
        {
            internal Form 画面 = new Form();
            protected override Form mmGetFormMain() => 画面;
        }

        class テストガジェット : mmGadgetBase
        {
            internal string 表示;
            public override void doShow(mm団体 dn, int mm対象年度) => 表示 = dn.名称 + mm対象年度;
        }

        [Fact]
        public void プラグインは親フォームの上に画面を出す()
        {
            var plugin = new テストプラグイン();
            Assert.Equal("2.3.4.5", plugin.Version);
            Assert.Equal("mm50simple.Tests", plugin.タイトル);
            Assert.Equal("テスト用のプラグイン", plugin.説明);

            using (var 親 = new Form())
            {
                親.Show();
                var pa = new mmPluginParameter { 親フォーム = 親, 健診年度 = new DateTime(2025, 4, 1) };
                plugin.doInit();
                plugin.doShow(pa);
                Assert.Same(親, plugin.画面.Owner);
                Assert.Same(plugin, plugin.画面.Tag);
                Assert.Same(pa, plugin.Parameter);
                Assert.True(plugin.画面.Visible);
                plugin.画面.Close();
            }

            // The base class, with nothing overriding mmGetFormMain, fails in doShow with
            // NullReferenceException.
            Assert.Throws<NullReferenceException>(() => new mmPluginBase().doShow(new mmPluginParameter { 親フォーム = new Form() }));
        }

        [Fact]
        public void ガジェットはフォームに置かれ団体と年度で表示される()
        {
            using (var form = new Form())
            {
                var gadget = new テストガジェット();
                form.Controls.Add(gadget);
                gadget.doInit();
                gadget.doShow(接続.団体, 2025);
                Assert.Equal("B団体2025", gadget.表示);
                // The base gadget's doShow can be called directly and completes without throwing.
                new mmGadgetBase().doShow(接続.団体, 2025);
            }
        }

        [Fact]
        public void 外部プログラムが無ければ例外()
        {
            var e = Assert.Throws<ApplicationException>(() => 拡張.mm外部ファイル実行.doExecApp("無い.exe", "", "テスト画面", "VB6"));
            // The message names the title and the full path built from the start-up folder, the
            // subfolder and the file name.
            Assert.Equal("テスト画面が見つかりません。（" + Application.StartupPath + @"\VB6\無い.exe）", e.Message);
        }

        [Fact]
        public void 詳細画面は四つの値で起動される()
        {
            var file = Path.Combine(Application.StartupPath, "VB6", "opt50detail.txt");
            // Deleting first makes the wait below see only this run's file. Polling allows up to
            // 100 × 100 ms = 10 s, and the extra pause gives the writer time to finish before
            // reading.
            File.Delete(file);
            拡張.mm外部ファイル実行.doExecApp詳細画面(接続.団体, 123);
            for (int i = 0; i < 100 && !File.Exists(file); i++)
            {
                Thread.Sleep(100);
            }
            Thread.Sleep(100);
            // The lines end with the record number passed in, 123, and localhost, the server name
            // set by 接続.Init.
            Assert.Equal(new[] { "1", "1", "123", "localhost" }, File.ReadAllLines(file));
        }

        [Fact]
        public void アイコンとフォルダ()
        {
            var icon = 実行環境.AppIcon;
            Assert.NotNull(icon);
            Assert.Equal(16, icon.Width);
            Assert.Equal(Application.StartupPath, 実行環境.フォルダ.AppFolderPath);
            // dllPath.FolderPath resolves to the folder holding the test assembly.
            Assert.Equal(Path.GetDirectoryName(typeof(画面Tests).Assembly.Location), 拡張.dllPath.FolderPath());
        }
    }
}
