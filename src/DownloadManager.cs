/*
 * Downloads localization data files into a fixed folder under the system temp path and reports
 * progress through a log callback. Each Download method builds URLs as baseUrl plus "/distribute_"
 * plus a file name. It fetches the files one after another with a fresh WebClient and, for the
 * large word maps, rejects files that are too small. Errors are logged and rethrown to the caller.
 * The Has methods check only whether the expected files exist. GetDownloadedFilePath,
 * CancelDownload, Dispose and CleanDownloadedFiles work on the same folder and on the most recent
 * client.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Net;

namespace VietHoaAIWhereWindsMeet {
    public class DownloadManager {
        /// <summary>
        /// Replaced by every Download call, so CancelDownload and Dispose reach only the client
        /// from the latest call; it is null until the first download.
        /// </summary>
        private WebClient _webClient;
        /// <summary>
        /// Every file name this class reads or writes is resolved against this one folder, so both
        /// language sets and their original copies share it.
        /// </summary>
        private string _downloadFolder;
        public event EventHandler<DownloadProgressChangedEventArgs> DownloadProgressChanged;
        public event EventHandler<AsyncCompletedEventArgs> DownloadCompleted;

        public DownloadManager() {
            _downloadFolder = Path.Combine(Path.GetTempPath(), "VietHoaWWM");
            if (!Directory.Exists(_downloadFolder)) Directory.CreateDirectory(_downloadFolder);
        }

        /// <summary>
        /// The size must be strictly greater than minSize: with minSize 15000000, a file of exactly
        /// 15,000,000 bytes fails, as does a missing file.
        /// </summary>
        bool ValidateDownloadedData(string filename, long minSize) {
            FileInfo fileInfo = new FileInfo(filename);
            return fileInfo.Exists && fileInfo.Length > minSize;
        }
        // Download the Chinese files into the folder
        // 1. translate_words_map_zh_cn
        // 2. hotfix_map_zh
        public void DownloadChineseLocalizationFiles(string baseUrl, Action<string> logCallback) {
            // Downloads the Chinese word map and then the hotfix map, in that order; a failure on
            // the word map means the hotfix map is never fetched.
            try {
                logCallback?.Invoke("Bắt đầu tải file Việt hóa...");

                // The handlers forward the client's progress and completion to this class's public
                // events, after logging a result message for completion.
                _webClient = new WebClient();
                _webClient.DownloadProgressChanged += (s, e) => DownloadProgressChanged?.Invoke(s, e);
                _webClient.DownloadFileCompleted += (s, e) => {
                    if (e.Error != null) logCallback?.Invoke("Lỗi khi tải file: " + e.Error.Message);
                    else if (e.Cancelled) logCallback?.Invoke("Tải file bị hủy.");
                    else logCallback?.Invoke("Tải file Việt hóa thành công!");
                    DownloadCompleted?.Invoke(s, e);
                };

                // Remote names carry a "distribute_" prefix that the local file names drop.
                string wordMapUrl = baseUrl + "/distribute_translate_words_map_zh_cn";
                string hotfixMapUrl = baseUrl + "/distribute_hotfix_map_zh";

                string wordMapFile = Path.Combine(_downloadFolder, "translate_words_map_zh_cn");
                string hotfixMapFile = Path.Combine(_downloadFolder, "hotfix_map_zh");

                logCallback?.Invoke("Đang tải translate_words_map_zh_cn...");
                // A synchronous download that overwrites any earlier file of the same name; a
                // network error is thrown here and handled by the catch below.
                _webClient.DownloadFile(new Uri(wordMapUrl), wordMapFile);
                // A word map of 15,000,000 bytes or less is deleted and treated as a failed
                // download.
                if (!ValidateDownloadedData(wordMapFile, 15000000)) {
                    File.Delete(wordMapFile);
                    throw new Exception("Tải file thất bại.");
                }
                logCallback?.Invoke("Đã tải translate_words_map_zh_cn");

                logCallback?.Invoke("Đang tải hotfix_map...");
                // The hotfix map has no size check; only a thrown error marks it as failed.
                _webClient.DownloadFile(new Uri(hotfixMapUrl), hotfixMapFile);
                logCallback?.Invoke("Đã tải hotfix_map");

                logCallback?.Invoke("Hoàn thành tải tất cả file Việt hóa!");
            } catch (Exception ex) {
                // The error is logged and then rethrown, so callers must catch it as well; a size
                // failure shows only the generic message thrown above.
                logCallback?.Invoke("Lỗi khi tải file: " + ex.Message);
                throw;
            }
        }

        // Download the original Chinese files into the folder
        // 1.original_translate_words_map_zh_cn
        public void DownloadOriginalChineseLocalizationFiles(string baseUrl, Action<string> logCallback) {
            // Fetches only the original Chinese word map, with the same 15,000,000-byte minimum as
            // the patched one.
            try {
                logCallback?.Invoke("Bắt đầu tải file gốc Tiếng Trung...");

                _webClient = new WebClient();
                _webClient.DownloadProgressChanged += (s, e) => DownloadProgressChanged?.Invoke(s, e);
                _webClient.DownloadFileCompleted += (s, e) => {
                    if (e.Error != null) logCallback?.Invoke("Lỗi khi tải file: " + e.Error.Message);
                    else if (e.Cancelled) logCallback?.Invoke("Tải file bị hủy.");
                    else logCallback?.Invoke("Tải file Tiếng Trung thành công!");
                    DownloadCompleted?.Invoke(s, e);
                };

                // The "original_" prefix keeps this copy apart from the patched Chinese map in the
                // same folder.
                string wordMapUrl = baseUrl + "/distribute_original_translate_words_map_zh_cn";
                string wordMapFile = Path.Combine(_downloadFolder, "original_translate_words_map_zh_cn");

                logCallback?.Invoke("Đang tải translate_words_map_zh_cn...");
                _webClient.DownloadFile(new Uri(wordMapUrl), wordMapFile);
                if (!ValidateDownloadedData(wordMapFile, 15000000)) {
                    File.Delete(wordMapFile);
                    throw new Exception("Tải file thất bại.");
                }
                logCallback?.Invoke("Đã tải translate_words_map_zh_cn");

                logCallback?.Invoke("Hoàn thành tải tất cả file gốc Tiếng Trung!");
            } catch (Exception ex) {
                logCallback?.Invoke("Lỗi khi tải file: " + ex.Message);
                throw;
            }
        }

        // Download the files into the folder
        // 1. translate_words_map_vi
        // 2. translate_words_map_vi_diff
        // 3. hotfix_map
        public void DownloadLocalizationFiles(string baseUrl, Action<string> logCallback) {
            // Fetches the Vietnamese word map, its diff, then the hotfix map; if the diff fails,
            // the word map written before it stays on disk.
            try {
                logCallback?.Invoke("Bắt đầu tải file Việt hóa...");

                _webClient = new WebClient();
                _webClient.DownloadProgressChanged += (s, e) => DownloadProgressChanged?.Invoke(s, e);
                _webClient.DownloadFileCompleted += (s, e) => {
                    if (e.Error != null) logCallback?.Invoke("Lỗi khi tải file: " + e.Error.Message);
                    else if (e.Cancelled) logCallback?.Invoke("Tải file bị hủy.");
                    else logCallback?.Invoke("Tải file Việt hóa thành công!");
                    DownloadCompleted?.Invoke(s, e);
                };

                string wordMapUrl = baseUrl + "/distribute_translate_words_map_vi";
                string wordMapDiffUrl = baseUrl + "/distribute_translate_words_map_vi_diff";
                string hotfixMapUrl = baseUrl + "/distribute_hotfix_map";

                string wordMapFile = Path.Combine(_downloadFolder, "translate_words_map_vi");
                string wordMapDiffFile = Path.Combine(_downloadFolder, "translate_words_map_vi_diff");
                string hotfixMapFile = Path.Combine(_downloadFolder, "hotfix_map");

                logCallback?.Invoke("Đang tải translate_words_map_vi...");
                _webClient.DownloadFile(new Uri(wordMapUrl), wordMapFile);
                if (!ValidateDownloadedData(wordMapFile, 15000000)) {
                    File.Delete(wordMapFile);
                    throw new Exception("Tải file thất bại.");
                }
                logCallback?.Invoke("Đã tải translate_words_map_vi");

                logCallback?.Invoke("Đang tải translate_words_map_vi_diff...");
                _webClient.DownloadFile(new Uri(wordMapDiffUrl), wordMapDiffFile);
                // The diff has its own, lower threshold of 1,500,000 bytes.
                if (!ValidateDownloadedData(wordMapDiffFile, 1500000)) {
                    File.Delete(wordMapDiffFile);
                    throw new Exception("Tải file thất bại.");
                }
                logCallback?.Invoke("Đã tải translate_words_map_vi_diff");

                logCallback?.Invoke("Đang tải hotfix_map...");
                _webClient.DownloadFile(new Uri(hotfixMapUrl), hotfixMapFile);
                logCallback?.Invoke("Đã tải hotfix_map");

                logCallback?.Invoke("Hoàn thành tải tất cả file Việt hóa!");
            } catch (Exception ex) {
                logCallback?.Invoke("Lỗi khi tải file: " + ex.Message);
                throw;
            }
        }


        // Download the original files into the folder
        // 1. translate_words_map_vi
        // 2. translate_words_map_vi_diff
        public void DownloadOriginalLocalizationFiles(string baseUrl, Action<string> logCallback) {
            // Fetches the original Vietnamese word map and diff with no size checks, so an empty
            // or truncated response is kept as long as no error is thrown.
            try {
                logCallback?.Invoke("Bắt đầu tải file tiếng Việt...");

                _webClient = new WebClient();
                _webClient.DownloadProgressChanged += (s, e) => DownloadProgressChanged?.Invoke(s, e);
                _webClient.DownloadFileCompleted += (s, e) => {
                    if (e.Error != null) logCallback?.Invoke("Lỗi khi tải file: " + e.Error.Message);
                    else if (e.Cancelled) logCallback?.Invoke("Tải file bị hủy.");
                    else logCallback?.Invoke("Tải file tiếng Việt thành công!");
                    DownloadCompleted?.Invoke(s, e);
                };

                string wordMapUrl = baseUrl + "/distribute_original_translate_words_map_vi";
                string wordMapDiffUrl = baseUrl + "/distribute_original_translate_words_map_vi_diff";

                string wordMapFile = Path.Combine(_downloadFolder, "original_translate_words_map_vi");
                string wordMapDiffFile = Path.Combine(_downloadFolder, "original_translate_words_map_vi_diff");

                logCallback?.Invoke("Đang tải translate_words_map_vi...");
                _webClient.DownloadFile(new Uri(wordMapUrl), wordMapFile);
                logCallback?.Invoke("Đã tải translate_words_map_vi");

                logCallback?.Invoke("Đang tải translate_words_map_vi_diff...");
                _webClient.DownloadFile(new Uri(wordMapDiffUrl), wordMapDiffFile);
                logCallback?.Invoke("Đã tải translate_words_map_vi_diff");

                logCallback?.Invoke("Hoàn thành tải tất cả file tiếng Việt!");
            } catch (Exception ex) {
                logCallback?.Invoke("Lỗi khi tải file: " + ex.Message);
                throw;
            }
        }

        // Hàm để lấy đường dẫn tới file đã tải
        public string GetDownloadedFilePath(string fileName) {
            // Only joins the name to the download folder; it does not check that the file exists.
            return Path.Combine(_downloadFolder, fileName);
        }

        // Hàm để kiểm tra xem đã tải file hay chưa
        public bool HasDownloadedFiles(bool isChineseVersion = false) {
            // Checks only existence, not size, and never looks at the hotfix maps, so it can be
            // true while a hotfix map is missing.
            if (isChineseVersion) {
                string wordMapFile = Path.Combine(_downloadFolder, "translate_words_map_zh_cn");
                return File.Exists(wordMapFile);
            } else {
                string wordMapFile = Path.Combine(_downloadFolder, "translate_words_map_vi");
                string wordMapDiffFile = Path.Combine(_downloadFolder, "translate_words_map_vi_diff");
                return File.Exists(wordMapFile) && File.Exists(wordMapDiffFile);
            }
        }

        // Hàm để kiểm tra xem đã tải file gốc hay chưa
        public bool HasDownloadedOriginalFiles(bool isChineseVersion = false) {
            // Same existence-only check for the "original_" copies.
            if (isChineseVersion) {
                string wordMapFile = Path.Combine(_downloadFolder, "original_translate_words_map_zh_cn");
                return File.Exists(wordMapFile);
            } else {
                string wordMapFile = Path.Combine(_downloadFolder, "original_translate_words_map_vi");
                string wordMapDiffFile = Path.Combine(_downloadFolder, "original_translate_words_map_vi_diff");
                return File.Exists(wordMapFile) && File.Exists(wordMapDiffFile);
            }
        }

        public void CancelDownload() {
            // Acts only on the client from the latest Download call; before any download it does
            // nothing.
            _webClient?.CancelAsync();
        }

        public void Dispose() {
            _webClient?.Dispose();
        }

        // Xóa toàn bộ file đã tải trong thư mục tạm
        public void CleanDownloadedFiles() {
            // Deleting and recreating the whole folder also clears files this class did not write.
            // Any error is swallowed, so the folder may be left partly removed or missing.
            try {
                // Xóa cả thư mục rồi tạo lại (nhanh & sạch hơn)
                if (Directory.Exists(_downloadFolder)) {
                    Directory.Delete(_downloadFolder, true);
                }
                // Tạo lại thư mục nếu cần
                if (!Directory.Exists(_downloadFolder)) {
                    Directory.CreateDirectory(_downloadFolder);
                }
            } catch (Exception) {
            }
        }
    }
}
