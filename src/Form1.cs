using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace TorveRex
{
    public partial class Form1 : Form
    {
        private int copiedFiles = 0;
        private bool isRussian = false;
        public Form1()
        {
            InitializeComponent();
        }
        private void Form1_Load(object sender, EventArgs e)
        {
            // LoadLoc must run first because RunInstall reads isRussian to choose the language of every
            // dialog it shows.
            LoadLoc();
            RunInstall();
        }

        private void CopyResourceFile(string resourceName, string outputFilePath)
        {
            using (Stream resourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName))
            {
                // A missing resource returns before the progress and counter updates, so that file
                // is not counted.
                if (resourceStream == null)
                {
                    MessageBox.Show("Ресурс не найден.");
                    return;
                }

                // FileMode.Create replaces any existing file. If the target is held open, for
                // example by the running program, this throws IOException, and RunInstall catches
                // it to offer a retry.
                using (FileStream fileStream = new FileStream(outputFilePath, FileMode.Create, FileAccess.Write))
                {
                    resourceStream.CopyTo(fileStream);
                }
            }
            // The designer sets progressBar1.Maximum to 3, one step per file. After the third
            // file, Value is 3 and the label reads "(3/3)".
            progressBar1.Value += 1;
            copiedFiles++;
            if (isRussian)
            {
                label2.Text = $"Копирование файлов ({copiedFiles}/3)";
            }
            else
            {
                label2.Text = $"Copying files ({copiedFiles}/3)";
            }

        }
        /// <summary>
        /// Contains no await, so the whole copy runs synchronously on the UI thread from
        /// Form1_Load.
        /// </summary>
        private async void RunInstall()
        {
            // For a 32-bit process on 64-bit Windows, this returns the "Program Files (x86)"
            // folder.
            string programFilesPath = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
            string outputFolder = Path.Combine(programFilesPath, "Drasatro", "Passlock");
            if (!Directory.Exists(outputFolder))
            {
                if (isRussian)
                {
                    DialogResult result = MessageBox.Show("Не удалось найти Drasatro Passlock по пути:\n"+outputFolder+".\nПожалуйста, выберите папку, где у вас установлен Drasatro Passlock.", 
                        "TorveRex", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
                    if (result == DialogResult.OK)
                    {
                        using (FolderBrowserDialog folderDialog = new FolderBrowserDialog())
                        {
                            folderDialog.Description = "Выберите папку, где у вас установлен Drasatro Passlock";
                            folderDialog.ShowNewFolderButton = true;

                            if (folderDialog.ShowDialog() == DialogResult.OK)
                            {
                                outputFolder = folderDialog.SelectedPath;
                            }
                            else
                            {
                               // Closing here, inside the Load handler, ends the updater without
                               // writing any files.
                               Close();
                                return;
                            }
                        }
                    }
                    else
                    {
                        Close();
                        return;
                    }
                }
                else
                {
                    DialogResult result = MessageBox.Show("Could not find Drasatro Passlock at the path:\n" + outputFolder + ".\nPlease select the folder where Drasatro Passlock is installed.",
                     "Update Error", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
                    if (result == DialogResult.OK)
                    {
                        using (FolderBrowserDialog folderDialog = new FolderBrowserDialog())
                        {
                            folderDialog.Description = "Select the folder where Drasatro Passlock is installed";
                            folderDialog.ShowNewFolderButton = true;
                            if (folderDialog.ShowDialog() == DialogResult.OK)
                            {
                                outputFolder = folderDialog.SelectedPath;
                            }
                            else
                            {
                                Close();
                                return;
                            }
                        }
                    }
                    else
                    {
                        Close();
                        return;
                    }
                }
            }
            // The bundled DrasatroPasslock.* resources are written under the target names pass.*.
            // The exe, pdb and config names must stay paired.
            string exePath = Path.Combine(outputFolder, "pass.exe");
            string pdbPath = Path.Combine(outputFolder, "pass.pdb");
            string configPath = Path.Combine(outputFolder, "pass.exe.config");

            string exeResource = "TorveRex.Resources.DrasatroPasslock.exe";
            string pdbResource = "TorveRex.Resources.DrasatroPasslock.pdb";
            string configResource = "TorveRex.Resources.DrasatroPasslock.exe.config";
            // Each run, a retry included, counts its copies from zero.
            copiedFiles = 0;
            progressBar1.Value = 0;
            try
            {
                CopyResourceFile(exeResource, exePath);
                CopyResourceFile(pdbResource, pdbPath);
                CopyResourceFile(configResource, configPath);
                // The updated program is started before this updater exits. A failure in any copy
                // skips both steps.
                Process.Start(exePath);
                Application.Exit();
            }
            catch (Exception ex)
            {
                // Only IOException brings up the retry prompt.
                if (ex is IOException)
                {
                    if (isRussian)
                    {
                        DialogResult retry = MessageBox.Show("Не удалось обновить Drasatro Passlock. Закройте все окна Drasatro Passlock, и повторите попытку", "TorveRex", MessageBoxButtons.RetryCancel, MessageBoxIcon.Error);
                        if (retry == DialogResult.Retry)
                        {
                            // Retry re-runs the whole method, including the folder lookup, and
                            // rewrites all three files from the start.
                            RunInstall();
                        }
                        else if (retry == DialogResult.Cancel)
                        {
                            Application.Exit();
                        }
                    }
                    else
                    {
                        DialogResult retry = MessageBox.Show("Could not update Drasatro Passlock. Close all Drasatro Passlock windows and try again.", "Update Error", MessageBoxButtons.RetryCancel, MessageBoxIcon.Error);
                        if (retry == DialogResult.Retry)
                        {
                            RunInstall();
                        }
                        else if (retry == DialogResult.Cancel)
                        {
                            Application.Exit();
                        }
                    }

                }
                else
                {
                    // Any other failure, such as access denied, is shown, and the updater ends.
                    MessageBox.Show(ex.Message, isRussian ? "TorveRex" : "Update Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    Application.Exit();
                }
            }
        }
        private void LoadLoc()
        {
            string cultureName = CultureInfo.CurrentCulture.Name;
            // This is an exact match on full culture names. A neutral "ru" or any other
            // Russian-speaking region falls through to English.
            if (cultureName == "ru-RU" || cultureName == "uk-UA" || cultureName == "kk-KZ")
            {
                isRussian = true;
                label1.Text = "Обновление Drasatro Passlock...";
                label2.Text = $"Копирование файлов ({copiedFiles}/3)";
            }
            else
            {
                isRussian = false;
                label1.Text = "Updating Drasatro Passlock...";
                label2.Text = $"Copying files ({copiedFiles}/3)";
            }
        }
    }
}
