/*
 * Exercises the launcher end to end through Form1, calling the install, restore, font and Lua
 * option jobs directly on the form. The jobs run against files served by TestEnv and against fresh
 * folders. Settings URLs point at local file URIs, so the update check and the downloads stay on
 * disk. FontManager is a shared instance, so tests undo the state they change. Dispose deletes the
 * test folders after each test.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace VietHoaAIWhereWindsMeet.Tests {
    // The launcher's jobs, run through Form1 the way its buttons run them.
    public class LauncherTests : IDisposable {
        /// <summary>
        /// The first list entry, standing for the game's own font; passing it for a slot writes no
        /// override for that slot.
        /// </summary>
        const string Default = "Mặc Định";

        public void Dispose() {
            TestEnv.DeleteFolders();
        }

        static void WaitFor(Func<bool> done) {
            // Polls for up to 20 seconds. DoEvents must run because Log posts from other threads
            // with BeginInvoke, and those messages land only when this thread pumps.
            DateTime deadline = DateTime.Now.AddSeconds(20);
            while (!done() && DateTime.Now < deadline) {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            // Asserting after the loop turns a timeout into a failure rather than a silent pass.
            Assert.True(done());
        }

        [Fact]
        public void Start_ShowsWindowFillsFontListsAndChecksForUpdate() {
            // Points the update check at a missing file, so the check fails quickly and in a known
            // way.
            Properties.Settings.Default["UpdateURL"] = new Uri(Path.Combine(TestEnv.NewFolder("update"), "missing")).AbsoluteUri;
            using (var form = new Form1()) {
                form.Show();
                TextBox log = TestEnv.Find<TextBox>(form, "txtLog");
                WaitFor(() => log.Text.Contains("Kiểm tra cập nhật launcher thất bại."));
                Assert.Contains("v" + form.GetAppVersion(), form.Text);
                Assert.NotNull(form.BackgroundImage);
                Assert.NotNull(TestEnv.Find<PictureBox>(form, "picLogo").Image);
                foreach (string name in new[] { "cbFont1", "cbFont2", "cbFont3" }) {
                    // The built-in fonts lead every list in this order.
                    Assert.Equal(new[] { Default, "genshin", "markazi", "praise" }, TestEnv.Find<ComboBox>(form, name).Items.Cast<string>().Take(4));
                }
                Assert.Equal(FontManager.GetDefaultFont1(), TestEnv.Find<ComboBox>(form, "cbFont1").SelectedItem);

                // no game folder chosen: reported, and nothing runs
                TestEnv.Find<Button>(form, "btnInstall").PerformClick();
                // An empty folder is rejected before any worker starts, so the form stays enabled.
                Assert.Contains("Thư mục game không hợp lệ", log.Text);
                Assert.True(form.Enabled);
            }
        }

        static string CheckForUpdate(Form1 form, string page) {
            string file = Path.Combine(TestEnv.NewFolder("update"), "viethoa");
            // A null page writes no file, which makes the check fail.
            if (page != null) File.WriteAllText(file, page);
            Properties.Settings.Default["UpdateURL"] = new Uri(file).AbsoluteUri;
            // A thread-safe collection serves as the log callback, since the checker may report
            // from another thread; each TryTake waits up to 10 seconds.
            var messages = new BlockingCollection<string>();
            new AutoUpdater(form, messages.Add).CheckForUpdate();
            Assert.True(messages.TryTake(out string first, 10000));
            // Every check reports a start message first and then exactly one result.
            Assert.Equal("Đang kiểm tra cập nhật...", first);
            Assert.True(messages.TryTake(out string result, 10000));
            return result;
        }

        [Fact]
        public void Update_ComparesOfferedVersionAndReportsBadPagesAndFailures() {
            using (var form = new Form1()) {
                string span = "<span version-window class=\"v\">{0}</span>";
                // An equal version means no update. A higher version is reported by its text. A
                // page without the version span cannot be read. A missing page counts as a
                // failure.
                Assert.Equal("Không có phiên bản launcher mới.", CheckForUpdate(form, string.Format(span, form.GetAppVersion())));
                Assert.Equal("Phát hiện phiên bản mới: 99.0", CheckForUpdate(form, string.Format(span, "99.0")));
                Assert.Equal("Không thể xác định phiên bản mới từ trang cập nhật.", CheckForUpdate(form, "<p>1.0.0</p>"));
                Assert.Equal("Kiểm tra cập nhật launcher thất bại.", CheckForUpdate(form, null));
            }
        }

        [Fact]
        public void Install_CopiesWordMapsLockedAndRewritesHotfix() {
            string server = TestEnv.Serve();
            string game = TestEnv.NewFolder("game");
            using (var form = new Form1()) {
                form.Install(game, false, Default, Default, Default);
            }
            foreach (string name in new[] { "translate_words_map_vi", "translate_words_map_vi_diff" }) {
                string file = Path.Combine(game, name);
                Assert.True(Locker.IsLocked(file));
                // Each copied word map must match its served distribute_ file in size.
                Assert.Equal(new FileInfo(Path.Combine(server, "distribute_" + name)).Length, new FileInfo(file).Length);
            }
            string hotfix = Path.Combine(game, "hotfix_map");
            Assert.True(Locker.IsLocked(hotfix));
            // The served hotfix text stays at the front, and the stale launcher block is stripped.
            Assert.StartsWith("print('hotfix')\n", TestEnv.HotfixText(hotfix));
            Assert.DoesNotContain("-- old block", TestEnv.HotfixText(hotfix));
        }

        [Fact]
        public void Install_RefusesTooSmallDownload() {
            // The test expects a 15000000-byte word map to be refused, while the Chinese test
            // accepts one of 15000001 bytes.
            TestEnv.Serve(wordMapSize: 15000000);
            string game = TestEnv.NewFolder("game");
            using (var form = new Form1()) {
                var error = Assert.Throws<Exception>(() => form.Install(game, false, Default, Default, Default));
                Assert.Equal("Tải file thất bại.", error.Message);
                Assert.Contains("Lỗi khi tải file: Tải file thất bại.", TestEnv.Find<TextBox>(form, "txtLog").Text);
            }
            // A refused download leaves the game folder empty and keeps no cached download.
            Assert.Empty(Directory.GetFiles(game));
            Assert.False(new DownloadManager().HasDownloadedFiles());
        }

        [Fact]
        public void Restore_CopiesOriginalsUnlockedAndTakesOutLauncherBlocks() {
            TestEnv.Serve();
            string game = TestEnv.NewFolder("game");
            string hotfix = Path.Combine(game, "hotfix_map");
            using (var form = new Form1()) {
                // The change goes through chkLuaOption_CheckedChanged, so the installed hotfix
                // gains a WWMVH block for Restore to remove.
                TestEnv.Find<CheckBox>(form, "chkSwitchMap").Checked = true;
                form.Install(game, false, Default, Default, Default);
                Assert.Contains("local WWMVH", TestEnv.HotfixText(hotfix));
                form.Restore(game, false);
            }
            foreach (string name in new[] { "translate_words_map_vi", "translate_words_map_vi_diff" }) {
                string file = Path.Combine(game, name);
                Assert.False(Locker.IsLocked(file));
                // The originals are served as 100 bytes of 'O' and must arrive unlocked.
                Assert.Equal(TestEnv.Filled('O', 100), File.ReadAllBytes(file));
            }
            Assert.StartsWith("print('hotfix')\n", TestEnv.HotfixText(hotfix));
            Assert.DoesNotContain("WWMVH", TestEnv.HotfixText(hotfix));
        }

        [Fact]
        public void ChineseClient_InstallsWithChineseFontBaseAndRestores() {
            TestEnv.Serve();
            string game = TestEnv.NewFolder("game");
            string wordMap = Path.Combine(game, "translate_words_map_zh_cn");
            string hotfix = Path.Combine(game, "hotfix_map_zh");
            using (var form = new Form1()) {
                // Switches the shared FontManager to its Chinese base; the box is unchecked again
                // before disposal so later tests get the English base back.
                TestEnv.Find<CheckBox>(form, "chkChineseClient").Checked = true;
                form.Install(game, true, "genshin", Default, Default);
                Assert.True(Locker.IsLocked(wordMap));
                // With the Chinese base, font 1 overrides FZSKBXKJW.TTF instead of
                // AlegreyaSans-Regular.ttf.
                Assert.Contains("MUI.OverrideFontCache('FZSKBXKJW.TTF','genshin.ttf',0)", TestEnv.HotfixText(hotfix));
                // A Chinese install writes only hotfix_map_zh.
                Assert.False(File.Exists(Path.Combine(game, "hotfix_map")));

                form.Restore(game, true);
                TestEnv.Find<CheckBox>(form, "chkChineseClient").Checked = false;
            }
            Assert.False(Locker.IsLocked(wordMap));
            Assert.Equal(15000001, new FileInfo(wordMap).Length);
            Assert.DoesNotContain("WWMVH", TestEnv.HotfixText(hotfix));
        }

        [Fact]
        public void FontPatch_CopiesFontsWritesOverridesAndKeepsChoice() {
            string game = TestEnv.NewFolder("game");
            FontManager fonts = FontManager.GetInstance();
            // A null log callback is accepted, and Default for font 2 writes no override for that
            // slot.
            string script = fonts.ApplyFontPatch(game, "genshin", Default, "markazi", null);
            Assert.True(File.Exists(Path.Combine(game, "Fonts", "genshin.ttf")));
            Assert.True(File.Exists(Path.Combine(game, "Fonts", "markazi.ttf")));
            Assert.Contains("MUI.OverrideFontCache('AlegreyaSans-Regular.ttf','genshin.ttf',0)", script);
            Assert.Contains("MUI.OverrideFontCache('MrsEavSmaCap.ttf','markazi.ttf',0)", script);
            // The choices are saved and become the defaults that Form1_Load selects.
            Assert.Equal("genshin", FontManager.GetDefaultFont1());
            Assert.Equal("markazi", FontManager.GetDefaultFont3());

            // an unknown font is reported and skipped, the other fonts still applied
            var messages = new List<string>();
            script = fonts.ApplyFontPatch(game, Default, "NoSuchFont", "praise", messages.Add);
            Assert.Contains("Font 'NoSuchFont' không tồn tại trong thư mục font người dùng, bỏ qua.", messages);
            Assert.Contains("MUI.OverrideFontCache('MrsEavSmaCap.ttf','praise.ttf',0)", script);
            // the default entry goes back to the game's font, even after a saved choice
            Assert.DoesNotContain("AlegreyaSans-Regular.ttf", script);
            Assert.Equal(Default, FontManager.GetDefaultFont1());
        }

        [Fact]
        public void AddFont_PutsUserFontInTheThreeListsAndPatchesWithIt() {
            string font = Path.Combine(TestEnv.NewFolder("picked"), "MyFont.ttf");
            // Ten bytes are enough because only an unchanged copy is checked, not a valid font.
            File.WriteAllBytes(font, TestEnv.Filled('F', 10));
            string game = TestEnv.NewFolder("game");
            using (var form = new Form1()) {
                form.AddFont(font);
                foreach (string name in new[] { "cbFont1", "cbFont2", "cbFont3" }) {
                    Assert.Contains("MyFont", TestEnv.Find<ComboBox>(form, name).Items.Cast<string>());
                }
            }
            // After AddFont the patcher accepts the user font and copies it into the game's Fonts
            // folder.
            Assert.Contains("'MyFont.ttf'", FontManager.GetInstance().ApplyFontPatch(game, Default, "MyFont", Default, null));
            Assert.Equal(TestEnv.Filled('F', 10), File.ReadAllBytes(Path.Combine(game, "Fonts", "MyFont.ttf")));
        }

        [Fact]
        public void LuaOptions_AppendBlocksAndKeepOnlyCheckedZhUIText() {
            // The served text is wrapped in the launcher's WWMVH start and end markers.
            string server = TestEnv.Serve(zhuiText: TestEnv.EncryptZhUIText("local WWMVH = 0\nG.ZH_UI = 1\nlocal WWMVHEND = 0\n"));
            string game = TestEnv.NewFolder("game");
            using (var form = new Form1()) {
                TestEnv.Find<CheckBox>(form, "chkTextIdForTrack").Checked = true;
                TestEnv.Find<CheckBox>(form, "chkSwitchMap").Checked = true;
                form.Install(game, false, Default, Default, Default);
            }
            string hotfix = TestEnv.HotfixText(Path.Combine(game, "hotfix_map"));
            Assert.Contains("EntityTextSpanClass.get_text = function(...)", hotfix);
            // The served text is included because text ID for tracks is checked.
            Assert.Contains("G.ZH_UI = 1", hotfix);
            Assert.Contains("rawset(map_vi, '__table_name', 'translate_words_map_vi_fix')", hotfix);

            // decrypted text without the launcher's marker, or data that is not base64, is left out
            var lua = new ExtraLuaFeature { UseTextIdForTrack = true };
            File.WriteAllText(Path.Combine(server, "zhuitext"), TestEnv.EncryptZhUIText("G.ZH_UI = 2"));
            Assert.DoesNotContain("G.ZH_UI = 2", lua.All());
            File.WriteAllText(Path.Combine(server, "zhuitext"), "không phải base64");
            // With invalid data the output ends right after the closing marker, so nothing from
            // the served text is added.
            Assert.EndsWith("local WWMVHEND = 0\n\n", lua.All());
        }

        [Fact]
        public void Clean_EmptiesDownloadsSoTheNextInstallDownloadsAgain() {
            TestEnv.Serve();
            string game = TestEnv.NewFolder("game");
            using (var form = new Form1()) {
                form.Install(game, false, Default, Default, Default);
                var downloads = new DownloadManager();
                Assert.True(downloads.HasDownloadedFiles());
                downloads.CleanDownloadedFiles();
                // The whole download folder, found through the path of any downloaded file, must
                // be empty.
                Assert.Empty(Directory.GetFileSystemEntries(Path.GetDirectoryName(downloads.GetDownloadedFilePath("hotfix_map"))));

                TextBox log = TestEnv.Find<TextBox>(form, "txtLog");
                // Clearing the log first means the next message can only come from the second
                // install.
                log.Clear();
                form.Install(game, false, Default, Default, Default);
                // The second install downloads again instead of reusing files.
                Assert.Contains("Bắt đầu tải file Việt hóa...", log.Text);
            }
        }
    }
}
