using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using DalroFen.Forms;
using DalroFen.Interfaces;

namespace DalroFen.Pictures
{
	internal class PictureResizer
	{
        protected string[] filenames = null;
        protected string targetPath = null;

        /// <summary>
        /// Private, so instances can only be created from inside this class.
        /// </summary>
        private PictureResizer(string[] filenames, string targetPath)
        {
            this.filenames = filenames;
            this.targetPath = targetPath;
        }

        /// <summary>
        /// Writes every source picture, resized, into the target path. Returns the files that
        /// could not be read or written; the others are written all the same.
        /// </summary>
        public static List<string> Shrink(IShrinkInformation information)
        {
            PictureResizer resizer = new PictureResizer(information.GetSourceFilenames(), information.GetTargetPath());
            List<string> failed = new List<string>();
            foreach (string filename in resizer.filenames)
            {
                try
                {
                    resizer.Resize(filename, information.GetDimension(), information.GetTargetSize(), information.GetQuality());
                }
                catch (Exception)
                {
                    failed.Add(filename);
                }
            }
            return failed;
        }

        /// <summary>
        /// Scales the chosen side to length pixels, the other side keeping the aspect ratio, and
        /// saves under the same file name and in the same format.
        /// </summary>
        protected void Resize(string filename, Dimension dimension, int length, int quality)
        {
            // Read from a copy, so the file is free to be written over when the save folder
            // is the picture's own.
            using (Image picture = Image.FromStream(new MemoryStream(File.ReadAllBytes(filename))))
            {
                float scale;
                if (dimension == Dimension.WIDTH || (dimension == Dimension.WIDTH_OR_HEIGHT && picture.Width > picture.Height))
                {
                    scale = (float)length / picture.Width;
                }
                else
                {
                    scale = (float)length / picture.Height;
                }
                int width = (int)Math.Round(picture.Width * scale);
                int height = (int)Math.Round(picture.Height * scale);

                using (Bitmap resized = new Bitmap(width, height))
                {
                    using (Graphics gfx = Graphics.FromImage(resized))
                    {
                        gfx.InterpolationMode = InterpolationMode.HighQualityBicubic;
                        gfx.PixelOffsetMode = PixelOffsetMode.HighQuality;
                        gfx.DrawImage(picture, 0, 0, width, height);
                    }
                    string target = Path.Combine(targetPath, Path.GetFileName(filename));
                    if (picture.RawFormat.Equals(ImageFormat.Jpeg))
                    {
                        EncoderParameters parameters = new EncoderParameters(1);
                        parameters.Param[0] = new EncoderParameter(Encoder.Quality, (long)quality);
                        resized.Save(target, GetEncoder(ImageFormat.Jpeg), parameters);
                    }
                    else
                    {
                        resized.Save(target, picture.RawFormat);
                    }
                }
            }
        }

        private static ImageCodecInfo GetEncoder(ImageFormat format)
        {
            foreach (ImageCodecInfo codec in ImageCodecInfo.GetImageEncoders())
            {
                if (codec.FormatID == format.Guid)
                    return codec;
            }
            return null;
        }
	}
}
