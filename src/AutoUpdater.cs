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
        readonly Form1 mainClass;
        readonly string updateURL = Properties.Settings.Default.UpdateURL;
        readonly System.Text.RegularExpressions.Regex updateRegex = new System.Text.RegularExpressions.Regex(@"<span version-window[^>]+>(?<version>[\d\.]+)</span>");
        readonly System.Text.RegularExpressions.Regex downloadRegex = new System.Text.RegularExpressions.Regex(@"<a download-window[^>]+href=""(?<url>[^""]+)""");
        System.Action<string> logger;

        public AutoUpdater(Form1 mainClass, System.Action<string> logCallback) {
            this.mainClass = mainClass;
            this.logger = logCallback;
        }

        public void CheckForUpdate() {
            System.Version currentVersion = this.mainClass.GetAppVersion();
            System.Console.WriteLine($"Current version: {currentVersion}");

            System.Threading.Thread thread = new System.Threading.Thread(() => {
                try {
                    logger?.Invoke("Đang kiểm tra cập nhật...");
                    string response;
                    using (var client = new System.Net.WebClient()) {
                        response = client.DownloadString(updateURL);
                    }

                    var match = updateRegex.Match(response);
                    if (match.Success) {
                        string latestVersion = match.Groups["version"].Value;
                        if (IsNewerVersion(currentVersion, latestVersion)) {
                            logger?.Invoke("Phát hiện phiên bản mới: " + latestVersion);
                            var linkMatch = downloadRegex.Match(response);
                            if (linkMatch.Success) {
                                string downloadURL = linkMatch.Groups["url"].Value;
                                this.mainClass.Invoke(new System.Action(() => {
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
            thread.IsBackground = true;
            thread.Start();
        }

        private bool IsNewerVersion(System.Version current, string latest) {
            try {
                var latestVer = new System.Version(latest);
                return latestVer > current;
            } catch {
                return false;
            }
        }

        private void PromptAndApplyUpdate(string latestVersion, string downloadURL) {
            var result = System.Windows.Forms.MessageBox.Show($"Đã có phiên bản launcher Việt Hóa mới v{latestVersion}!\n\nBạn có muốn cập nhật ngay không?", "Cập nhật", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Asterisk);
            if (result != System.Windows.Forms.DialogResult.Yes) {
                return;
            }

            System.Threading.Thread updateThread = new System.Threading.Thread(() => {
                try {
                    this.mainClass.Invoke(new System.Action(() => this.mainClass.Enabled = false));

                    string tempFolder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "VietHoaWWM_Update");
                    if (System.IO.Directory.Exists(tempFolder)) {
                        System.IO.Directory.Delete(tempFolder, true);
                    }
                    System.IO.Directory.CreateDirectory(tempFolder);

                    string zipPath = System.IO.Path.Combine(tempFolder, "update.zip");
                    string extractFolder = System.IO.Path.Combine(tempFolder, "extracted");

                    using (var client = new System.Net.WebClient()) {
                        client.DownloadFile(downloadURL, zipPath);
                    }

                    System.IO.Compression.ZipFile.ExtractToDirectory(zipPath, extractFolder);

                    string[] subDirs = System.IO.Directory.GetDirectories(extractFolder);
                    string[] files = System.IO.Directory.GetFiles(extractFolder);
                    string sourceDir = extractFolder;
                    if (subDirs.Length == 1 && files.Length == 0) {
                        sourceDir = subDirs[0];
                    }

                    string appInstallDir = System.AppDomain.CurrentDomain.BaseDirectory;
                    string exePath = System.Windows.Forms.Application.ExecutablePath;
                    int currentPid = System.Diagnostics.Process.GetCurrentProcess().Id;

                    string batchPath = System.IO.Path.Combine(tempFolder, "update.bat");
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

                    System.IO.File.WriteAllText(batchPath, batchScript, System.Text.Encoding.UTF8);

                    System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo {
                        FileName = "cmd.exe",
                        Arguments = $"/c \"{batchPath}\"",
                        CreateNoWindow = true,
                        WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden,
                        UseShellExecute = false
                    });

                    this.mainClass.Invoke(new System.Action(() => System.Windows.Forms.Application.Exit()));
                } catch (Exception ex) {
                    this.mainClass.Invoke(new System.Action(() => {
                        this.mainClass.Enabled = true;
                        System.Windows.Forms.MessageBox.Show($"Cập nhật thất bại: {ex.Message}", "Lỗi cập nhật", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                    }));
                }
            });
            updateThread.IsBackground = true;
            updateThread.Start();
        }
    }
}
