using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using DalroFen.Controls;

namespace DalroFen.Pictures
{
    /// <summary>
    /// Class to wrap Picture information
    /// </summary>
    public class Picture
    {
        /// <summary>
        /// Filename with full path
        /// </summary>
        public string filename;

        /// <summary>
        /// Picture filename
        /// </summary>
        private string file;
        /// <summary>
        /// Path to picture
        /// </summary>
        private string path;
        /// <summary>
        /// Thumbnail image
        /// </summary>
        private Image thumb = null;
        /// <summary>
        /// Picture dimension
        /// </summary>
        private string size;
        /// <summary>
        /// Default font
        /// </summary>
        protected Font font;
        /// <summary>
        /// Parent PictureListBox
        /// </summary>
        private PictureListBox parent;
        /// <summary>
        /// True if picture is loaded
        /// </summary>
        public bool loaded;

        /// <summary>
        /// Set parent
        /// </summary>
        public void SetParent(PictureListBox parent)
        {
            this.parent = parent;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public Picture(string filename, Font font)
        {
            InitLoad(filename);
            this.font = font;
        }

        /// <summary>
        /// Picture Loader
        /// </summary>
        public void Load()
        {
            // Called on the loader thread for each picture in turn.
            Image picture = null;
            try
            {
                picture = Image.FromFile(filename);
            }
            catch( Exception )
            {
                // A file that cannot be opened as an image is taken out of the list, and loaded
                // stays false.
                parent.Remove(this);
                return;
            }

            if( picture != null )
            {
                int width, height;
                float scale;

                // Scales the longer side to 60 pixels, keeping the aspect ratio. For 1600 x 1200,
                // scale is 0.0375, giving a 60 x 45 thumbnail. A square image takes the height branch
                // and becomes 60 x 60.
                if( picture.Width > picture.Height )
                {
                    scale = 60f / picture.Width;
                }
                else
                {
                    scale = 60f / picture.Height;
                }
                width = (int)Math.Round(picture.Width * scale);
                height = (int)Math.Round(picture.Height * scale);

                thumb = picture.GetThumbnailImage(width, height, null, IntPtr.Zero);
            }
            else
            {
                // Not a picture file!
                throw new Exception("Error: Not a picture file.");
            }
            // Holds the full image size, for example "1600 x 1200 pixels".
            this.size = picture.Width.ToString() + " x " + picture.Height.ToString() + " pixels";
            // Only the thumbnail is kept; the full image and its file are released.
            picture.Dispose();
            loaded = true;
        
            // Update!
            parent.Invalidate();
        }

        /// <summary>
        /// Initiates the loading of a picture
        /// </summary>
        public void InitLoad(string filename)
        {
            this.filename = filename;
            this.file = Path.GetFileName(filename);
            this.path = Path.GetDirectoryName(filename);
        }

        /// <summary>
        /// Draw routine for the picture
        /// </summary>
        public void Draw(Rectangle area, Graphics gfx, bool selected)
        {
            Rectangle shadow;
            Brush shadowBrush = new SolidBrush(Color.FromArgb(5, 0, 0, 0));
            int i;

            if (selected)
            {
                gfx.FillRectangle(Brushes.Khaki, area);
            }
            else
            {
                gfx.FillRectangle(Brushes.White, area);
            }

            // Five translucent layers, each one pixel narrower, add up alpha, so the strip is
            // darkest at the left edge and fades to the right.
            shadow = new Rectangle(area.Left, area.Top, 5, area.Height);
            for (i = 0; i < 5; i++)
            {
                gfx.FillRectangle(shadowBrush, shadow);
                shadow.Width -= 1;
            }

            if (thumb != null)
            {
                // Same layering along the top edge: the top row gets all five layers and the
                // shadow fades downward.
                shadow = new Rectangle(area.Left + 5, area.Top, area.Width, 5);
                for (i = 0; i < 5; i++)
                {
                    gfx.FillRectangle(shadowBrush, shadow);
                    shadow.X -= 1;
                    shadow.Height -= 1;
                }

                // Each pass moves up-left and shrinks, so the layers overlap most next to the
                // thumbnail drawn at offset 7,7. The shadow darkens toward the image and fades at
                // the right and bottom.
                shadow = new Rectangle(area.Left + 2 + 5 + 2, area.Top + 2 + 5 + 2, thumb.Width + 5, thumb.Height + 5);
                for (i = 0; i < 5; i++)
                {
                    gfx.FillRectangle(shadowBrush, shadow);
                    shadow.X -= 1;
                    shadow.Y -= 1;
                    shadow.Width -= 1;
                    shadow.Height -= 1;
                }
            }

            Brush textShadowBrush = new SolidBrush(Color.FromArgb(20, 0, 0, 0));

            if (thumb != null)
            {
                gfx.DrawImage(thumb, area.Left + 2 + 5, area.Top + 2 + 5, thumb.Width, thumb.Height);
            }
            // Made bold once; later draws reuse it.
            if (!font.Bold)
                font = new Font(font, FontStyle.Bold);
            // The text is drawn first at a 3-pixel offset in a faint brush as a drop shadow, then
            // in solid colour on top. Lines are spaced 1.5 font heights apart.
            gfx.DrawString(file, font, textShadowBrush, area.Left + 88, area.Top + 8);
            gfx.DrawString(path, font, textShadowBrush, area.Left + 88, area.Top + 8 + font.Height * 1.5f);
            gfx.DrawString(size, font, textShadowBrush, area.Left + 88, area.Top + 8 + font.Height * 3f);

            gfx.DrawString(file, font, Brushes.Black, area.Left + 85, area.Top + 5);
            gfx.DrawString(path, font, Brushes.DarkGray, area.Left + 85, area.Top + 5 + font.Height * 1.5f);
            gfx.DrawString(size, font, Brushes.DarkGray, area.Left + 85, area.Top + 5 + font.Height * 3f);
            shadowBrush.Dispose();
            textShadowBrush.Dispose();
        }
    }
}
