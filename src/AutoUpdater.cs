/*
 * Checks a remote page for a newer launcher version and, if the user agrees, replaces the
 * installed files with a downloaded zip. CheckForUpdate does the network fetch and regex parsing
 * on a background thread. When the page has a higher version and a download link, it hands control
 * to the UI thread to ask the user. PromptAndApplyUpdate then downloads and extracts the zip on a
 * second worker thread. It writes a batch script that kills this process, copies the new files
 * over the install folder and restarts the executable, and then exits the application.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;

namespace VietHoaAIWhereWindsMeet {
    internal class AutoUpdater {
        readonly Form1 mainForm;
        /// <summary>
        /// Read once when the updater is constructed, so a settings change takes effect only for a
        /// new instance.
        /// </summary>
        readonly string updateURL = Properties.Settings.Default.UpdateURL;
        /// <summary>
        /// Only the first match is used; the capture accepts any run of digits and dots, so text
        /// such as "." can reach IsNewerVersion and be rejected there.
        /// </summary>
        readonly Regex updateRegex = new Regex(@"<span version-window[^>]+>(?<version>[\d\.]+)</span>");
        /// <summary>
        /// Takes the href of the first anchor that carries the download-window attribute, up to the
        /// next double quote.
        /// </summary>
        readonly Regex downloadRegex = new Regex(@"<a download-window[^>]+href=""(?<url>[^""]+)""");
        /// <summary>
        /// May be null; every use goes through ?.Invoke.
        /// </summary>
        Action<string> logger;

        public AutoUpdater(Form1 mainForm, Action<string> logCallback) {
            this.mainForm = mainForm;
            this.logger = logCallback;
        }

        public void CheckForUpdate() {
            // Read on the calling thread before the worker starts, so the worker never touches the
            // form to get it.
            Version currentVersion = this.mainForm.GetAppVersion();
            Console.WriteLine($"Current version: {currentVersion}");

            // Any failure in the fetch or parsing, including a network error, ends in the same
            // single log message and never reaches the caller.
            Thread thread = new Thread(() => {
                try {
                    logger?.Invoke("Đang kiểm tra cập nhật...");
                    string response;
                    using (var client = new WebClient()) {
                        response = client.DownloadString(updateURL);
                    }

                    var match = updateRegex.Match(response);
                    if (match.Success) {
                        string latestVersion = match.Groups["version"].Value;
                        if (IsNewerVersion(currentVersion, latestVersion)) {
                            logger?.Invoke("Phát hiện phiên bản mới: " + latestVersion);
                            var linkMatch = downloadRegex.Match(response);
                            // When a newer version is found but no download link matches, nothing
                            // further happens and nothing more is logged.
                            if (linkMatch.Success) {
                                string downloadURL = linkMatch.Groups["url"].Value;
                                // Invoke runs the prompt on the form's UI thread and blocks this
                                // worker until PromptAndApplyUpdate returns.
                                this.mainForm.Invoke(new Action(() => {
                                    PromptAndApplyUpdate(latestVersion, downloadURL);
                                }));
                            }
                        } else {
                            logger?.Invoke("Không có phiên bản launcher mới.");
                        }
                    } else {
                        logger?.Invoke("Không thể xác định phiên bản mới từ trang cập nhật.");
                    }
                } catch (Exception) {
                    logger?.Invoke("Kiểm tra cập nhật launcher thất bại.");
                }
            });
            // A background thread does not keep the process alive if the user closes the launcher
            // mid-check.
            thread.IsBackground = true;
            thread.Start();
        }

        private bool IsNewerVersion(Version current, string latest) {
            try {
                var latestVer = new Version(latest);
                return latestVer > current;
            } catch {
                return false;
            }
        }

        private void PromptAndApplyUpdate(string latestVersion, string downloadURL) {
            var result = MessageBox.Show($"Đã có phiên bản launcher Việt Hóa mới v{latestVersion}!\n\nBạn có muốn cập nhật ngay không?", "Cập nhật", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk);
            if (result != DialogResult.Yes) {
                return;
            }

            // Runs the download on a worker so the dialog returns at once; the form is disabled
            // meanwhile through Invoke, since it belongs to the UI thread.
            Thread updateThread = new Thread(() => {
                try {
                    this.mainForm.Invoke(new Action(() => this.mainForm.Enabled = false));

                    string tempFolder = Path.Combine(Path.GetTempPath(), "VietHoaWWM_Update");
                    // Clearing old leftovers first means the extract folder does not exist yet, so
                    // ExtractToDirectory never meets existing files.
                    if (Directory.Exists(tempFolder)) {
                        Directory.Delete(tempFolder, true);
                    }
                    Directory.CreateDirectory(tempFolder);

                    string zipPath = Path.Combine(tempFolder, "update.zip");
                    string extractFolder = Path.Combine(tempFolder, "extracted");

                    using (var client = new WebClient()) {
                        client.DownloadFile(downloadURL, zipPath);
                    }

                    ZipFile.ExtractToDirectory(zipPath, extractFolder);

                    string[] subDirs = Directory.GetDirectories(extractFolder);
                    string[] files = Directory.GetFiles(extractFolder);
                    string sourceDir = extractFolder;
                    // When the zip wraps everything in one top-level folder, that folder's
                    // contents are copied instead of the folder itself.
                    if (subDirs.Length == 1 && files.Length == 0) {
                        sourceDir = subDirs[0];
                    }

                    string appInstallDir = AppDomain.CurrentDomain.BaseDirectory;
                    string exePath = Application.ExecutablePath;
                    int currentPid = Process.GetCurrentProcess().Id;

                    string batchPath = Path.Combine(tempFolder, "update.bat");
                    // Steps run in order: force-kill this process by PID, wait two seconds so its
                    // files are released, copy the extracted tree over the install folder, start
                    // the executable again, and finally delete the temp folder that holds the
                    // script itself.
                    string batchScript = "@echo off\r\n" +
                                         "chcp 65001 >nul\r\n" +
                                         "echo Đang chờ ứng dụng đóng...\r\n" +
                                         $"taskkill /PID {currentPid} /F >nul 2>&1\r\n" +
                                         "timeout /t 2 /nobreak >nul\r\n" +
                                         "echo Đang cập nhật...\r\n" +
                                         $"xcopy /s /y /q \"{sourceDir}\\*\" \"{appInstallDir}\\\"\r\n" +
                                         "echo Cập nhật hoàn tất. Khởi động lại...\r\n" +
                                         $"start \"\" \"{exePath}\"\r\n" +
                                         $"rd /s /q \"{tempFolder}\"\r\n" +
                                         "exit\r\n";

                    // Written as UTF-8 together with chcp 65001, so the Vietnamese echo lines are
                    // read in the same code page.
                    File.WriteAllText(batchPath, batchScript, Encoding.UTF8);

                    // UseShellExecute must be false for CreateNoWindow to take effect.
                    Process.Start(new ProcessStartInfo {
                        FileName = "cmd.exe",
                        Arguments = $"/c \"{batchPath}\"",
                        CreateNoWindow = true,
                        WindowStyle = ProcessWindowStyle.Hidden,
                        UseShellExecute = false
                    });

                    // Exits right after launching the script; the script's taskkill ends the
                    // process anyway if it is still running.
                    this.mainForm.Invoke(new Action(() => Application.Exit()));
                } catch (Exception ex) {
                    // On failure the form is re-enabled, and the temp folder is left as it was for
                    // the next attempt to wipe.
                    this.mainForm.Invoke(new Action(() => {
                        this.mainForm.Enabled = true;
                        MessageBox.Show($"Cập nhật thất bại: {ex.Message}", "Lỗi cập nhật", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }));
                }
            });
            updateThread.IsBackground = true;
            updateThread.Start();
        }
    }
}
