/*
 * Shows a vertically scrolling list of Picture objects, each drawn in its own 80-pixel row, with a
 * hint message when the list is empty and a shadow image drawn over everything. Add, Remove and
 * Clear change the items list and then call ChangeScrollerValues, which sets the scroll bar's
 * range and raises CountChanged. OnPaint and the click handler both shift rows by the scroll bar's
 * Value while it is enabled, so what is drawn and what is hit-tested stay in step. Remove moves
 * itself onto the UI thread with Invoke when it is called from another thread.
 */
using DalroFen.Pictures;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Runtime.CompilerServices;
using System.Reflection;
using System.Windows.Forms;

namespace DalroFen.Controls
{
    public class PictureListBox : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Drawn last in OnPaint and stretched to the whole control, so it sits on top of the rows
        /// and the hint message.
        /// </summary>
        protected System.Drawing.Image shadows;

        public delegate void PictureListBoxHandler(object source, int count);
        /// <summary>
        /// Raised from ChangeScrollerValues with the current item count on every Add, Remove, Clear
        /// and resize, even when the count has not changed.
        /// </summary>
        public event PictureListBoxHandler CountChanged;
        /// <summary>
        /// Lets Remove call itself again on the UI thread with the same picture.
        /// </summary>
        private delegate void RemoveCallback(Picture picture);
        /// <summary>
        /// Held for the whole body of ChangeScrollerValues, so two runs of it never overlap.
        /// </summary>
        private object thisLock = new Object();

        /// <summary>
        /// List order is display order: the item at index i is drawn starting at y = i * 80 before
        /// scrolling.
        /// </summary>
        protected System.Collections.Generic.List<Picture> items = new System.Collections.Generic.List<Picture>();
        /// <summary>
        /// The selected picture, or null; OnPaint compares it by reference to choose the
        /// highlighted row.
        /// </summary>
        protected Picture selection;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.VScrollBar vScrollBar1;
        
        public PictureListBox()
        {
            InitializeComponent();
            // Double buffering avoids flicker, since every scroll or click repaints all rows.
            this.SetStyle(ControlStyles.DoubleBuffer, true);
            this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            DoubleBuffered = true;
            Stream s = GetType().Assembly.GetManifestResourceStream("DalroFen.Resources.shadows.png");
            // The stream stays open: the image reads from it for as long as it lives.
            shadows = Image.FromStream(s);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // The white fill goes first because rows, the hint message and the shadow image are
            // all drawn over it.
            e.Graphics.FillRectangle(Brushes.White, ClientRectangle);
            for (int i = 0; i < items.Count; i++)
            {
                Picture picture = items[i];
                int AdjustBy=0;
                if (vScrollBar1.Enabled)
                    AdjustBy = vScrollBar1.Value;

                // Every row is drawn, including rows off screen. With Value 160, item 2 lands at y
                // = 0 and items 0 and 1 lie above the top edge.
                picture.Draw(new Rectangle(Left, i * 80 - AdjustBy, Width, 80),
                    e.Graphics, selection == picture);

            }

            // The hint is centred in the clip rectangle and appears only when there are no items.
            if (items.Count <= 0)
            {
                string message = "Drag and drop picture files here (or press Load Pictures button) to load pictures.\r\n After pictures have been loaded, press Process Pictures button to resize them.";
                SizeF size = e.Graphics.MeasureString(message, Font);
                e.Graphics.DrawString(message, Font, Brushes.Black, new PointF(
                    e.ClipRectangle.X + (e.ClipRectangle.Width - size.Width) / 2,
                    e.ClipRectangle.Y + (e.ClipRectangle.Height - size.Height) / 2));
            }

            e.Graphics.DrawImage(shadows, 0, 0, Width, Height);

        }

