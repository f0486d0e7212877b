/*
 * Manages the font choices offered to the user and writes the chosen fonts into the game folder.
 * It also produces script lines that map the game's built-in font names to the copied files. The
 * constructor fills static state: the user font folder, a list that starts with the "Mặc Định"
 * entry, then bundled resource font names, then user .ttf names. It also loads the last three
 * picks from a text file. ApplyFontPatch copies each chosen font into the game's Fonts folder and
 * builds the script text, then saves the picks. removeFontScript matches the marker-wrapped script
 * text that GetLuaScriptForFont produces.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace VietHoaAIWhereWindsMeet {
    public class FontManager {
        /// <summary>
        /// Static and shared by every instance, but rebuilt each time the constructor runs.
        /// </summary>
        private static List<string> _availableFonts;
        /// <summary>
        /// Slots one to three can be switched by UseEnglishFontBase and UseChineseFontBase; slots
        /// four to seven are fixed.
        /// </summary>
        private string F1_GAME_NAME = "AlegreyaSans-Regular.ttf"; // default font 1
        private string F2_GAME_NAME = "AlegreyaSans-Medium.ttf"; // default font 2  
        private string F3_GAME_NAME = "MrsEavSmaCap.ttf"; // default font 3
        private string F4_GAME_NAME = "FZShengSKSJW_Cu.TTF"; // default font 4
        private string F5_GAME_NAME = "fzht.ttf"; // default font 5
        private string F6_GAME_NAME = "FZZJ-LongYTJW.TTF"; // default font 6
        private string F7_GAME_NAME = "ChillLongCangKaiShu_Bold.ttf"; // default font 7
        /// <summary>
        /// Set only by the constructor, yet used by static methods such as GetSavedFonts and
        /// AddUserFont, so an instance must exist (through GetInstance) before they are called.
        /// </summary>
        static string UserFontDir;
        static FontManager _instance;
        static string userLastSelectF1;
        static string userLastSelectF2;
        static string userLastSelectF3;
        public FontManager() {
            UserFontDir = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                "VietHoaAIWhereWindsMeet",
                "Fonts");
            if (!Directory.Exists(UserFontDir)) {
                Directory.CreateDirectory(UserFontDir);
            }
            // Order is the "Mặc Định" entry, then resource names, then user fonts; a user font
            // named like a resource font appears twice.
            _availableFonts = new List<string> { "Mặc Định" };
            _availableFonts.AddRange(Properties.Resources.font_list.Split(','));
            _availableFonts.AddRange(GetSavedFonts());
            // load user last selected fonts if any
            string lastSelectedFontsFile = Path.Combine(UserFontDir, "last_selected_fonts.txt");
            // Needs at least three lines. A shorter file leaves the previous values (null on the
            // first load), while a missing file sets empty strings; GetDefaultFont1..3 treat both
            // as the default.
            if (File.Exists(lastSelectedFontsFile)) {
                var lines = File.ReadAllLines(lastSelectedFontsFile);
                if (lines.Length >= 3) {
                    userLastSelectF1 = lines[0];
                    userLastSelectF2 = lines[1];
                    userLastSelectF3 = lines[2];
                }
            } else {
                userLastSelectF1 = "";
                userLastSelectF2 = "";
                userLastSelectF3 = "";
            }
        }

        /// <summary>
        /// Lazy and unsynchronized; calling the public constructor directly also resets all the
        /// static state.
        /// </summary>
        public static FontManager GetInstance() {
            if (_instance == null) {
                _instance = new FontManager();
            }
            return _instance;
        }

        /// <summary>
        /// Writes one name per line in slot order, the same layout the constructor reads back.
        /// </summary>
        public void SaveUserSelectedFonts(string font1, string font2, string font3) {
            string lastSelectedFontsFile = Path.Combine(UserFontDir, "last_selected_fonts.txt");
            string[] fonts = new string[] { font1, font2, font3 };
            File.WriteAllLines(lastSelectedFontsFile, fonts);
            userLastSelectF1 = font1;
            userLastSelectF2 = font2;
            userLastSelectF3 = font3;
        }


        public static List<string> GetSavedFonts() {
            List<string> result = new List<string>();
            DirectoryInfo dirInfo = new DirectoryInfo(UserFontDir);
            // Returns names without the extension, matching how fonts are listed and later
            // resolved as name + ".ttf".
            foreach (FileInfo file in dirInfo.GetFiles("*.ttf")) {
                result.Add(Path.GetFileNameWithoutExtension(file.Name));
            }

            return result;
        }
        public static void AddUserFont(string fontFilePath) {
            try {
                // Keeps the original file name and overwrites a same-named font; any failure is
                // swallowed and leaves the list unchanged.
                string destPath = Path.Combine(UserFontDir, Path.GetFileName(fontFilePath));
                File.Copy(fontFilePath, destPath, true);

                if (!_availableFonts.Contains(Path.GetFileNameWithoutExtension(fontFilePath))) {
                    _availableFonts.Add(Path.GetFileNameWithoutExtension(fontFilePath));
                }
            } catch (Exception) {
            }
        }

        public List<string> GetResourceFontList() {
            return Properties.Resources.font_list.Split(',').ToList();
        }

        public List<string> GetAvailableFonts() {
            return _availableFonts;
        }

        /// <summary>
        /// Returns the saved pick only when it is still in the list; for example, a saved user font
        /// whose file was deleted before the last restart falls back to "Mặc Định".
        /// </summary>
        public static string GetDefaultFont1() {
            if (_availableFonts.Count == 0) return "Mặc Định";
            if (userLastSelectF1 == null) return "Mặc Định";
            if (string.IsNullOrEmpty(userLastSelectF1)) return "Mặc Định";
            if (_availableFonts.Contains(userLastSelectF1)) return userLastSelectF1;
            return "Mặc Định";
        }

        public static string GetDefaultFont2() {
            if (_availableFonts.Count == 0) return "Mặc Định";
            if (userLastSelectF2 == null) return "Mặc Định";
            if (string.IsNullOrEmpty(userLastSelectF2)) return "Mặc Định";
            if (_availableFonts.Contains(userLastSelectF2)) return userLastSelectF2;
            return "Mặc Định";
        }

        public static string GetDefaultFont3() {
            if (_availableFonts.Count == 0) return "Mặc Định";
            if (userLastSelectF3 == null) return "Mặc Định";
            if (string.IsNullOrEmpty(userLastSelectF3)) return "Mặc Định";
            if (_availableFonts.Contains(userLastSelectF3)) return userLastSelectF3;
            return "Mặc Định";
        }

        public string ApplyFontPatch(string gamePath, string font1Name, string font2Name, string font3Name, Action<string> logCallback) {
            try {
                // Array position decides which game fonts each pick replaces, so the order must
                // stay font1, font2, font3.
                string[] fonts = new string[] { font1Name, font2Name, font3Name };
                string fontsTableLuaScript = "";
                int fontCounter = 0;
                foreach (var f in fonts) {
                    // Incremented before any skip, so each pick stays tied to its slot even when
                    // an earlier one is skipped.
                    fontCounter++;
                    if (f != "Mặc Định") {
                        // A font is usable if its user file exists or it is a resource name;
                        // otherwise it is logged and skipped.
                        if (!File.Exists(Path.Combine(UserFontDir, f + ".ttf"))) {
                            if (!GetResourceFontList().Contains(f)) {
                                if (logCallback != null)
                                    logCallback($"Font '{f}' không tồn tại trong thư mục font người dùng, bỏ qua.");
                                continue;
                            }
                        }

                        if (f != "Mặc Định") {
                            if (logCallback != null)
                                logCallback($"Áp dụng font '{f}'...");
                            // Resource fonts win over a user file of the same name, since this
                            // check comes before the user-folder copy.
                            bool isResourceFile = Properties.Resources.font_list.Split(',').Contains(f);
                            if (!Directory.Exists(Path.Combine(gamePath, "Fonts"))) {
                                Directory.CreateDirectory(Path.Combine(gamePath, "Fonts"));
                            }
                            string dest = Path.Combine(gamePath, "Fonts", f + ".ttf");
                            if (isResourceFile) {
                                // The resource is looked up by the font name itself, and its bytes
                                // are written to the game folder.
                                byte[] data = (byte[])Properties.Resources.ResourceManager.GetObject(f);
                                File.WriteAllBytes(dest, data);
                            } else {
                                File.Copy(Path.Combine(UserFontDir, f + ".ttf"), dest, true);
                            }
                            // Slot 1 overrides F1 plus F4, F5 and F6; slot 2 overrides F2 only;
                            // slot 3 overrides F3 plus "ZHJB-Xiangjiahong.TTF" and F7, all
                            // pointing at the same copied file.
                            string targetFile = fontCounter == 2 ? F2_GAME_NAME : (fontCounter == 1 ? F1_GAME_NAME : F3_GAME_NAME);
                            fontsTableLuaScript += GetLuaScriptForFont(targetFile, dest);
                            if (fontCounter == 1) {
                                fontsTableLuaScript += GetLuaScriptForFont(F4_GAME_NAME, dest);
                                fontsTableLuaScript += GetLuaScriptForFont(F5_GAME_NAME, dest);
                                fontsTableLuaScript += GetLuaScriptForFont(F6_GAME_NAME, dest);
                            }
                            if (fontCounter == 3) {
                                fontsTableLuaScript += GetLuaScriptForFont("ZHJB-Xiangjiahong.TTF", dest); // game secret font name
                                fontsTableLuaScript += GetLuaScriptForFont(F7_GAME_NAME, dest);
                            }
                        }
                    }
                }
                if (logCallback != null)
                    logCallback("Đã áp dụng font thành công.");
                // Reached only without an exception, and saves the picks even when some were
                // skipped.
                SaveUserSelectedFonts(font1Name, font2Name, font3Name);
                // for debug
                Console.WriteLine("Font patch applied:\n" + fontsTableLuaScript);
                return fontsTableLuaScript;
            } catch (Exception ex) {
                if (logCallback != null)
                    logCallback("Lỗi khi áp dụng font patch: " + ex.Message);
            }
            // Returns an empty string after any failure, so the caller gets no partial script.
            return "";
        }

        string GetLuaScriptForFont(string name, string path) {
            // Only the file name, with single quotes escaped for the quoted literal, goes into the
            // script, not the full path.
            string fileName = Path.GetFileName(path).Replace("'", "\\'");
            // Each entry is wrapped in the WWMVH and WWMVHEND marker lines that removeFontScript
            // searches for.
            return $"local WWMVH=0;\nMUI.OverrideFontCache('{name}','{fileName}',0)\nlocal WWMVHEND=0;\n";
        }

        /// <summary>
        /// Call before ApplyFontPatch; it changes which names slots one to three override.
        /// </summary>
        public void UseEnglishFontBase() {
            F1_GAME_NAME = "AlegreyaSans-Regular.ttf";
            F2_GAME_NAME = "AlegreyaSans-Medium.ttf";
            F3_GAME_NAME = "MrsEavSmaCap.ttf";
        }

        public void UseChineseFontBase() {
            F1_GAME_NAME = "FZSKBXKJW.TTF";
            F2_GAME_NAME = "AaShiSongTi-2.ttf";
            F3_GAME_NAME = "ZHJB-Xiangjiahong.TTF";
        }

        /// <summary>
        /// The greedy [\s\S]* spans from the first start marker to the last end marker, so one
        /// match removes every concatenated entry and anything between them.
        /// </summary>
        public static Regex removeFontScript = new Regex(@"local WWMVH([\s\S]*)local WWMVHEND ?= ?0;?", RegexOptions.Compiled);
    }
}
