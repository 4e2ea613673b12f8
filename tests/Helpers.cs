/*
 * Shared tools for the UI tests: fresh temp folders, generated picture files, a message pump that
 * waits for a condition, a control lookup by name, and presets for the values the shrink dialog
 * opens with. PumpUntil lets BeginInvoke callbacks and WinForms timers run on the test thread
 * while a test waits for background work.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using DalroFen.Forms;
using Xunit;

// Windows Forms keeps one message queue a thread: the tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DalroFen.Tests
{
    static class Helpers
    {
        public static string NewFolder()
        {
            // A new GUID in "N" format makes each folder unique, so the tests never see one
            // another's files.
            string folder = Path.Combine(Path.GetTempPath(), "dalrofen-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        public static string SavePicture(string folder, string name, int width, int height, ImageFormat format)
        {
            string file = Path.Combine(folder, name);
            using (Bitmap bitmap = new Bitmap(width, height))
            {
                using (Graphics gfx = Graphics.FromImage(bitmap))
                {
                    // Drawn content gives the saved pictures real detail; an empty bitmap would
                    // leave little for the JPEG quality test to compare.
                    gfx.FillRectangle(Brushes.SteelBlue, 0, 0, width, height);
                    gfx.FillEllipse(Brushes.Orange, 0, 0, width, height);
                }
                bitmap.Save(file, format);
            }
            return file;
        }

        /// <summary>
        /// Runs the message loop until the condition holds, ten seconds at the most.
        /// </summary>
        public static void PumpUntil(Func<bool> condition)
        {
            // Ten seconds from now caps the wait for a condition that never comes true.
            DateTime end = DateTime.Now.AddSeconds(10);
            while (!condition() && DateTime.Now < end)
            {
                // Runs queued messages, so BeginInvoke'd handlers and Timer ticks fire on this
                // thread.
                Application.DoEvents();
                Thread.Sleep(10);
            }
            // Checked once more after the loop, so a timeout fails the test instead of passing
            // silently.
            Assert.True(condition());
        }

        public static T Find<T>(Control parent, string name) where T : Control
        {
            // Searches all descendants and takes the first match; a missing name throws
            // IndexOutOfRangeException.
            return (T)parent.Controls.Find(name, true)[0];
        }

        /// <summary>
        /// Presses the dialog's "Process Pictures" (OK) button once it is shown.
        /// </summary>
        public static void PressOkWhenShown(ShrinkSelectionForm form)
        {
            // Hooked on Shown, so the click happens inside ShowDialog's modal loop and closes the
            // dialog with OK.
            form.Shown += delegate
            {
                Find<Button>(form, "button2").PerformClick();
            };
        }

        public static void SetDialogSettings(Dimension dimension, int length, int quality, string saveDirectory)
        {
            // These Settings values are what the shrink dialog shows when it opens.
            Settings settings = Settings.GetInstance();
            settings.Dimension = dimension;
            settings.Length = length;
            settings.Quality = quality;
            settings.SaveDirectory = saveDirectory;
        }
    }
}