        /// <summary>
        /// Recomputes the scroll range from the item count and the current height, and notifies
        /// listeners of the count.
        /// </summary>
        protected void ChangeScrollerValues()
        {
            lock (thisLock)
            {
                vScrollBar1.Minimum = 0;
                // Maximum is the full height of all rows.
                vScrollBar1.Maximum = items.Count * 80;
                // The event is raised inside the lock, so its handlers run while the lock is held.
                if (CountChanged != null)
                    CountChanged(this, items.Count);
                // With no items, Maximum is 0: the scroll bar is disabled and the method returns
                // here.
                if (vScrollBar1.Maximum <= 0)
                {
                    vScrollBar1.Enabled = false;
                    return;
                }
                // One page scrolls all the whole rows that fit, less one. A control 400 pixels
                // high gives 80 * (5 - 1) = 320; one less than 160 pixels high gives 0.
                vScrollBar1.LargeChange = 80 * Math.Max(ClientRectangle.Height / 80 - 1, 0);
                // One arrow click scrolls exactly one row.
                vScrollBar1.SmallChange = 80;
                if (vScrollBar1.Maximum < 0)
                    vScrollBar1.Enabled = false;
                else
                    vScrollBar1.Enabled = true;
            }    
        }

        public void Add(Picture picture)
        {
            // The picture is given this control as its parent before it is added. Add does not
            // repaint, so the new row shows at the next paint.
            picture.SetParent(this);
            items.Add(picture);
            ChangeScrollerValues();
        }
        public void Remove(Picture picture)
        {
            // Off the UI thread, Invoke blocks until the UI thread has run Remove with the same
            // picture, which then takes the else branch.
            if (InvokeRequired)
            {
                RemoveCallback d = new RemoveCallback(Remove);
                Invoke(d, new object[] { picture });
            }
            else
            {
                // If the picture is not in the list, nothing is removed, but the scroll values are
                // still recalculated and the control repainted.
                items.Remove(picture);
                ChangeScrollerValues();
                Invalidate();
            }
        }

        private void vScrollBar1_Scroll(object sender, ScrollEventArgs e)
        {
            Invalidate();
        }

        /// <summary>
        /// LargeChange depends on the client height, so it must be recomputed whenever the control
        /// is resized.
        /// </summary>
        private void PictureListBox_Resize(object sender, EventArgs e)
        {
            ChangeScrollerValues();
            Invalidate();
        }

        public void Clear()
        {
            // After clearing, ChangeScrollerValues disables the scroll bar and the repaint shows
            // the hint message.
            items.Clear();
            ChangeScrollerValues();
            Invalidate();
        }

        public string[] GetFilenames()
        {
            // The names come back in display order, one for each item.
            string[] filenames = new string[items.Count];
            for (int i = 0; i < filenames.Length; i++)
            {
                filenames[i] = items[i].filename;
            }
            return filenames;
        }

        public bool ContainsPicture(string filename)
        {
            foreach (Picture p in items)
            {
                // An exact, case-sensitive string match; the search stops at the first match.
                if (p.filename == filename)
                    return true;
            }
            return false;
        }

        public int Count()
        {
            return items.Count;
        }

        private void PictureListBox_MouseClick(object sender, MouseEventArgs e)
        {

            int AdjustBy = 0;
            if (vScrollBar1.Enabled)
                AdjustBy = vScrollBar1.Value;

            // The row under the click is (Y + Value) / 80. With Value 160, a click at Y = 50 gives
            // 210 / 80 = 2, the third item. A click below the last row clears the selection.
            int index = (e.Y + AdjustBy) / 80;
            if (index < items.Count)
            {
                selection = items[index];
            }
            else
            {
                selection = null;
            }
            Invalidate();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// The scroll bar is docked to the right edge. Its Minimum and Maximum from here are
        /// replaced the first time ChangeScrollerValues runs.
        /// </summary>
        private void InitializeComponent()
        {
            this.vScrollBar1 = new System.Windows.Forms.VScrollBar();
            this.SuspendLayout();
            // 
            // vScrollBar1
            // 
            this.vScrollBar1.Dock = System.Windows.Forms.DockStyle.Right;
            this.vScrollBar1.Location = new System.Drawing.Point(133, 0);
            this.vScrollBar1.Minimum = 40;
            this.vScrollBar1.Name = "vScrollBar1";
            this.vScrollBar1.Size = new System.Drawing.Size(17, 150);
            this.vScrollBar1.TabIndex = 0;
            this.vScrollBar1.Value = 40;
            this.vScrollBar1.Scroll += new System.Windows.Forms.ScrollEventHandler(this.vScrollBar1_Scroll);
            // 
            // PictureListBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.vScrollBar1);
            this.Name = "PictureListBox";
            this.MouseClick += new System.Windows.Forms.MouseEventHandler(this.PictureListBox_MouseClick);
            this.Resize += new System.EventHandler(this.PictureListBox_Resize);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
