/*
 * Manages the read-only attribute of a file and overwrites a destination file with a source file.
 * Before the copy it clears the flag on the destination, and afterwards it can set the flag again.
 * When access is denied, it asks the user to relaunch the program with administrator rights.
 * Program starts the Windows Forms application with Form1.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Threading;
using System.Windows.Forms;

namespace VietHoaAIWhereWindsMeet
{
    class Locker
    {
        public static void Lock(string filePath)
        {
            if (File.Exists(filePath))
            {
                FileAttributes attributes = File.GetAttributes(filePath);
                // OR-ing the flag into the current attributes keeps the others, such as Hidden, as
                // they were. A missing file is silently ignored.
                File.SetAttributes(filePath, attributes | FileAttributes.ReadOnly);
            }
        }

        public static void Unlock(string filePath)
        {
            if (File.Exists(filePath))
            {
                FileAttributes attributes = File.GetAttributes(filePath);
                File.SetAttributes(filePath, attributes & ~FileAttributes.ReadOnly);
            }
        }

        public static bool IsLocked(string filePath)
        {
            return File.Exists(filePath) && (File.GetAttributes(filePath) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly;
        }


    

        public static void UnlockAndCopy(string sourceFilePath, string destFilePath, bool LockAfter = false)

        {
            try
            {
                // File.Copy with overwrite fails on a read-only destination, so the flag must be
                // cleared first.
                Unlock(destFilePath);
                File.Copy(sourceFilePath, destFilePath, true);
            }
            catch (Exception ex)
            {

                // Both the exception type and a "denied" substring in the message count as an
                // access problem. Any other error skips the prompt and is rethrown.
                if (ex.Message.Contains("denied") || ex is UnauthorizedAccessException)
                {
                    if (MessageBox.Show("Game đang được lưu ở thư mục yêu cầu quyền Admin để ghi đè file và xử lý dữ liệu.\nỨng dụng cần được khởi động lại với quyền Admin. Bạn có đồng ý không?",
                        "Yêu cầu quyền Admin", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
                    {


                        try
                        {
                            // Starts a new copy of this executable with the runas verb, which asks
                            // Windows for elevation, and then ends this process. If the start
                            // fails or the user cancels the elevation prompt, the empty catch
                            // falls through to the rethrow.
                            Process.Start(new ProcessStartInfo(Process.GetCurrentProcess().MainModule.FileName)
                            {
                                UseShellExecute = true,
                                Verb = "runas"
                            });
                            Environment.Exit(0);
                        }
                        catch { }
                        


                    }
                }
                // The original exception always reaches the caller unless the process has already
                // exited, so on any failure the code never reaches the re-lock below.
                throw;


            }

            // Reached only after a successful copy, so the read-only flag is set only on a fully
            // written destination.
            if (LockAfter)
            {

                Lock(destFilePath);
            }
        }

    }
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Form1());

        }
    }
}
