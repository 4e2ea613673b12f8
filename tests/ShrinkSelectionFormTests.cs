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
        public void RadioButtonsSwitchLabelAndPreviewAndSliderUpdatesItsLabel()
        {
            Helpers.SetDialogSettings(Dimension.HEIGHT, 320, 55, Helpers.NewFolder());
            using (ShrinkSelectionForm form = new ShrinkSelectionForm())
            {
                PictureBox preview = Helpers.Find<PictureBox>(form, "resizeDimension");
                Label label = Helpers.Find<Label>(form, "dimensionLabel");
                Assert.Equal("Height", label.Text);
                preview.Image = null;

                Helpers.Find<RadioButton>(form, "widthRadio").Checked = true;
                Assert.Equal("Width", label.Text);
                Assert.NotNull(preview.Image);
                Helpers.Find<RadioButton>(form, "widthOrHeightRadio").Checked = true;
                Assert.Equal("Width or Height", label.Text);

                Helpers.Find<TrackBar>(form, "quality").Value = 30;
                Assert.Equal("30 %", Helpers.Find<Label>(form, "qualityLabel").Text);
            }
        }
    }
}
