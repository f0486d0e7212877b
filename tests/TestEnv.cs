using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace VietHoaAIWhereWindsMeet.Tests {
    // Temporary folders for the tests: the user's font folder, game folders and the translation data
    // that DataURL points at (a file:// folder laid out as the server serves it).
    static class TestEnv {
        public const string HotfixLua = "print('hotfix')\nlocal WWMVH = 0\n-- old block\nlocal WWMVHEND = 0\n";
        static readonly string Root = Path.Combine(Path.GetTempPath(), "viethoa-tests-" + Guid.NewGuid().ToString("N"));

        static readonly string UserData = Path.Combine(Root, "userdata");

        static TestEnv() {
            // FontManager keeps its fonts under LocalApplicationData, which Mono reads from XDG_DATA_HOME
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", UserData);
            Directory.CreateDirectory(UserData);
        }

        // Called after each test: the word maps are large.
        public static void DeleteFolders() {
            foreach (string dir in Directory.GetDirectories(Root)) {
                if (dir != UserData) Directory.Delete(dir, true);
            }
        }

        public static string NewFolder(string name) {
            string path = Path.Combine(Root, name + "-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(path);
            return path;
        }

        // Lays out the translation data, points DataURL at it and empties the download folder.
        public static string Serve(int wordMapSize = 15000001, string zhuiText = null) {
            string dir = NewFolder("server");
            File.WriteAllBytes(Path.Combine(dir, "distribute_translate_words_map_vi"), Filled('T', wordMapSize));
            File.WriteAllBytes(Path.Combine(dir, "distribute_translate_words_map_zh_cn"), Filled('T', wordMapSize));
            File.WriteAllBytes(Path.Combine(dir, "distribute_translate_words_map_vi_diff"), Filled('D', 1500001));
            File.WriteAllBytes(Path.Combine(dir, "distribute_original_translate_words_map_vi"), Filled('O', 100));
            File.WriteAllBytes(Path.Combine(dir, "distribute_original_translate_words_map_vi_diff"), Filled('O', 100));
            // the Chinese original is held to the same size check as the translation
            File.WriteAllBytes(Path.Combine(dir, "distribute_original_translate_words_map_zh_cn"), Filled('O', 15000001));
            File.WriteAllBytes(Path.Combine(dir, "distribute_hotfix_map"), MsgPackStr.Encode(HotfixLua));
            File.WriteAllBytes(Path.Combine(dir, "distribute_hotfix_map_zh"), MsgPackStr.Encode(HotfixLua));
            if (zhuiText != null) File.WriteAllText(Path.Combine(dir, "zhuitext"), zhuiText);
            Properties.Settings.Default["DataURL"] = new Uri(dir).AbsoluteUri;
            new DownloadManager().CleanDownloadedFiles();
            return dir;
        }

        // zhuitext as the data server sends it: base64 of AES-256-CBC with the key and IV of ExtraLuaFeature
        public static string EncryptZhUIText(string lua) {
            using (Aes aes = Aes.Create()) {
                aes.Key = Encoding.UTF8.GetBytes("REPLACE_WITH_32_BYTE_AES_KEY____");
                aes.IV = Encoding.UTF8.GetBytes("0000000000000000");
                byte[] plain = Encoding.UTF8.GetBytes(lua);
                return Convert.ToBase64String(aes.CreateEncryptor().TransformFinalBlock(plain, 0, plain.Length));
            }
        }

        public static byte[] Filled(char c, int size) {
            return Enumerable.Repeat((byte)c, size).ToArray();
        }

        public static string HotfixText(string file) {
            return MsgPackStr.Decode(File.ReadAllBytes(file));
        }

        public static T Find<T>(Form form, string name) where T : Control {
            return (T)form.Controls.Find(name, true).Single();
        }
    }
}
