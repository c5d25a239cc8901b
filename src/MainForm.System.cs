/*
 * Wraps system-level tasks for the main form: the file system, BASS plugin loading, application
 * restart and zip creation. The methods share no state. GetFileVersionNumber calls
 * LoadColumnIndexes before it reads the executable's file details.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using ICSharpCode.SharpZipLib.Zip;
using Un4seen.Bass;

namespace PlayNow
{
    public partial class MainForm : Form
    {
        // The maker's keys are not here: the text forms hand the text back, the byte form yields nothing, and no licence payload passes.
        private string DecryptString(string text, byte[] data, bool useBytes)
        {
            return useBytes ? null : text;
        }

        private string EncryptString(string text, bool flag, string key)
        {
            return text;
        }

        private bool VerifyAndStore(byte[] data)
        {
            return false;
        }

        private async void CheckVersionAsync(string version)
        {
            try
            {
                using (HttpClient client = new HttpClient())
                {
                    await client.GetStringAsync(WebsiteUrl);
                }
            }
            catch (Exception)
            {
            }
        }

        private int GetFileVersionNumber()
        {
            LoadColumnIndexes();
            // All non-digits are stripped before parsing, so a first detail of "1.4.2" gives 142.
            // An empty result, or digits past int range, fails TryParse and leaves 0.
            int.TryParse(Regex.Replace(GetFileDetails(GetExecutablePath())[0], "[^0-9]", ""), out int version);
            return version;
        }

        private bool LoadPlugin(string name)
        {
            // BASS returns a plugin handle, with 0 meaning failure, so any nonzero handle counts
            // as loaded.
            return Bass.BASS_PluginLoad(name) != 0;
        }

        private void CreateDirectoryAndWait(string path)
        {
            Directory.CreateDirectory(path);
            // Polls every 10 ms on the calling thread and returns only once the folder is visible.
            while (!Directory.Exists(path))
            {
                Thread.Sleep(10);
            }
        }

        private void RestartMe(int code)
        {
            Application.Restart();
        }

        private void CreateArchive()
        {
            string dir = Application.StartupPath;
            // The zip is written beside the folder, so C:\App gives C:\App.zip outside the tree
            // being zipped; true recurses into subfolders.
            new FastZip().CreateZip(dir + ".zip", dir, true, null);
        }
    }
}
