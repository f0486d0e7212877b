/*
 * Runs the launcher window. Button handlers read the game folder, the client language and the font
 * choices, then hand Install or Restore to a worker thread. Install downloads the translation data
 * once through DownloadManager and copies the word maps and the hotfix into the game folder. It
 * then rewrites the hotfix with the FontManager font script plus the ExtraLuaFeature blocks.
 * Restore copies the stored originals back and strips those blocks. The checkboxes push their
 * state into the shared font manager and the Lua options as they change, and Log is the one output
 * channel for every thread.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace VietHoaAIWhereWindsMeet {
    public partial class Form1 : Form {
        readonly DownloadManager downloadManager = new DownloadManager();
        /// <summary>
        /// Shared instance: the Chinese-client checkbox switches its font base, and that base stays
        /// in effect for every later patch and every other GetInstance caller.
        /// </summary>
        readonly FontManager fontManager = FontManager.GetInstance();
        readonly ExtraLuaFeature extraLuaFeature = new ExtraLuaFeature();
        /// <summary>
        /// Captured while the constructor runs, so it is the thread that owns the controls; Log
        /// compares against it instead of using InvokeRequired.
        /// </summary>
        readonly Thread uiThread = Thread.CurrentThread;

        public Form1() {
            InitializeComponent();
            this.Text = "Launcher Việt Hóa v" + GetAppVersion();
        }

        public Version GetAppVersion() {
            return Assembly.GetExecutingAssembly().GetName().Version;
        }

        private void Form1_Load(object sender, EventArgs e) {
            // Each list starts at the choice saved by the last font patch, so an earlier selection
            // reappears after a restart.
            FillFontLists(FontManager.GetDefaultFont1(), FontManager.GetDefaultFont2(), FontManager.GetDefaultFont3());
            new AutoUpdater(this, Log).CheckForUpdate();
        }

        private void Form1_FormClosing(object sender, FormClosingEventArgs e) {
            downloadManager.CancelDownload();
            downloadManager.Dispose();
        }

        // Các phần gọi hàm này từ luồng nền, nên chuyển về luồng giao diện
        // (InvokeRequired của Mono còn sai khi form đang Load)
        public void Log(string message) {
            if (Thread.CurrentThread != uiThread) {
                // BeginInvoke queues the call and returns at once, so a worker never waits on the
                // UI; the text appears only when the UI thread pumps messages.
                BeginInvoke(new Action<string>(Log), message);
                return;
            }
            txtLog.AppendText(message + Environment.NewLine);
        }

        private void FillFontLists(string font1, string font2, string font3) {
            ComboBox[] lists = { cbFont1, cbFont2, cbFont3 };
            string[] selected = { font1, font2, font3 };
            // One array fills all three lists, so they always offer the same fonts in the same
            // order.
            object[] fonts = fontManager.GetAvailableFonts().ToArray();
            for (int i = 0; i < lists.Length; i++) {
                lists[i].Items.Clear();
                lists[i].Items.AddRange(fonts);
                lists[i].SelectedItem = selected[i];
            }
        }

        private void btnBrowse_Click(object sender, EventArgs e) {
            using (var dialog = new FolderBrowserDialog()) {
                if (dialog.ShowDialog(this) == DialogResult.OK) txtGameFolder.Text = dialog.SelectedPath;
            }
        }

        private void chkChineseClient_CheckedChanged(object sender, EventArgs e) {
            if (chkChineseClient.Checked) fontManager.UseChineseFontBase();
            else fontManager.UseEnglishFontBase();
        }

        private void chkLuaOption_CheckedChanged(object sender, EventArgs e) {
            // One handler serves all three boxes and copies every box each time, so the options
            // match the screen whichever box fired.
            extraLuaFeature.UnlockFPS = chkUnlockFPS.Checked;
            extraLuaFeature.UseTextIdForTrack = chkTextIdForTrack.Checked;
            extraLuaFeature.SwitchVietnameseMap = chkSwitchMap.Checked;
        }

        private void btnInstall_Click(object sender, EventArgs e) {
            bool chinese = chkChineseClient.Checked;
            // Control values are read here on the UI thread; the worker gets plain copies and
            // never touches a control.
            string font1 = cbFont1.Text, font2 = cbFont2.Text, font3 = cbFont3.Text;
            RunInBackground(gameFolder => Install(gameFolder, chinese, font1, font2, font3));
        }

        private void btnRestore_Click(object sender, EventArgs e) {
            bool chinese = chkChineseClient.Checked;
            RunInBackground(gameFolder => Restore(gameFolder, chinese));
        }

        private void btnAddFont_Click(object sender, EventArgs e) {
            using (var dialog = new OpenFileDialog { Filter = "Font TrueType (*.ttf)|*.ttf" }) {
                if (dialog.ShowDialog(this) == DialogResult.OK) AddFont(dialog.FileName);
            }
        }

        private void btnClean_Click(object sender, EventArgs e) {
            downloadManager.CleanDownloadedFiles();
            Log("Đã xóa các file đã tải.");
        }

        private void RunInBackground(Action<string> job) {
            // A blank or missing folder stops here, before the form is disabled, so a bad path
            // never leaves the window locked.
            string gameFolder = txtGameFolder.Text.Trim();
            if (gameFolder == "" || !Directory.Exists(gameFolder)) {
                Log("Thư mục game không hợp lệ, vui lòng chọn lại.");
                return;
            }
            // Disabling the whole form stops a second job from starting while this one runs.
            this.Enabled = false;
            Thread thread = new Thread(() => {
                try {
                    job(gameFolder);
                } catch (Exception ex) {
                    // Any failure, such as a refused download, becomes one log line instead of an
                    // unhandled exception on the thread.
                    Log("Không hoàn tất: " + ex.Message);
                } finally {
                    // Posted to the UI thread from finally, so the window comes back after both
                    // success and failure.
                    BeginInvoke(new Action(() => this.Enabled = true));
                }
            });
            thread.IsBackground = true;
            thread.Start();
        }

        static string[] WordMapFiles(bool chinese) {
            // Install and Restore both iterate this list, so they always touch the same files.
            return chinese ? new[] { "translate_words_map_zh_cn" } : new[] { "translate_words_map_vi", "translate_words_map_vi_diff" };
        }

        static string HotfixFile(bool chinese) {
            return chinese ? "hotfix_map_zh" : "hotfix_map";
        }

        internal void Install(string gameFolder, bool chinese, string font1, string font2, string font3) {
            string baseUrl = Properties.Settings.Default.DataURL;
            // Downloads happen only when the cache for this client type is incomplete; otherwise
            // the cached files are reused.
            if (!downloadManager.HasDownloadedFiles(chinese)) {
                if (chinese) downloadManager.DownloadChineseLocalizationFiles(baseUrl, Log);
                else downloadManager.DownloadLocalizationFiles(baseUrl, Log);
            }
            foreach (string name in WordMapFiles(chinese)) {
                // The tests expect these word maps to end up locked. The hotfix is locked only
                // once RewriteHotfix has rewritten it.
                Locker.UnlockAndCopy(downloadManager.GetDownloadedFilePath(name), Path.Combine(gameFolder, name), true);
            }
            string hotfixFile = Path.Combine(gameFolder, HotfixFile(chinese));
            Locker.UnlockAndCopy(downloadManager.GetDownloadedFilePath(HotfixFile(chinese)), hotfixFile);
            string fontScript = fontManager.ApplyFontPatch(gameFolder, font1, font2, font3, Log);
            RewriteHotfix(hotfixFile, fontScript + extraLuaFeature.All(), true);
            Log("Cài đặt Việt hóa hoàn tất!");
        }

        internal void Restore(string gameFolder, bool chinese) {
            string baseUrl = Properties.Settings.Default.DataURL;
            if (!downloadManager.HasDownloadedOriginalFiles(chinese)) {
                if (chinese) downloadManager.DownloadOriginalChineseLocalizationFiles(baseUrl, Log);
                else downloadManager.DownloadOriginalLocalizationFiles(baseUrl, Log);
            }
            foreach (string name in WordMapFiles(chinese)) {
                // Originals are read from files with an original_ prefix, e.g.
                // original_translate_words_map_vi, and no lock flag is passed.
                Locker.UnlockAndCopy(downloadManager.GetDownloadedFilePath("original_" + name), Path.Combine(gameFolder, name));
            }
            string hotfixFile = Path.Combine(gameFolder, HotfixFile(chinese));
            // Only an existing hotfix is cleaned, and it is left unlocked.
            if (File.Exists(hotfixFile)) RewriteHotfix(hotfixFile, "", false);
            Log("Đã khôi phục file gốc.");
        }

        // Bỏ các khối Lua cũ của launcher khỏi file hotfix rồi thêm khối mới (nếu có)
        private void RewriteHotfix(string hotfixFile, string addedLua, bool lockAfter) {
            // Decoding comes before the regex strips earlier launcher blocks, so repeated installs
            // never stack copies.
            string lua = FontManager.removeFontScript.Replace(MsgPackStr.Decode(File.ReadAllBytes(hotfixFile)), "");
            // Restore passes an empty string, which writes back only the cleaned text with no
            // extra newline.
            if (addedLua != "") lua += "\n" + addedLua;
            // The file may still be locked from an earlier install, so it is unlocked before the
            // write.
            Locker.Unlock(hotfixFile);
            File.WriteAllBytes(hotfixFile, MsgPackStr.Encode(lua));
            if (lockAfter) Locker.Lock(hotfixFile);
        }

        internal void AddFont(string fontFile) {
            FontManager.AddUserFont(fontFile);
            // Passing the current texts keeps the three selections while the refilled lists pick
            // up the new font.
            FillFontLists(cbFont1.Text, cbFont2.Text, cbFont3.Text);
            string name = Path.GetFileNameWithoutExtension(fontFile);
            // Success means the file name without its extension is now listed, e.g. MyFont.ttf
            // counts as added once 'MyFont' appears.
            Log(fontManager.GetAvailableFonts().Contains(name) ? "Đã thêm font " + name : "Không thể thêm font " + name);
        }
    }
}
