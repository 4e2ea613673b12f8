/*
 * Runs PictureResizer.Shrink on generated pictures, with the real shrink dialog preset from
 * Settings and closed with OK. The tests check the output sizes for each Dimension, that each file
 * keeps its own format, that lower JPEG quality gives a smaller file, and that unreadable or
 * missing files are reported while the others are still written.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using DalroFen.Forms;
using DalroFen.Pictures;
using Xunit;

namespace DalroFen.Tests
{
    public class PictureResizerTests
    {
        /// <summary>
        /// Resizes the files through the program's own IShrinkInformation, the dialog closed with OK.
        /// </summary>
        static List<string> Shrink(string[] files, Dimension dimension, int length, int quality, string target)
        {
            // The dialog reads these values when it opens, and OK keeps them unchanged.
            Helpers.SetDialogSettings(dimension, length, quality, target);
            using (ShrinkSelectionForm form = new ShrinkSelectionForm())
            {
                form.sourceFilenames = files;
                Helpers.PressOkWhenShown(form);
                // Returns once the Shown handler has pressed OK; Shrink then reads the choices
                // from the form.
                form.ShowDialog();
                return PictureResizer.Shrink(form);
            }
        }

        /// <summary>
        /// For 160x120 and 60x90 sources: WIDTH 80 gives 80x60 and 80x120, so smaller pictures
        /// grow. HEIGHT 80 gives 107x80 and 53x80 (60*80/90 = 53.3). WIDTH_OR_HEIGHT 40 sets the
        /// longer side: 40x30 and 27x40 (60*40/90 = 26.7).
        /// </summary>
        [Theory]
        [InlineData(Dimension.WIDTH, 80, 80, 60, 80, 120)]
        [InlineData(Dimension.HEIGHT, 80, 107, 80, 53, 80)]
        [InlineData(Dimension.WIDTH_OR_HEIGHT, 40, 40, 30, 27, 40)]
        public void ScalesTheChosenSideAndKeepsTheAspectRatio(Dimension dimension, int length,
            int landscapeWidth, int landscapeHeight, int portraitWidth, int portraitHeight)
        {
            string source = Helpers.NewFolder();
            string target = Helpers.NewFolder();
            string[] files = {
                Helpers.SavePicture(source, "landscape.png", 160, 120, ImageFormat.Png),
                Helpers.SavePicture(source, "portrait.jpg", 60, 90, ImageFormat.Jpeg) };

            Assert.Empty(Shrink(files, dimension, length, 90, target));

            using (Image landscape = Image.FromFile(Path.Combine(target, "landscape.png")))
            using (Image portrait = Image.FromFile(Path.Combine(target, "portrait.jpg")))
            {
                Assert.Equal(new Size(landscapeWidth, landscapeHeight), landscape.Size);
                // The PNG stays PNG and the JPEG stays JPEG in the target folder.
                Assert.True(landscape.RawFormat.Equals(ImageFormat.Png));
                Assert.Equal(new Size(portraitWidth, portraitHeight), portrait.Size);
                Assert.True(portrait.RawFormat.Equals(ImageFormat.Jpeg));
            }
        }

        [Fact]
        public void LowerQualityGivesSmallerJpeg()
        {
            string[] files = { Helpers.SavePicture(Helpers.NewFolder(), "photo.jpg", 400, 300, ImageFormat.Jpeg) };
            string high = Helpers.NewFolder();
            string low = Helpers.NewFolder();

            // The same width of 400 in both runs, so only quality can change the file size.
            Shrink(files, Dimension.WIDTH, 400, 100, high);
            Shrink(files, Dimension.WIDTH, 400, 30, low);

            Assert.True(new FileInfo(Path.Combine(low, "photo.jpg")).Length < new FileInfo(Path.Combine(high, "photo.jpg")).Length);
        }

        [Fact]
        public void ReportsUnreadablePicturesAndWritesTheOthers()
        {
            string source = Helpers.NewFolder();
            string target = Helpers.NewFolder();
            string text = Path.Combine(source, "notes.txt");
            File.WriteAllText(text, "no picture");
            string missing = Path.Combine(source, "missing.png");
            string picture = Helpers.SavePicture(source, "picture.png", 100, 50, ImageFormat.Png);

            List<string> failed = Shrink(new string[] { text, missing, picture }, Dimension.WIDTH, 50, 90, target);

            // Failures come back in input order: the non-picture and the missing file.
            Assert.Equal(new string[] { text, missing }, failed);
            // Only the readable picture is written to the target folder, under its own name.
            Assert.Equal(new string[] { Path.Combine(target, "picture.png") }, Directory.GetFiles(target));
        }
    }
}
