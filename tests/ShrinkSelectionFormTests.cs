/*
 * Tests ShrinkSelectionForm on its own. It opens preset from Settings and returns those values on
 * OK. It stays open with error boxes when the length is out of range or the target folder cannot
 * be created. Its radio buttons switch the dimension label and the preview image, and its slider
 * updates the quality label. Message boxes are answered by a WinForms timer that ticks while the
 * test runs.
 */
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using DalroFen.Forms;
using Xunit;

namespace DalroFen.Tests
{
    public class ShrinkSelectionFormTests
    {
        [Fact]
        public void OpensPresetFromSettingsAndGivesItsFieldsOnOk()
        {
            string folder = Helpers.NewFolder();
            // Presets differ from the defaults, so each getter below is shown to return what
            // Settings held.
            Helpers.SetDialogSettings(Dimension.HEIGHT, 320, 55, folder);
            using (ShrinkSelectionForm form = new ShrinkSelectionForm())
            {
                Helpers.PressOkWhenShown(form);

                Assert.Equal(DialogResult.OK, form.ShowDialog());
                Assert.True(Helpers.Find<RadioButton>(form, "heightRadio").Checked);
                Assert.Equal(Dimension.HEIGHT, form.GetDimension());
                Assert.Equal(320, form.GetTargetSize());
                Assert.Equal(55, form.GetQuality());
                Assert.Equal(folder, form.GetTargetPath());
            }
        }

        [Fact]
        public void StaysOpenWithAnErrorForALengthOutOfRangeAndAFolderThatCannotBeMade()
        {
            // No folder can be made under a file.
            string file = Helpers.SavePicture(Helpers.NewFolder(), "a.png", 4, 4, ImageFormat.Png);
            // A save path under a file, so the folder-creation step is bound to fail.
            Helpers.SetDialogSettings(Dimension.WIDTH, 320, 55, Path.Combine(file, "out"));
            List<string> answered = new List<string>();
            Timer timer = new Timer();
            timer.Interval = 50;
            // Message boxes block the test thread's calls, so this timer clicks their buttons from
            // inside their loops.
            timer.Tick += delegate
            {
                // Answers each message box: "Yes" to the folder prompt, "OK" to an error.
                foreach (Form open in Application.OpenForms)
                {
                    foreach (Control button in open.Controls)
                    {
                        if (button.Text == "Yes" || button.Text == "OK")
                        {
                            // Records the box's caption so the order of the boxes can be checked
                            // at the end.
                            answered.Add(open.Text);
                            ((Button)button).PerformClick();
                            return;
                        }
                    }
                }
            };
            using (ShrinkSelectionForm form = new ShrinkSelectionForm())
            {
                // Shown modeless, so the test can set text and trigger closing itself.
                form.Show();
                timer.Start();
                // The huge number must fail the length check. 320 passes it and reaches the folder
                // step.
                foreach (string length in new string[] { "99999999999", "320" })
                {
                    Helpers.Find<TextBox>(form, "lengthInPixels").Text = length;
                    // What the OK button does, outside a modal loop.
                    form.DialogResult = DialogResult.OK;
                    form.Close();
                    // Validation cancels the close, so the form stays visible after both attempts.
                    Assert.True(form.Visible);
                }
                timer.Stop();
                // The untitled box is the length error. The folder prompt is answered Yes, and the
                // last untitled box is the error after the folder could not be made.
                Assert.Equal(new string[] { "", "Folder creation", "" }, answered);
            }
        }

        [Fact]
        public void RadioButtonsSwitchLabelAndPreviewAndSliderUpdatesItsLabel()
        {
            Helpers.SetDialogSettings(Dimension.HEIGHT, 320, 55, Helpers.NewFolder());
            using (ShrinkSelectionForm form = new ShrinkSelectionForm())
            {
                PictureBox preview = Helpers.Find<PictureBox>(form, "resizeDimension");
                Label label = Helpers.Find<Label>(form, "dimensionLabel");
                Assert.Equal("Height", label.Text);
                // Cleared, so the NotNull below shows that switching the radio button set a new
                // preview.
                preview.Image = null;

                Helpers.Find<RadioButton>(form, "widthRadio").Checked = true;
                Assert.Equal("Width", label.Text);
                Assert.NotNull(preview.Image);
                Helpers.Find<RadioButton>(form, "widthOrHeightRadio").Checked = true;
                Assert.Equal("Width or Height", label.Text);

                // Setting Value raises the change that rewrites the label, so 30 shows as "30 %".
                Helpers.Find<TrackBar>(form, "quality").Value = 30;
                Assert.Equal("30 %", Helpers.Find<Label>(form, "qualityLabel").Text);
            }
        }
    }
}
