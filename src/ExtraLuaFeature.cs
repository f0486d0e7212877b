/*
 * Builds one Lua text from optional snippets chosen by three flags, and All joins them in a fixed
 * order: track text, downloaded UI text, then the map switch. Each built-in snippet begins with a
 * local WWMVH line and ends with a local WWMVHEND line. ZhUIText uses the first of these lines to
 * check a downloaded script. The downloaded script is fetched over HTTP, Base64-decoded and
 * AES-decrypted, and any failure along that path yields an empty string, so callers never get an
 * exception from All.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;

namespace VietHoaAIWhereWindsMeet
{
    public class ExtraLuaFeature
    {
        public bool UnlockFPS { get; set; }
        public bool UseTextIdForTrack { get; set; }

        public bool SwitchVietnameseMap { get; set; }

        /// <summary>
        /// Scripts are joined with single newlines, so a disabled or failed part adds nothing,
        /// while an empty string from an enabled part still adds an extra blank line. With no flags
        /// set the result is an empty string.
        /// </summary>
        public string All()
        {
            var scripts = new List<string>();
            if (UnlockFPS) scripts.Add(UnlockFPSLua());
            // Both the track-text hook and the downloaded UI text are added together under this
            // one flag.
            if (UseTextIdForTrack)
            {
                scripts.Add(TextIdForTrack());
                scripts.Add(ZhUIText());
            }
            if (SwitchVietnameseMap) scripts.Add(SwitchVietnameseMapPath());
            return string.Join("\n", scripts);
        }

        private string UnlockFPSLua()
        {
            return "";
        }

        private string TextIdForTrack()
        {
            // The Lua keeps the original get_text and replaces it with a wrapper that switches
            // G.LANG_CODE to 'en' only for the length of that call and then restores the previous
            // code. This makes track text resolve in English while the rest of the client keeps
            // its language.
            string script =
                "local WWMVH = 0\n" +
                "local EntityTextSpanClass = require('hexm.client.entities.local.space_members.dialogs2.tracks.entity_tracks.entity_text_track').EntityTextSpan\n" +
                "local oget_text = EntityTextSpanClass.get_text\n" +
                "EntityTextSpanClass.get_text = function(...)\n" +
                "    local oLC = G.LANG_CODE\n" +
                "    G.LANG_CODE = 'en'\n" +
                "    local ret = oget_text(...)\n" +
                "    G.LANG_CODE = oLC\n" +
                "    return ret\n" +
                "end\n" +
                "G.LANG_GROUP = 2\n" +
                "local WWMVHEND = 0\n";
            return script;
        }

        private string ZhUIText()
        {
            // DataURL comes from application settings, so the source can be changed in
            // configuration without rebuilding.
            var url = Properties.Settings.Default.DataURL + "/zhuitext";
            

            // UTF-8 bytes of a 32-character key give a 256-bit AES key, and 16 characters give the
            // 16-byte IV that CBC mode requires.
            string key = "REPLACE_WITH_32_BYTE_AES_KEY____";
            string iv = "0000000000000000";

            var check = "local WWMVH";
            try
            {
                using (var client = new System.Net.WebClient())
                {
                    var data = client.DownloadData(url);
                    if (data is null || data.Length == 0) return "";
                    // The response body is Base64 text, so it is decoded as UTF-8 before the
                    // Base64 conversion; malformed Base64 throws and ends in the catch below.
                    byte[] rawEncrypted = Convert.FromBase64String(Encoding.UTF8.GetString(data));
                    var decrypted = DecryptAes256(rawEncrypted, Encoding.UTF8.GetBytes(key), Encoding.UTF8.GetBytes(iv));
                    Console.WriteLine("Decrypted Content Base lenght: " + data.Length);
                    // Only a result containing the WWMVH marker is accepted. A wrong key or
                    // corrupt data, which makes DecryptAes256 return an empty string, therefore
                    // also gives an empty string here.
                    if (decrypted.Contains(check)) return decrypted;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
            return "";
        }

        
        /// <summary>
        /// Decrypts in CBC mode with PKCS7 padding and reads the plaintext as UTF-8. A bad key size
        /// or bad padding is caught and reported as an empty string, not thrown.
        /// </summary>
        private string DecryptAes256(byte[] data, byte[] key, byte[] iv)
        {
            try
            {
                using (Aes aes = Aes.Create())
                {
                    aes.Key = key;
                    aes.IV = iv;
                    aes.Mode = CipherMode.CBC;
                    aes.Padding = PaddingMode.PKCS7;

                    using (var decryptor = aes.CreateDecryptor())
                    {
                        byte[] decryptedBytes = decryptor.TransformFinalBlock(data, 0, data.Length);
                        return Encoding.UTF8.GetString(decryptedBytes);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("AES Decryption Error: " + ex.Message);
                return "";
            }
        }
        
        private string SwitchVietnameseMapPath()
        {
            // rawset writes __table_name directly into the table without calling any __newindex
            // metamethod, and reload then runs with the new name in place.
            string script =
                "local WWMVH = 0\n" +
                "local map_vi = G.datam.translate_words_map_vi\n" +
                "rawset(map_vi, '__table_name', 'translate_words_map_vi_fix')\n" +
                "map_vi:reload()\n" +
                "local WWMVHEND = 0\n";
            return script;
        }
    }
}
