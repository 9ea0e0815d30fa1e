using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace TorveRex.Tests
{
    public class Form1Tests : IDisposable
    {
        private readonly string workFolder = Path.Combine(Path.GetTempPath(), "TorveRexTests" + Guid.NewGuid().ToString("N"));
        private readonly string startFolder = Environment.CurrentDirectory;
        private readonly string installFolder;
        private FileStream heldFile;
        private Dictionary<string, Control> controls;

        public Form1Tests()
        {
            Directory.CreateDirectory(workFolder);
            // Form1 resolves its install folder against the current directory, so each test runs
            // inside a fresh temporary folder.
            Environment.CurrentDirectory = workFolder;
            installFolder = Path.Combine(workFolder, "Drasatro", "Passlock");
        }

        public void Dispose()
        {
            // The held file must be released before the folder is deleted, or deletion fails on
            // the open handle.
            heldFile?.Dispose();
            Environment.CurrentDirectory = startFolder;
            Directory.Delete(workFolder, true);
        }

        // Runs Form1 as Program does, on a thread of its own in the given culture. Each dialog the
        // program shows is recorded as "caption|text" and answered with the next answer, after the
        // held file, if any, is released; dialogs beyond the answers are cancelled.
        private List<string> Run(string culture, params DialogResult[] answers)
        {
            List<string> seen = new List<string>();
            Thread thread = new Thread(() =>
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo(culture);
                using (System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer())
                {
                    timer.Interval = 300;
                    timer.Tick += (sender, e) =>
                    {
                        Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal);
                        if (dialog == null)
                        {
                            return;
                        }
                        // The dialog text comes from a non-public field; if the field is absent,
                        // only the caption is recorded.
                        FieldInfo text = dialog.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                        seen.Add(dialog.Text + "|" + text?.GetValue(dialog));
                        // Releasing the held file before answering lets a Retry succeed.
                        heldFile?.Dispose();
                        // seen.Count is one-based after the Add, so the first dialog takes
                        // answers[0].
                        dialog.DialogResult = seen.Count <= answers.Length ? answers[seen.Count - 1] : DialogResult.Cancel;
                    };
                    timer.Start();
                    Application.EnableVisualStyles();
                    Form1 form = new Form1();
                    // Controls are captured before the form runs so their labels can still be
                    // checked after it closes.
                    controls = form.Controls.Cast<Control>().ToDictionary(c => c.Name);
                    Application.Run(form);
                }
            });
            // A background thread keeps a hung form from holding the test process open after the
            // join times out.
            thread.IsBackground = true;
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            Assert.True(thread.Join(30000), "the updater did not end");
            return seen;
        }

        private string LabelText(string name)
        {
            return controls[name].Text;
        }

        private void AssertBundledFilesWritten()
        {
            Assembly program = typeof(Form1).Assembly;
            foreach (string extension in new[] { "exe", "pdb", "exe.config" })
            {
                using (Stream bundled = program.GetManifestResourceStream("TorveRex.Resources.DrasatroPasslock." + extension))
                using (MemoryStream expected = new MemoryStream())
                {
                    bundled.CopyTo(expected);
                    Assert.Equal(expected.ToArray(), File.ReadAllBytes(Path.Combine(installFolder, "pass." + extension)));
                }
            }
            Assert.Equal("Copying files (3/3)", LabelText("label2"));
        }

        [Fact]
        public void InstallWritesTheBundledFilesAndEnds()
        {
            Directory.CreateDirectory(installFolder);

            Assert.Empty(Run("en-US"));
            AssertBundledFilesWritten();
        }

        [Fact]
        public void MissingFolderWarnsAndCancelEndsWithNothingWritten()
        {
            List<string> seen = Run("en-US", DialogResult.Cancel);

            Assert.Equal(new[] { "Update Error|Could not find Drasatro Passlock at the path:\n" + Path.Combine("Drasatro", "Passlock") + ".\nPlease select the folder where Drasatro Passlock is installed." }, seen);
            // Cancelling leaves even the install folder uncreated.
            Assert.Empty(Directory.GetFileSystemEntries(workFolder));

            // Answering OK brings a second dialog; cancelling that still writes nothing.
            seen = Run("en-US", DialogResult.OK, DialogResult.Cancel);

            Assert.Equal(2, seen.Count);
            Assert.Empty(Directory.GetFileSystemEntries(workFolder));
        }

        [Fact]
        public void RussianCultureSpeaksRussian()
        {
            List<string> seen = Run("ru-RU", DialogResult.Cancel);

            Assert.Single(seen);
            Assert.StartsWith("TorveRex|Не удалось найти Drasatro Passlock по пути:", seen[0]);
            Assert.Equal("Обновление Drasatro Passlock...", LabelText("label1"));
        }

        [Fact]
        public void FileInUseOffersRetryAndCancelEnds()
        {
            Directory.CreateDirectory(installFolder);
            heldFile = new FileStream(Path.Combine(installFolder, "pass.exe"), FileMode.Create, FileAccess.Write, FileShare.None);

            List<string> seen = Run("en-US", DialogResult.Cancel);

            Assert.Equal(new[] { "Update Error|Could not update Drasatro Passlock. Close all Drasatro Passlock windows and try again." }, seen);
            // Files are written in the order exe, pdb, config, so a failure at pass.exe stops
            // before pass.pdb.
            Assert.False(File.Exists(Path.Combine(installFolder, "pass.pdb")));
        }

        [Fact]
        public void AccessDeniedIsShownAndEnds()
        {
            // A folder standing at pass.exe makes writing it fail with access denied, not IOException.
            Directory.CreateDirectory(Path.Combine(installFolder, "pass.exe"));

            // With no answers, the dialog is cancelled; a single dialog shows that no retry is
            // offered here.
            List<string> seen = Run("en-US");

            Assert.Single(seen);
            Assert.StartsWith("Update Error|Access to the path", seen[0]);
            Assert.False(File.Exists(Path.Combine(installFolder, "pass.pdb")));
        }

        [Fact]
        public void RetryAfterPartialCopyWritesAllFilesAndEnds()
        {
            Directory.CreateDirectory(installFolder);
            // Holding pass.pdb lets pass.exe be written first, so the retry must finish a partial
            // copy.
            heldFile = new FileStream(Path.Combine(installFolder, "pass.pdb"), FileMode.Create, FileAccess.Write, FileShare.None);

            Assert.Single(Run("en-US", DialogResult.Retry));
            AssertBundledFilesWritten();
        }
    }
}
