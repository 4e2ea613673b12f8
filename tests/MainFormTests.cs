/*
 * Drives MainForm on the test thread. The tests load pictures and wait for the loader's finished
 * flag, simulate a file drop, clear the list in a small window, and run Process Pictures with a
 * timer that works the modal dialog. The last test checks that closing the window writes settings
 * that LoadAppSettings reads back. Each test closes its form, which runs the same shutdown as
 * closing the window.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using DalroFen.Controls;
using DalroFen.Forms;
using DalroFen.Pictures;
using Xunit;

namespace DalroFen.Tests
{
    public class MainFormTests
    {
        static MainForm ShowMainForm()
        {
            // The constructor also starts ad loading and the ad timer; each test's Close stops
            // them again.
            MainForm form = new MainForm();
            form.Show();
            return form;
        }

        static PictureLoader LoadAndWait(MainForm form, string[] files)
        {
            PictureLoader loader = form.LoadPictures(files);
            // After finished, one more DoEvents runs the status updates still queued by
            // BeginInvoke before the asserts read the label.
            Helpers.PumpUntil(() => loader.finished);
            Application.DoEvents();
            return loader;
        }

        [Fact]
        public void LoadsEachNewPictureAndDropsFilesThatAreNoPictures()
        {
            string folder = Helpers.NewFolder();
            string first = Helpers.SavePicture(folder, "first.png", 160, 120, ImageFormat.Png);
            string second = Helpers.SavePicture(folder, "second.jpg", 60, 90, ImageFormat.Jpeg);
            string text = Path.Combine(folder, "notes.txt");
            File.WriteAllText(text, "no picture");
            MainForm form = ShowMainForm();
            PictureListBox list = Helpers.Find<PictureListBox>(form, "pictureListBox");

            // The text file sits between two pictures to check that it is handled but does not
            // stay in the list.
            PictureLoader loader = LoadAndWait(form, new string[] { first, text, second });

            Assert.Equal(new string[] { first, second }, list.GetFilenames());
            // loaded counts all three files, while only the two real pictures have their own
            // loaded flag set.
            Assert.Equal(3, loader.loaded);
            Assert.Equal(2, loader.pictures.FindAll(p => p.loaded).Count);
            Assert.Equal("2 pictures, 3 of 3 loaded", Helpers.Find<Label>(form, "statusLabel").Text);

            // second is already listed, so the new loader gets no pictures and the count stays 2.
            Assert.Empty(LoadAndWait(form, new string[] { second }).pictures);
            Assert.Equal(2, list.Count());
            form.Close();
        }

        [Fact]
        public void DroppedFilesAreLoaded()
        {
            string file = Helpers.SavePicture(Helpers.NewFolder(), "dropped.png", 40, 30, ImageFormat.Png);
            MainForm form = ShowMainForm();
            PictureListBox list = Helpers.Find<PictureListBox>(form, "pictureListBox");
            DataObject data = new DataObject(DataFormats.FileDrop, new string[] { file });

            // Calls the handler directly with a FileDrop DataObject, skipping the drag itself.
            form.pictureListBox_DragDrop(list, new DragEventArgs(data, 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy));

            Assert.True(list.ContainsPicture(file));
            form.Close();
        }

        [Fact]
        public void ListShrinksWithTheWindowAndClearEmptiesTheListCountAndScrollBar()
        {
            string file = Helpers.SavePicture(Helpers.NewFolder(), "a.png", 40, 30, ImageFormat.Png);
            MainForm form = ShowMainForm();
            LoadAndWait(form, new string[] { file });
            PictureListBox list = Helpers.Find<PictureListBox>(form, "pictureListBox");
            // One picture at the default window size enables the scroll bar, so the false checked
            // below shows that Clear reset it.
            Assert.True(Helpers.Find<VScrollBar>(list, "vScrollBar1").Enabled);

            // Leaves the list less than one row high.
            form.Height = 200;
            // Clicks Clear after the resize, so both the small window and the emptied list show in
            // the asserts.
            Helpers.Find<Button>(form, "clearButton").PerformClick();

            Assert.True(list.Height < 80);
            Assert.Equal(0, list.Count());
            Assert.Equal("0 pictures", Helpers.Find<Label>(form, "statusLabel").Text);
            Assert.False(Helpers.Find<VScrollBar>(list, "vScrollBar1").Enabled);
            form.Close();
        }

        [Fact]
        public void ProcessPicturesStoresTheDialogValuesAndResizesIntoTheSaveFolder()
        {
            string target = Helpers.NewFolder();
            string file = Helpers.SavePicture(Helpers.NewFolder(), "a.png", 160, 120, ImageFormat.Png);
            Helpers.SetDialogSettings(Dimension.WIDTH, 80, 90, target);
            MainForm form = ShowMainForm();
            LoadAndWait(form, new string[] { file });
            // processButton_Click blocks in ShowDialog, so this timer ticks inside the modal loop
            // to find the dialog, switch it to height and press OK.
            Timer timer = new Timer();
            timer.Interval = 50;
            timer.Tick += delegate
            {
                foreach (Form open in Application.OpenForms)
                {
                    if (open is ShrinkSelectionForm)
                    {
                        timer.Stop();
                        // Switches away from the WIDTH preset, so the assert below shows the
                        // dialog's choice replaced the stored value.
                        Helpers.Find<RadioButton>(open, "heightRadio").Checked = true;
                        Helpers.Find<Button>(open, "button2").PerformClick();
                        break;
                    }
                }
            };
            timer.Start();

            Helpers.Find<Button>(form, "processButton").PerformClick();

            Assert.Equal(Dimension.HEIGHT, Settings.GetInstance().Dimension);
            using (Image resized = Image.FromFile(Path.Combine(target, "a.png")))
            {
                // 160x120 scaled to height 80 gives a width of 160*80/120 = 106.67, rounded to
                // 107.
                Assert.Equal(new Size(107, 80), resized.Size);
            }
            form.Close();
        }

        [Fact]
        public void SettingsAreWrittenWhenTheWindowClosesAndReadBack()
        {
            Settings settings = Settings.GetInstance();
            string folder = Helpers.NewFolder();
            settings.LoadDirectory = folder;
            settings.Quality = 42;
            // Close runs FormClosing, which saves these values.
            ShowMainForm().Close();

            // Overwritten in memory, so the values read back below can only have come from the
            // saved file.
            settings.LoadDirectory = Path.GetTempPath();
            settings.Quality = 77;

            Assert.True(settings.LoadAppSettings());
            Assert.Equal(folder, settings.LoadDirectory);
            Assert.Equal(42, settings.Quality);
        }
    }
}
